using UnityEngine;

public static class tUtils
{
	// Eased 0..1 while time is within duration; negative once it has passed
	public static float Tween(float time, float duration)
	{
		if (time > duration)
		{
			return -1.0f;
		}

		float t = time / duration;
		return t * t * (3.0f - 2.0f * t);
	}

	// How open a panel is (0..1) while it opens or closes over half a second; at the end its state moves on to open or closed
	public static float OpenAmount(tState state, int opening, int open, int closed)
	{
		bool bOpening = (state.GetMain() == opening);
		float value = Tween(state.GetTime(), 0.5f);
		if (value < 0)
		{
			value = 1.0f;
			state.SetMain(bOpening ? open : closed);
		}
		return bOpening ? value : 1.0f - value;
	}

	public static void SetVisibleRecursively(GameObject obj, bool bVisible)
	{
		foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = bVisible;
		}
	}

	public static void DontDestroyOnLoadRecursive(GameObject obj)
	{
		Object.DontDestroyOnLoad(obj);

		foreach (Transform child in obj.transform)
		{
			DontDestroyOnLoadRecursive(child.gameObject);
		}
	}
}
