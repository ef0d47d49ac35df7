/*
 * Holds the current level's music and sound-effect clip arrays, indexed by the enums below. Awake
 * publishes the instance for Get.
 */
using UnityEngine;

public class tLevelSound : MonoBehaviour
{
	/// <summary>
	/// LevelBG shares 0 with ThemeTune, so FinalComic is 1 and Max is 2, giving m_musicClips two
	/// slots.
	/// </summary>
	public enum eMusic
	{
		ThemeTune = 0,
		LevelBG = 0,
		FinalComic,
		Max
	}
	public tAudioElement[] m_musicClips = new tAudioElement[(int)tLevelSound.eMusic.Max];

	public enum eSfx
	{
		WhatsAppNotify = 0,
		WhatsAppNext = 1,
		WhatsAppClose = 2,
		LQPickup = 0,
		LQDrop = 1,
		LQRotate = 2,
		LQConnection = 3,
		LQBombAlarm = 4,
		LQBombExplode = 5,
		LOMove = 0,
		LOLocked = 1,
		LOWrongMatch = 2,
		DWConnectionMade = 0,
		DWBugAppears = 1,
		DWBugSplatted = 2,
		PFRotate = 0,
		PFConnection = 1,
		DCPickup = 0,
		DCDrop = 1,
		DCActivate = 2,
		CRMove = 0,
		CRMatch = 1,

		Max = 2
	}
	public tAudioElement[] m_sfxClips = new tAudioElement[(int)tLevelSound.eSfx.Max];

	private static tLevelSound s_instance = null;
	public static tLevelSound Get() { return s_instance; }

	void Awake()
	{
		s_instance = this;
	}
}
