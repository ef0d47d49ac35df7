/*
 * Holds a project-wide flag for language testing, reachable through the static Get once Awake has
 * run.
 */
using UnityEngine;

public class tProjectSettings : MonoBehaviour
{
	private static tProjectSettings s_instance = null;

	public bool m_bCheatForLanguageTesting = false;

	public static tProjectSettings Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}
}
