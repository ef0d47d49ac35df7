/*
 * Sets the text of the TextMesh on this same object.
 */
using UnityEngine;

public class tWideText : MonoBehaviour
{
	public void SetString(string text)
	{
		GetComponent<TextMesh>().text = text;
	}
}
