/*
 * Shows a countdown for the daily event currently on display, refreshed about once a second
 * against server time.
 */
using UnityEngine;

public class slobby_dailyPanel : MonoBehaviour
{
    float m_fSecondTime;

    public GameObject m_fReaminTime;

    // Use this for initialization
    void Start()
    {
        m_fSecondTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        m_fSecondTime += Time.deltaTime;

        if (m_fSecondTime >= 1)
        {
            // Resetting to zero drops the leftover fraction, so refreshes drift slightly past
            // whole seconds.
            m_fSecondTime = 0;

            SecondUpdate();
        }
    }

    public void SecondUpdate()
    {
        // Takes the end date at the same index from the daily list or from the processed daily
        // list, depending on m_isAutoShow, and formats end date minus server time.
        if (!EventManager.GetInst().m_isAutoShow)
        {
            m_fReaminTime.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(EventManager.GetInst().GetDailyList()[EventManager.GetInst().m_iNowShowDailyIndex].m_iEndDate - SubUtil.GetServerTime());

        }
        else
        {
            m_fReaminTime.GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(EventManager.GetInst().GetProcDailyList()[EventManager.GetInst().m_iNowShowDailyIndex].m_iEndDate - SubUtil.GetServerTime());

        }


    }
}
