/*
 * Unit checks on the framework helpers and the music path: tState's timer and sub state, the
 * smoothstep in tUtils.Tween, the speed-limited step of tTween, and tSound's music volume and
 * fade-out.
 */
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void StateTimeKeptBySubStatesAndResetByMain()
	{
		Host.Reset();
		tState state = new tState();
		state.SetMain(3);
		state.Update();
		state.Update();
		state.Update();
		Assert.Equal(0.1f, state.GetTime(), 4);

		state.SetSub(2);
		state.IncSub();
		Assert.Equal(3, state.GetSub());
		Assert.Equal(0.1f, state.GetTime(), 4);

		// Changing the main state clears both the sub state and the time, whereas the sub-state
		// calls above left the time at 0.1.
		state.SetMain(5L);
		Assert.Equal(5, state.GetMain());
		Assert.Equal(0, state.GetSub());
		Assert.Equal(0.0f, state.GetTime());
	}

	[Fact]
	public void TweenGoesFromZeroToOneThenSignalsTheEnd()
	{
		Assert.Equal(0.0f, tUtils.Tween(0.0f, 2.0f));
		// Smoothstep at t = 0.5 gives 0.25 × (3 − 1) = 0.5.
		Assert.Equal(0.5f, tUtils.Tween(1.0f, 2.0f), 4);
		Assert.Equal(1.0f, tUtils.Tween(2.0f, 2.0f), 4);
		Assert.True(tUtils.Tween(2.1f, 2.0f) < 0);
	}

	[Fact]
	public void TweenerMovesGraduallyOrJumps()
	{
		Host.Reset();
		tTween tween = new tTween();
		tween.Init(0.0f, 12.0f, -12.0f);
		tween.SetTarget(6.0f, false);
		tween.Update();
		// One step of 12 × delta gives 0.4, so each frame here is 1/30 s. Reaching 6 takes 15
		// steps, so the 20 further updates arrive and stay there, since the clamp never
		// overshoots.
		Assert.Equal(0.4f, tween.GetCurrentValue(), 4);
		for (int i = 0; i < 20; i++)
		{
			tween.Update();
		}
		Assert.Equal(6.0f, tween.GetCurrentValue(), 4);

		tween.SetTarget(-3.0f, true);
		Assert.Equal(-3.0f, tween.GetCurrentValue());
	}

	[Fact]
	public void MusicPlaysAtPlayerVolumeAndFadesToSilence()
	{
		Host.Reset();
		tAudioElement theme = new tAudioElement();
		theme.m_clip = new AudioClip { name = "theme" };
		theme.m_volume = 0.8f;
		Host.Build(() =>
		{
			GameObject go = new GameObject("Sound");
			go.AddComponent<tPlayer>().enabled = false;	// only its music volume is wanted; its Update needs tGlobals
			go.AddComponent<tSound>();
			go.AddComponent<tLevelSound>().m_musicClips = new tAudioElement[] { theme, theme };
		});
		Host.Frames(2);

		tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune);
		AudioSource music = tSound.Get().GetComponent<AudioSource>();
		// The music volume is the player's music volume times the element's 0.8.
		Assert.Equal(tPlayer.Get().GetMusicVolume() * 0.8f, music.volume, 4);
		Assert.True(music.isPlaying);

		tSound.Get().FadeOutMusic(1.0f);
		Host.Frames(15);
		Assert.InRange(music.volume, 0.1f, 0.3f);
		// After 31 frames in all, past one second at 1/30 s a frame, the music is silent and
		// stopped.
		Host.Frames(16);
		Assert.Equal(0.0f, music.volume);
		Assert.False(music.isPlaying);
	}
}
