/*
 * Checks every frame until the localization singleton exists, then sets the translated text for
 * its ID once. It writes to a tWideText component if one is present, and otherwise to a TextMesh.
 */
using UnityEngine;

public class tLocalizedString : MonoBehaviour {
    public string m_stringID;
    bool m_bInited;

    void Update() {
        if (m_bInited == false) {
            if (tLocalization.Get() != null) {
                InitString();
            }
        }
    }

    public void InitString() {
        string newTranslatedString = tLocalization.Get().GetLocalizedString(m_stringID);
        tWideText wideText = GetComponent<tWideText>();
        if (wideText != null) {
            wideText.SetString(newTranslatedString);
        }
        else {
            TextMesh tmesh = GetComponent<TextMesh>();
            if (tmesh != null) {                
                tmesh.text = newTranslatedString;
            }
        }
        // This flag is set even when neither text component exists, so the lookup is never
        // retried.
        m_bInited = true;
    }
}
