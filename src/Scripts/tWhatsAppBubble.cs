/*
 * Inspector-set references for a chat bubble's text, backdrop and starting Y.
 */
using UnityEngine;

public class tWhatsAppBubble : MonoBehaviour 
{
	public tWideText m_textMesh;
	public GameObject m_backDrop;
	public float m_originY;
}
