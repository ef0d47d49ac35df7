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
