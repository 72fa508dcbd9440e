/// <summary>
/// Static localisation table: the first GetText or GetFont call, or NextLanguage, constructs an
/// instance. Its constructor picks the language from the saved preference or the system language,
/// loads that language's text asset and tk2d font from Resources, and parses the text into
/// textHash. The results live in static fields, so main only marks that loading has happened; until
/// then language holds its default, English.
/// </summary>
[System.Serializable]
public class Language
{
    [System.NonSerialized]
    public static Language.TextLanguage language;
    [System.NonSerialized]
    public static tk2dFontData fontData;
    [System.NonSerialized]
    public static System.Collections.Generic.Dictionary<string, string> textHash;
    [System.NonSerialized]
    public static Language main;

    public Language()
    {
        // A saved value is clamped to 0–4, so only English through Espanol can be chosen here.
        if (MyPlayerPrefs.HasKey("language"))
            language = (Language.TextLanguage)UnityEngine.Mathf.Clamp(MyPlayerPrefs.GetInt("language", 0), 0, 4);
        else
        {
            UnityEngine.SystemLanguage lang = UnityEngine.Application.systemLanguage;
            
            // Any system language not listed falls back to English.
            if (lang == UnityEngine.SystemLanguage.English)
                language = Language.TextLanguage.English;
            else if (lang == UnityEngine.SystemLanguage.French)
                language = Language.TextLanguage.Francais;
            else if (lang == UnityEngine.SystemLanguage.Italian)
                language = Language.TextLanguage.Italiano;
            else if (lang == UnityEngine.SystemLanguage.German)
                language = Language.TextLanguage.Deutsch;
            else if (lang == UnityEngine.SystemLanguage.Spanish)
                language = Language.TextLanguage.Espanol;
            else
                language = Language.TextLanguage.English;
        }
        
        UnityEngine.TextAsset asset = null;
        
        if (language == Language.TextLanguage.English)
        {
            asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Language/English", typeof(UnityEngine.TextAsset));
            fontData = (tk2dFontData)UnityEngine.Resources.Load("Language/EnglishFont", typeof(tk2dFontData));
        }
        else if (language == Language.TextLanguage.Francais)
        {
            asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Language/French", typeof(UnityEngine.TextAsset));
            fontData = (tk2dFontData)UnityEngine.Resources.Load("Language/FrenchFont", typeof(tk2dFontData));
        }
        else if (language == Language.TextLanguage.Italiano)
        {
            asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Language/Italian", typeof(UnityEngine.TextAsset));
            fontData = (tk2dFontData)UnityEngine.Resources.Load("Language/ItalianFont", typeof(tk2dFontData));
        }
        else if (language == Language.TextLanguage.Deutsch)
        {
            asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Language/German", typeof(UnityEngine.TextAsset));
            fontData = (tk2dFontData)UnityEngine.Resources.Load("Language/GermanFont", typeof(tk2dFontData));
        }
        else if (language == Language.TextLanguage.Espanol)
        {
            asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Language/Spanish", typeof(UnityEngine.TextAsset));
            fontData = (tk2dFontData)UnityEngine.Resources.Load("Language/SpanishFont", typeof(tk2dFontData));
        }
        else
        {
            asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Language/English", typeof(UnityEngine.TextAsset));
            fontData = (tk2dFontData)UnityEngine.Resources.Load("Language/EnglishFont", typeof(tk2dFontData));
        }
        
        // If Resources.Load found no asset, asset is null and this line throws.
        string[] lines = asset.text.Split("\n"[0]);
        // A fresh dictionary is built each time, so switching language drops every old entry.
        textHash = new System.Collections.Generic.Dictionary<string, string>();
        
        for (int i = 0; i < lines.Length; i++)
        {
            // Each line is a key, a tab, then the text. Lines without a tab are skipped, extra
            // fields are ignored, the first line with an empty key ends parsing, and a repeated
            // key makes Dictionary.Add throw.
            string[] parts = lines[i].Split("\t"[0]);
            if (parts.Length <= 1)
                continue;
            if (parts[0].Length == 0)
                break;
            textHash.Add(parts[0], parts[1]);
        }
    }

    public static void NextLanguage()
    {
        // Steps from the saved index, or from the current language if none is saved, wrapping
        // after Espanol back to English (4 → 0), then saves it and rebuilds the table.
        int lang = MyPlayerPrefs.GetInt("language", (int)language);
        lang = (lang + 1) % 5;
        language = (Language.TextLanguage)lang;
        MyPlayerPrefs.SetInt("language", (int)language);
        main = new Language();
    }

    public static tk2dFontData GetFont()
    {
        // Loads lazily on first use, so callers need no setup order.
        if (main == null)
            main = new Language();
        return fontData;
    }

    public static string GetText(string key)
    {
        if (main == null)
            main = new Language();
        
        // Missing keys return an empty string rather than throwing.
        string text = string.Empty;
        if (textHash.ContainsKey(key))
            text = textHash[key];
        return text;
    }

    [System.Serializable]
    public enum TextLanguage
    {
        English,
        Francais,
        Italiano,
        Deutsch,
        Espanol,
        Japanese,
        Chinese_Simp
    }
}
