using UnityEngine;

// Root of the objects every scene shares
public class tCommonControl : MonoBehaviour
{
	private static tCommonControl s_instance = null;

	private bool m_bReady = false;

	public static tCommonControl Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Every Start has run before this, so tGameData has read its levels file by now
	void Update()
	{
		m_bReady = tGlobals.Get() != null && tPlayer.Get() != null && tPlayer.Get().IsLoaded() && tGameData.Get() != null &&
			tLocalization.Get() != null && tGameTime.Get() != null && tSound.Get() != null && tButtonManager.Get() != null &&
			tFade.Get() != null && tBorder.Get() != null && tMessageBox.Get() != null && tPauseMenu.Get() != null &&
			tGameHUDControl.Get() != null && tProjectSettings.Get() != null && tFuseboxx.Get() != null;
	}

	public bool CommonSceneReady()
	{
		return m_bReady;
	}
}
