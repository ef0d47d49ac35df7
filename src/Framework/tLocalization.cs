/*
 * Loads a tab-separated string table for the chosen language from Resources and answers lookups
 * against it, and for Korean swaps a bundled font into every TextMesh under the global root. Awake
 * registers the singleton, keeps it across scene loads and picks the language from the device
 * setting. SetLanguage runs LoadLanguage, which rebuilds the string map, loads or drops the
 * language font, then retextures text meshes; this order matters because InitTextMeshes does
 * nothing unless LoadLanguageFont has left a font and its texture in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class tLocalization : MonoBehaviour {
	private static tLocalization s_instance = null;
	
	private const string m_directory = "Localization/GameStrings/";

    /// <summary>
    /// Max follows the last language, so it equals the language count, seven; the three name arrays
    /// are indexed by these values and must keep the same order and length.
    /// </summary>
    public int GetNumAppLangs() {
        return (int)eAppLang.Max;
    }

    /// <summary>
    /// A lang outside 0 to 6 throws IndexOutOfRangeException, as in the two getters below.
    /// </summary>
    public string GetAppLangString(int lang) {
        return m_appLangStrings[lang];
    }

    public string GetAppLangShort(int lang) {
        return m_appLangShort[lang];
    }

    public string GetAppLangISO(int lang) {
        return m_appLangISO[lang];
    }

	//Effective enumeration for languages
	public enum eAppLang {
		English,
		French,
		Italian,
		German,
		Spanish,
		PortugueseBrazilian,
		Korean,
		
		Max,
	};

	
	//String versions of the aboves
	private string[] m_appLangStrings = new string[] {
		"English",
		"French",
		"Italian",
		"German",
		"Spanish",
        "Portuguese Brazilian",
		"Korean"
	};

	private string[] m_appLangShort = new string[] {
		"EN",
		"FR",
		"IT",
		"GE",
		"SP",
		"PB",
		"KO"
	};

	private string[] m_appLangISO = new string[] {
		"en",
		"fr",
		"it",
		"de",
		"es",
		"pt",
		"ko"
	};

    eAppLang m_appLang;

    public eAppLang GetAppLang() {
        return m_appLang;
    }

    Dictionary<string, string> m_stringMap = new Dictionary<string, string>();
    Font m_LoadedFont;
    Texture m_LoadedFontTex;

    public static tLocalization Get() {
		return s_instance;
	}
	
    /// <summary>
    /// LoadLanguage runs from here, so tGlobals.Get() must already return an instance or
    /// InitTextMeshes receives a null reference.
    /// </summary>
    void Awake() {
		s_instance = this;

		DontDestroyOnLoad(gameObject);

		tLog.Log(tLog.eType.Scene, "tLocalization Loading");
        eAppLang lang = GetLanguageFromSystem();
        SetLanguage(lang);
		
		tLog.Log(tLog.eType.Scene, "tLocalization Ready");
	}

    /// <summary>
    /// Portuguese maps to PortugueseBrazilian, and any system language not listed falls back to
    /// English.
    /// </summary>
    eAppLang GetLanguageFromSystem() {
        eAppLang lang = eAppLang.English;
        switch (Application.systemLanguage) {
            case SystemLanguage.French:
                lang = eAppLang.French;
                break;
            case SystemLanguage.Italian:
                lang = eAppLang.Italian;
                break;
            case SystemLanguage.German:
                 lang = eAppLang.German;
                break;
             case SystemLanguage.Spanish:
                lang = eAppLang.Spanish;
                break;
            case SystemLanguage.Portuguese:
                lang = eAppLang.PortugueseBrazilian;
                break;
            case SystemLanguage.Korean:
                lang = eAppLang.Korean;
                break;
            default:
                lang = eAppLang.English;
                break;
        };
        return lang;
    }

    public void SetLanguage(eAppLang lang) {
        m_appLang = lang;
        LoadLanguage();
    }

    public void LoadLanguage() {
        // With French selected this loads Localization/GameStrings/French, so m_appLangStrings
        // entries double as resource names.
        string appLang = m_appLangStrings[(int)m_appLang];
        LoadLocalization(m_directory + appLang);
        LoadLanguageFont();
        InitTextMeshes(tGlobals.Get().gameObject);
    }

    /// <summary>
    /// Each kept line is key, one tab, value; lines with any other tab count or an empty key are
    /// skipped. A literal backslash-n becomes a newline and the curly apostrophe becomes a plain
    /// one. A missing asset makes Resources.Load return null and asset.text throw, and
    /// Dictionary.Add throws on a repeated key.
    /// </summary>
    void LoadLocalization(string strPath) {
        m_stringMap.Clear();
        TextAsset asset = (TextAsset)Resources.Load(strPath);
        string strText = asset.text.Replace("\r", string.Empty);
        string[] strLines = strText.Split('\n');
        for (int i = 0; i < strLines.Length; i++) {
            string[] keyval = strLines[i].Split('\t');
            if (keyval.Length == 2 && keyval[0] != string.Empty) {
                m_stringMap.Add(keyval[0], keyval[1].Replace("\\n", "\n").Replace("’", "'"));

            }
        }
    }

    /// <summary>
    /// A missing key comes back unchanged, so MENU_PLAY with no entry displays as MENU_PLAY; null
    /// returns null and an empty ID returns empty.
    /// </summary>
    public string GetLocalizedString(string strID) {
        if (strID == null) {
            return null;
        }
        if (strID.Length == 0) {
            return strID;
        }
        if (m_stringMap.ContainsKey(strID)) {
            return m_stringMap[strID];
        }
        return strID;
    }

    /// <summary>
    /// Clearing both references before UnloadUnusedAssets lets a previous font be freed; only
    /// Korean loads a replacement.
    /// </summary>
    void LoadLanguageFont() {
        m_LoadedFont = null;
        m_LoadedFontTex = null;
        Resources.UnloadUnusedAssets();
        
        switch (m_appLang) {
            case eAppLang.Korean:
                m_LoadedFont = (Font)Resources.Load("fonts/unbom", typeof(Font));
                if (m_LoadedFont != null) {
                    m_LoadedFontTex = m_LoadedFont.material.mainTexture;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The first mesh found with a given shared material gets its own copy through
    /// renderer.material, retextured with the font atlas; later meshes sharing that original
    /// material are pointed at the same copy, so each material is duplicated once per call, not
    /// once per mesh. Inactive meshes are included.
    /// </summary>
    public void InitTextMeshes(GameObject rootGameObject) {
        if (m_LoadedFont != null && m_LoadedFontTex != null) {
            Dictionary<Material, Material> reusableMaterials = new Dictionary<Material, Material>();
            TextMesh[] textMeshes = rootGameObject.GetComponentsInChildren<TextMesh>(true);
            foreach (TextMesh textMesh in textMeshes) {
                Material sharedMat = textMesh.renderer.sharedMaterial;
                if (sharedMat != null) {
                    Material reusableMaterial;
                    if (!reusableMaterials.TryGetValue(sharedMat, out reusableMaterial)) {
                        reusableMaterial = textMesh.renderer.material;
                        reusableMaterial.mainTexture = m_LoadedFontTex;
                        reusableMaterials[sharedMat] = reusableMaterial;
                    }
                    else {
                        textMesh.renderer.sharedMaterial = reusableMaterial;
                    }

                    // Size doubles only when the font actually changes, so a second call leaves
                    // already converted meshes alone.
                    if (textMesh.font != m_LoadedFont) {
                        textMesh.characterSize *= 2;
                    }
                    textMesh.font = m_LoadedFont;
                }
            }
        }
    }
}
