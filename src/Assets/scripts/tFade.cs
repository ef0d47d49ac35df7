/*
 * Fades a full-screen background between clear and opaque: white for a plain fade-out, black with
 * optional localized text for the other. Each fade starts from the background's current alpha and
 * eases with tUtils.Tween over m_duration. The sub-state turns nonzero once the target alpha is
 * reached, which is what FadeFinished reports. Awake starts fully faded out in black, already
 * finished.
 */
using UnityEngine;

// Full screen fade: white, or black with a localized text
public class tFade : MonoBehaviour
{
	private enum eState
	{
		FadeIn,
		FadeOut
	}

	private static tFade s_instance = null;

	public GameObject m_background;
	public tWideText m_text;
	public float m_duration = 0.5f;

	private tState m_state = new tState();
	private float m_fromAlpha = 1.0f;

	public static tFade Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		m_background.renderer.material.color = Color.black;
		m_text.gameObject.active = false;
		m_state.SetMain((int)eState.FadeOut);
		m_state.SetSub(1);
	}

	public void FadeIn()
	{
		m_fromAlpha = m_background.renderer.material.color.a;
		m_state.SetMain((int)eState.FadeIn);
	}

	public void FadeOut()
	{
		FadeOut(Color.white, null);
	}

	// Black fade showing the localized text, or no text for null
	public void FadeOut(string textID)
	{
		FadeOut(Color.black, textID);
	}

	private void FadeOut(Color colour, string textID)
	{
		// Copies the current alpha into the new colour so changing colour mid-fade does not make
		// the opacity jump; a fade-in stopped at 0.4 alpha turns into a fade-out that starts from
		// 0.4.
		m_fromAlpha = colour.a = m_background.renderer.material.color.a;
		m_background.renderer.material.color = colour;
		m_text.gameObject.active = textID != null;
		if (textID != null)
		{
			m_text.SetString(tLocalization.Get().GetLocalizedString(textID));
		}
		m_state.SetMain((int)eState.FadeOut);
	}

	public bool FadeFinished()
	{
		return m_state.GetSub() > 0;
	}

	public bool IsFadedIn()
	{
		return m_state.GetMain() == (int)eState.FadeIn;
	}

	void Update()
	{
		m_state.Update();

		switch ((eState)m_state.GetMain())
		{
			case eState.FadeIn:
				if (m_state.GetSub() == 0 && Fade(0.0f))
				{
					m_text.gameObject.active = false;
				}
				break;

			case eState.FadeOut:
				if (m_state.GetSub() == 0)
				{
					Fade(1.0f);
				}
				break;
		}
	}

	// Moves the alpha on towards the target; true once there
	private bool Fade(float target)
	{
		// Past m_duration Tween returns a negative value, so that frame snaps to the target, and
		// IncSub stops Update from calling Fade again.
		float lambda = tUtils.Tween(m_state.GetTime(), m_duration);
		bool bDone = lambda < 0;
		Color colour = m_background.renderer.material.color;
		colour.a = bDone ? target : Mathf.Lerp(m_fromAlpha, target, lambda);
		m_background.renderer.material.color = colour;
		if (bDone)
		{
			m_state.IncSub();
		}
		return bDone;
	}
}
