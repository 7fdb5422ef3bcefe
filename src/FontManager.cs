/*
 * Requests Hangul syllable glyphs into a dynamic font's texture each time a font texture is
 * rebuilt while the base language is not one of the Chinese variants. SizeInit records the current
 * font texture size. SizeChangeCheck is hooked to Font.textureRebuilt in Awake and unhooked in
 * OnDestroy, and it compares the rebuilt texture against that record. If the size matches, it
 * resumes the syllable walk from the saved cursor fields; if not, it records the new size from the
 * language font instead.
 */
using UnityEngine;

/// <summary>
/// This is a pseudo-insertion of dynamic font support.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Font Hanlder")]
public class FontManager : MonoBehaviour
{
    private static FontManager m_Instance = null;

    public int m_iWidthSize;
    public int m_iHeightSize;

    //수정시 방식 주의

    private int m_iCurFirst;
    /// <summary>
    /// m_iCurFirst, m_iCurMiddle and m_iCurEnd form a cursor over the syllable table that persists
    /// between rebuild events, so each call resumes where the last one stopped. They reset to zero
    /// only when the size check inside the loop trips.
    /// </summary>
    private int m_iCurMiddle;
    private int m_iCurEnd;
	
	public static FontManager Instance
	{
		get 
		{
            if (m_Instance == null)
            {
                // Adding the component to a new GameObject runs Awake, which also assigns
                // m_Instance and registers the rebuild handler.
                m_Instance = new GameObject("FontHanlder").AddComponent<FontManager>();
            }

            return m_Instance;
		}
	}

    /// <summary>
    /// 폰트 텍스쳐 크기를 체크 합니다.
    /// </summary>
    public void SizeInit()
    {
        m_iWidthSize = LanguageManager.GetInst().GetFontData().material.mainTexture.width;
        m_iHeightSize = LanguageManager.GetInst().GetFontData().material.mainTexture.height;
    }

    public void SizeChangeCheck(Font font)
    {
        if(LanguageManager.GetInst().GetBaseLanguage().Equals("Chinese") == false && LanguageManager.GetInst().GetBaseLanguage().Equals("ChineseSimplified") == false && LanguageManager.GetInst().GetBaseLanguage().Equals("ChineseTraditional") == false)
        {
            SubUtil.ShowLog("Font Texture Reset");

            if (m_iWidthSize == font.material.mainTexture.width && m_iHeightSize == font.material.mainTexture.height)
            {
                SubUtil.ShowLog("Font Texture Size Same");

                int width = font.material.mainTexture.width;
                int height = font.material.mainTexture.height;

                // The loop ends when the recorded size differs from the size read on entry, or once
                // every syllable has been visited.
                // Nothing inside the loop assigns m_iWidthSize or m_iHeightSize.
                int count = 0;
                // 19 x 21 x 28 = 11172 iterations, one per combination of initial, medial and
                // final.
                while (count++ < 19 * 21 * 28)
                {
                    //가
                    ushort startFont = 0xAC00;

                    //음절 구하기 (초성수*21 + 중성) * 28 + 종성 + 시작위치
                    int unicode = startFont + ((((m_iCurFirst) * 21) + m_iCurMiddle) * 28) + m_iCurEnd;

                    char c = System.Convert.ToChar(unicode);

                    m_iCurFirst++;

                    //초성 19개
                    if (m_iCurFirst > 18)
                    {
                        m_iCurFirst = 0;
                        m_iCurMiddle += 1;
                    }

                    //중성
                    if (m_iCurMiddle > 20)
                    {
                        m_iCurMiddle = 0;
                        m_iCurEnd += 1;
                    }

                    //종성
                    if (m_iCurEnd > 27)
                    {
                        m_iCurEnd = 0;
                    }

                    CharacterInfo lBuff;

                    // Only characters the font reports as missing are requested into its texture.
                    if (font.GetCharacterInfo(c, out lBuff) == false)
                    {
                        font.RequestCharactersInTexture(c.ToString());
                    }

                    if (m_iWidthSize != width || m_iHeightSize != height)
                    {
                        SubUtil.ShowLog("Font Texture Size Change");
                        m_iCurFirst = 0;
                        m_iCurMiddle = 0;
                        m_iCurEnd = 0;
                        break;
                    }
                }
            }
            else
            {
                m_iWidthSize = LanguageManager.GetInst().GetFontData().material.mainTexture.width;
                m_iHeightSize = LanguageManager.GetInst().GetFontData().material.mainTexture.height;
                SubUtil.ShowLog("Font Texture Size Not Same");
            }
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        m_Instance = this;

        Font.textureRebuilt += SizeChangeCheck;
    }

    void OnDestroy()
    {
        Font.textureRebuilt -= SizeChangeCheck;
    }
}
