/*
 * Plays sound effects on four pooled audio sources and one looping music source, all added to this
 * persistent object in Awake. Effects come either from this object's clip table or from
 * tLevelSound's, and each play picks a channel by priority. Music starts at the player's music
 * volume times the clip's volume. FadeOutMusic ramps it to zero over the given seconds and then
 * stops it.
 */
using UnityEngine;

public class tSound : MonoBehaviour
{
	public enum eSfx
	{
		None = -1,
		PuzzleComplete,
		Max
	}

	public enum Priority
	{
		Med,
		High
	}

	private enum eState
	{
		Idle,
		FadingOut
	}

	private const int m_numChannels = 4;

	/// <summary>
	/// Indexed by eSfx, so there is one element for each value below Max.
	/// </summary>
	public tAudioElement[] m_sfxClips = new tAudioElement[(int)eSfx.Max];

	private AudioSource m_music;
	private AudioSource[] m_channels = new AudioSource[m_numChannels];
	private Priority[] m_channelPriority = new Priority[m_numChannels];
	private float m_fadeDuration;
	private float m_fadeVolume;
	private tState m_state = new tState();

	private static tSound s_instance = null;
	public static tSound Get() { return s_instance; }

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		m_music = gameObject.AddComponent<AudioSource>();
		m_music.loop = true;

		for (int i = 0; i < m_numChannels; i++)
		{
			m_channels[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	void Update()
	{
		m_state.Update();

		switch ((eState)m_state.GetMain())
		{
			case eState.Idle:
				break;

			case eState.FadingOut:
				if (m_state.GetTime() < m_fadeDuration)
				{
					// Linear fade from the volume when the fade began: starting at 0.8 over 2 s,
					// after 0.5 s the volume is 0.8 × 0.75 = 0.6.
					m_music.volume = m_fadeVolume * (1.0f - m_state.GetTime() / m_fadeDuration);
				}
				else
				{
					m_music.volume = 0.0f;
					m_music.Stop();
					m_state.SetMain((int)eState.Idle);
				}
				break;
		}
	}

	public void PlayLevelSFX(tLevelSound.eSfx sfx, Priority priority)
	{
		PlayLevelSFX(sfx, priority, 1.0f);
	}

	public void PlayLevelSFX(tLevelSound.eSfx sfx, Priority priority, float pitch)
	{
		Play(tLevelSound.Get().m_sfxClips[(int)sfx], priority, pitch);
	}

	public void PlayGlobalSFX(eSfx sfx, Priority priority)
	{
		Play(m_sfxClips[(int)sfx], priority, 1.0f);
	}

	public void PlayLevelMusic(tLevelSound.eMusic music)
	{
		tAudioElement element = tLevelSound.Get().m_musicClips[(int)music];

		// Cancels any fade in progress so the new track is not faded out.
		m_state.SetMain((int)eState.Idle);
		m_music.clip = element.m_clip;
		m_music.volume = tPlayer.Get().GetMusicVolume() * element.m_volume;
		m_music.Play();
	}

	public void FadeOutMusic(float seconds)
	{
		m_fadeDuration = seconds;
		m_fadeVolume = m_music.volume;
		m_state.SetMain((int)eState.FadingOut);
	}

	// Takes a free channel, else one playing a sound of no higher priority
	void Play(tAudioElement element, Priority priority, float pitch)
	{
		int channel = -1;

		for (int i = 0; i < m_numChannels; i++)
		{
			if (!m_channels[i].isPlaying)
			{
				channel = i;
				break;
			}

			// Only the first busy channel of equal or lower priority is kept as a fallback, and a
			// free channel later in the loop still replaces it. When all four channels hold
			// higher-priority sounds, nothing plays.
			if (channel < 0 && m_channelPriority[i] <= priority)
			{
				channel = i;
			}
		}

		if (channel < 0)
		{
			return;
		}

		m_channelPriority[channel] = priority;
		m_channels[channel].clip = element.m_clip;
		m_channels[channel].volume = element.m_volume;
		m_channels[channel].pitch = pitch;
		m_channels[channel].Play();
	}
}
