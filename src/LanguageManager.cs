/*
 * Supplies localized strings and a matching font for one active language, chosen when the instance
 * is built. The constructor takes the saved "localLanguage" preference or else the device
 * language, and falls back to English. It then creates a regular and a fixed dictionary for each
 * language and fills the fixed set from a semicolon-separated CSV resource. GetText and GetFixText
 * look up an id in the active language's table, turn '@' into newlines and, in GetText, replace
 * "#n" tokens. GetInst returns the one shared instance, and Destroy drops it so the next GetInst
 * rebuilds it from the preference and the CSV.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager
{
	/// <summary>
	/// Regular text tables, one per language and keyed by string id; the constructor creates them
	/// empty and only GetText and the map getters read them.
	/// </summary>
	public Dictionary<string , string>	m_kKorean;
	public Dictionary<string , string>	m_kEnglish;
	public Dictionary<string , string>	m_kJapanese;
    public Dictionary<string, string>   m_kChineseSimplified;
    public Dictionary<string, string>   m_kChineseTraditional;
    public Dictionary<string, string>   m_kThai;
    public Dictionary<string, string>   m_kVietnamese;
    public Dictionary<string, string>   m_kIndonesian;
    /// <summary>
    /// Fixed text tables, keyed by the CSV "id" column and rebuilt by LoadFixLanguageCsv; only
    /// GetFixText reads them.
    /// </summary>
    public Dictionary<string , string>	m_kFixKorean;
    public Dictionary<string , string>	m_kFixEnglish;
    public Dictionary<string , string>	m_kFixJapanese;
    public Dictionary<string, string>   m_kFixChineseSimplified;
    public Dictionary<string, string>   m_kFixChineseTraditional;
    public Dictionary<string, string>   m_kFixThai;
    public Dictionary<string, string>   m_kFixVietnamese;
    public Dictionary<string, string>   m_kFixIndonesian;

    public List<string> m_lProhibitList; //금칙어 리스트

	/// <summary>
	/// Active language name, compared by exact string in every lookup; "Chinese" is served from the
	/// ChineseSimplified tables.
	/// </summary>
	private string m_strBaseLanguage;
    private Font m_pArialFont;
    private Font m_pNanumGothicExtraBoldFont;
	static private LanguageManager m_pInst;

	public static LanguageManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new LanguageManager();
		}
		return m_pInst;
	}

	public static void Destroy()
	{
		// Only drops the reference; a later GetInst constructs a new instance, which reads the
		// saved language and the CSV again.
		m_pInst = null;
	}

	public LanguageManager()
	{
        // An unset preference reads as empty, so the device language's enum name is used instead,
        // e.g. "French" or "ChineseTraditional".
        if (PlayerPrefs.GetString("localLanguage", string.Empty).Equals(string.Empty))
            m_strBaseLanguage = Application.systemLanguage.ToString();
        else
            m_strBaseLanguage = PlayerPrefs.GetString("localLanguage");
        // Accepted names. "Chinese" is listed because the device language may report plain
        // Chinese; English needs no entry because it is the fallback.
        string[] splitReviewLanguages = { "Korean", "Japanese", "Chinese", "ChineseSimplified", "ChineseTraditional", "Thai", "Vietnamese", "Indonesian" };
        bool isExisted = false;
        for (int i = 0; i < splitReviewLanguages.Length; i++)
        {
            if (m_strBaseLanguage.Equals(splitReviewLanguages[i]))
            {  
                isExisted = true;
                break;
            }
        }
        // Example: a device set to French matches nothing, so the language becomes "English"; a
        // saved "Thai" is kept.
        if (!isExisted)
            m_strBaseLanguage = "English";
		
		m_kKorean	= new Dictionary<string, string>();
		m_kEnglish	= new Dictionary<string, string>();
		m_kJapanese	= new Dictionary<string, string>();
        m_kChineseSimplified = new Dictionary<string, string>();
        m_kChineseTraditional = new Dictionary<string, string>();
        m_kThai = new Dictionary<string, string>();
        m_kVietnamese = new Dictionary<string, string>();
        m_kIndonesian = new Dictionary<string, string>();
        m_kFixKorean = new Dictionary<string, string>();
		m_kFixEnglish = new Dictionary<string, string>();
		m_kFixJapanese = new Dictionary<string, string>();
        m_kFixChineseSimplified = new Dictionary<string, string>();
        m_kFixChineseTraditional = new Dictionary<string, string>();
        m_kFixThai = new Dictionary<string, string>();
        m_kFixVietnamese = new Dictionary<string, string>();
        m_kFixIndonesian = new Dictionary<string, string>();

        m_lProhibitList = new List<string>();

        // Chinese languages get this built-in Arial font through GetFontData; every other language
        // gets the font loaded from Resources below.
        m_pArialFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        m_pNanumGothicExtraBoldFont = Resources.Load("Fonts/DefaultFont/NanumGothicExtraBold") as Font;

        // Must come after the Fix dictionaries are created, because it clears and fills them.
        LoadFixLanguageCsv();
	}

    public void SetBaseLanguage(string strLang)
    {
        // Takes effect on the next lookup and is saved so the next constructed instance starts
        // with it. The whitelist check only runs in the constructor, so any string is accepted
        // here; a name that no lookup branch matches makes GetText and GetFixText return an empty
        // string.
        m_strBaseLanguage = strLang;
        PlayerPrefs.SetString("localLanguage", strLang);
    }

	public void LoadFixLanguageCsv()
	{
		// Clearing first lets this run again without Dictionary.Add throwing on ids that are
		// already present.
		m_kFixKorean.Clear();
		m_kFixEnglish.Clear();
		m_kFixJapanese.Clear();
        m_kFixChineseSimplified.Clear();
        m_kFixChineseTraditional.Clear();
        m_kFixThai.Clear();
        m_kFixVietnamese.Clear();
        m_kFixIndonesian.Clear();

        TextAsset file = (TextAsset)Resources.Load ("Csv/language");		
		string val = file.text;
		// The first line must be a header naming the columns. A trailing newline leaves an empty
		// last line, which the empty-id check skips.
		string[]  lines = val.Split('\n');
				
		// Header column names map to indexes, so the columns can come in any order; a missing
		// column name throws KeyNotFoundException at the first data row.
		Dictionary<string, int> field = SubUtil.SplitField(lines[0]);
		
		for(int i = 1; i < lines.Length; ++i)
		{	
			string[] info = lines[i].Split(';');
			// Blank lines and rows with an empty id are skipped.
			if(info.Length == 0 || info[0].CompareTo(string.Empty)==0)
			    continue;
			
			// With CRLF line endings the '\r' stays on the last field after splitting on '\n';
			// e.g. "7;Hi\r" becomes "7" and "Hi". Only the last field can carry it.
			if( info[info.Length - 1].Length > 0 && info[info.Length - 1][ info[info.Length - 1].Length - 1 ] == '\r' )
			{
				info[info.Length - 1] = info[info.Length - 1].Substring(0, info[info.Length - 1].Length - 1);
			}
			
			// A row with fewer fields than the largest column index throws
			// IndexOutOfRangeException.
			string id		= info[field["id"]];	
			string Korean 	= info[field["Korean"]];
			string English 	= info[field["English"]];		
			string Japanese = info[field["Japanese"]];
            string ChineseSimplified = info[field["ChineseSimplified"]];
            string ChineseTraditional = info[field["ChineseTraditional"]];
            string Thai = info[field["Thai"]];
            string Vietnamese = info[field["Vietnamese"]];
            string Indonesian = info[field["Indonesian"]];
			
			// Add throws ArgumentException if an id repeats in the file.
			m_kFixKorean.Add(id, Korean);
			m_kFixEnglish.Add(id, English);
			m_kFixJapanese.Add(id, Japanese);
            m_kFixChineseSimplified.Add(id, ChineseSimplified);
            m_kFixChineseTraditional.Add(id, ChineseTraditional);
            m_kFixThai.Add(id, Thai);
            m_kFixVietnamese.Add(id, Vietnamese);
            m_kFixIndonesian.Add(id, Indonesian);
		}
	}
	
	public string GetBaseLanguage()
	{
		return m_strBaseLanguage;
	}

	public string GetText(string strId, string strCustomArg1, string strCustomArg2, string strCustomArg3)
	{
		string strText = string.Empty;
		
		// Exact, case-sensitive match; the first branch that matches picks the table, and an id
		// missing from it throws KeyNotFoundException. If no branch matches, strText stays empty.
		if(m_strBaseLanguage == "Korean")
			strText = m_kKorean[strId];
		else if(m_strBaseLanguage == "English")
			strText = m_kEnglish[strId];
        else if (m_strBaseLanguage == "Japanese")
            strText = m_kJapanese[strId];
        else if (m_strBaseLanguage == "Chinese")
            strText = m_kChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseSimplified")
            strText = m_kChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseTraditional")
            strText = m_kChineseTraditional[strId];
        else if (m_strBaseLanguage == "Thai")
            strText = m_kThai[strId];
        else if (m_strBaseLanguage == "Vietnamese")
            strText = m_kVietnamese[strId];
        else if (m_strBaseLanguage == "Indonesian")
            strText = m_kIndonesian[strId];

		// '@' in stored text marks a line break, e.g. "Win@Again" becomes two lines.
		strText = strText.Replace('@', '\n');

		// An empty argument leaves its "#n" token in the text, and each token is replaced
		// everywhere it occurs.
		if(strCustomArg1 != string.Empty)
			strText = strText.Replace("#1", strCustomArg1);
		if(strCustomArg2 != string.Empty)
			strText = strText.Replace("#2", strCustomArg2);
		if(strCustomArg3 != string.Empty)
			strText = strText.Replace("#3", strCustomArg3);

		return strText;
	}

	public string GetText(string strId, string strCustomArg1, string strCustomArg2)
	{
		string strText = string.Empty;
		
		if(m_strBaseLanguage == "Korean")
			strText = m_kKorean[strId];
		else if(m_strBaseLanguage == "English")
			strText = m_kEnglish[strId];
        else if (m_strBaseLanguage == "Japanese")
            strText = m_kJapanese[strId];
        else if (m_strBaseLanguage == "Chinese")
            strText = m_kChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseSimplified")
            strText = m_kChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseTraditional")
            strText = m_kChineseTraditional[strId];
        else if (m_strBaseLanguage == "Thai")
            strText = m_kThai[strId];
        else if (m_strBaseLanguage == "Vietnamese")
            strText = m_kVietnamese[strId];
        else if (m_strBaseLanguage == "Indonesian")
            strText = m_kIndonesian[strId];

		strText = strText.Replace('@', '\n');

		if(strCustomArg1 != string.Empty)
			strText = strText.Replace("#1", strCustomArg1);
		if(strCustomArg2 != string.Empty)
			strText = strText.Replace("#2", strCustomArg2);

		return strText;
	}

	/// <summary>
	/// Same lookup as the longer forms, filling only "#1".
	/// </summary>
	public string GetText(string strId, string strCustomArg)
	{
		string strText = string.Empty;
		
		if(m_strBaseLanguage == "Korean")
			strText = m_kKorean[strId];
		else if(m_strBaseLanguage == "English")
			strText = m_kEnglish[strId];
        else if (m_strBaseLanguage == "Japanese")
            strText = m_kJapanese[strId];
        else if (m_strBaseLanguage == "Chinese")
            strText = m_kChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseSimplified")
            strText = m_kChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseTraditional")
            strText = m_kChineseTraditional[strId];
        else if (m_strBaseLanguage == "Thai")
            strText = m_kThai[strId];
        else if (m_strBaseLanguage == "Vietnamese")
            strText = m_kVietnamese[strId];
        else if (m_strBaseLanguage == "Indonesian")
            strText = m_kIndonesian[strId];

		strText = strText.Replace('@', '\n');

		if(strCustomArg != string.Empty)
			strText = strText.Replace("#1", strCustomArg);

		return strText;
	}

	/// <summary>
	/// Any number of arguments: argument n fills "#n", as in the overloads above.
	/// </summary>
	public string GetText(string strId, params object[] pArgs)
	{
		// This resolves to the one-argument overload with an empty argument, so it gets the text
		// with newlines already in place and every "#n" token still present. Example: text "#1 got
		// #2" with arguments (5, "gold") gives "5 got gold". A null argument counts as empty and
		// leaves its token.
		string strText = GetText(strId, string.Empty);
		for (int i = 0; i < pArgs.Length; ++i)
		{
			string strArg = pArgs[i] == null ? string.Empty : pArgs[i].ToString();
			if (strArg != string.Empty)
				strText = strText.Replace("#" + (i + 1), strArg);
		}
		return strText;
	}

	public string GetText(string strId)
	{
		// The empty argument means no placeholder is replaced.
		return GetText(strId, string.Empty);
	}

	public string GetFixText(string strId)
	{
		string strText = string.Empty;
		
		// Same language dispatch as GetText but over the fixed tables filled from the CSV, with no
		// placeholder substitution.
		if(m_strBaseLanguage == "Korean")
			strText = m_kFixKorean[strId];
		else if(m_strBaseLanguage == "English")
			strText = m_kFixEnglish[strId];
        else if (m_strBaseLanguage == "Japanese")
            strText = m_kFixJapanese[strId];
        else if (m_strBaseLanguage == "Chinese")
            strText = m_kFixChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseSimplified")
            strText = m_kFixChineseSimplified[strId];
        else if (m_strBaseLanguage == "ChineseTraditional")
            strText = m_kFixChineseTraditional[strId];
        else if (m_strBaseLanguage == "Thai")
            strText = m_kFixThai[strId];
        else if (m_strBaseLanguage == "Vietnamese")
            strText = m_kFixVietnamese[strId];
        else if (m_strBaseLanguage == "Indonesian")
            strText = m_kFixIndonesian[strId];

		strText = strText.Replace('@', '\n');

		return strText;
	}

	public string GetMarketLink()
	{
		return "https://play.google.com/store/apps/details?id=com.th.chemi";
	}

	public Dictionary<string,string> GetKoreanMap()
	{
		// Returns the live table, not a copy, so entries added through it are what GetText reads.
		return m_kKorean;
	}

	public Dictionary<string,string> GetJapaneseMap()
	{
		return m_kJapanese;
	}

	public Dictionary<string,string> GetEnglishMap()
	{
		return m_kEnglish;
	}

    public Dictionary<string, string> GetChineseSimplifiedMap()
    {
        return m_kChineseSimplified;
    }

    public Dictionary<string, string> GetChineseTraditionalMap()
    {
        return m_kChineseTraditional;
    }

    public Dictionary<string, string> GetThaiMap()
    {
        return m_kThai;
    }

    public Dictionary<string, string> GetVietnameseMap()
    {
        return m_kVietnamese;
    }

    public Dictionary<string, string> GetIndonesianMap()
    {
        return m_kIndonesian;
    }

    public Font GetFontData()
    {
        // All three Chinese names select Arial and every other language selects the constructor's
        // loaded font. If that Resources.Load found nothing, the result is null.
        if (m_strBaseLanguage.Equals("Chinese") || m_strBaseLanguage.Equals("ChineseSimplified") || m_strBaseLanguage.Equals("ChineseTraditional"))
            return m_pArialFont;

        return m_pNanumGothicExtraBoldFont;
    }
}
