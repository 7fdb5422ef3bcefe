/*
 * Keeps one shared table of arrow definitions and a per-game list of held arrows, and picks from
 * that list at random by weight. InitRandomArrow copies the definitions in m_pArrowInfoList into
 * m_pArrowList. It must therefore run after the definitions are loaded and before GetArrow or
 * GetRandomArrow. GetInst creates the instance on first use, and Destroy drops it, so the next
 * GetInst starts with empty lists.
 */
using UnityEngine;
using System.Collections.Generic;
using ChemiJson;


public class ArrowManager
{
    private static ArrowManager m_pInst;
	

	/// <summary>
	/// 보유중인 화살 정보
	/// </summary>
	public struct ArrowItem
	{
		/// <summary>
		/// 화살 종류
		/// </summary>
	    public Arrow.ArrowType m_eType;
		/// <summary>
		/// 보유 개수
		/// </summary>
		public int m_iCount;
		/// <summary>
		/// 확률.
		/// </summary>
		public int m_iProb;

        public ArrowItem(Arrow.ArrowType eType, int iCount, int iProb)
        {
            m_eType = eType;
            m_iCount = iCount;
            m_iProb = iProb;
        }
	};	

    
    /// <summary>
    /// 화살정보
    /// </summary>
    public struct ArrowInfo
    {
        /// <summary>
        /// id값 Arrow.Type
        /// </summary>
        public int m_iId;
        public string m_strName;
        /// <summary>
        /// 화살 아이콘 이름
        /// </summary>
        public string m_strIconName;
        /// <summary>
        /// 프리팹 이름
        /// </summary>
        public string m_strResourceName;
        public int m_iSpeed;
        public int m_iAttack;
        /// <summary>
        /// 보유하고 있는 화살수
        /// </summary>
        public int m_iHaveCount;
        public int m_iLaunchCount;
        /// <summary>
        /// 발사할때 나오는 확률
        /// </summary>
        public int m_iRate;
        public float m_fDelay;
        public bool m_isPass;
        public int m_iCriticalRate;
        public int m_iCriticalValue;
    };
	/// <summary>
	/// 화살 정보 리스트
	/// </summary>
	public List<ArrowInfo> m_pArrowInfoList = new List<ArrowInfo>();

    /// <summary>
    /// 보유중인 화살 리스트
    /// </summary>
    private List<ArrowItem> m_pArrowList = new List<ArrowItem>();

    Dictionary<string, Object> m_kArrowMap = new Dictionary<string, Object>();

    public ArrowManager()
	{

	}

    public static ArrowManager GetInst()
    {
        if (m_pInst == null)
            m_pInst = new ArrowManager();
        return m_pInst;
    }

    public static void Destroy()
    {
        m_pInst = null;
    }

    /// <summary>
    /// Linear search by id, where the first match wins. When nothing matches, a zero-filled
    /// ArrowInfo is returned with null strings and m_iId 0. ArrowInfo is a struct, so editing the
    /// result leaves the list unchanged.
    /// </summary>
    public ArrowInfo GetArrowInfo(Arrow.ArrowType type)
    {
        ArrowInfo info = new ArrowInfo();
        for(int i = 0 ; i < m_pArrowInfoList.Count ; i++)
        {
            if(m_pArrowInfoList[i].m_iId == (int)type)
            {
                info = m_pArrowInfoList[i];
                break;
            }
        }
        return info;
    }

    public void InitRandomArrow()
    {
        // Clearing first stops repeated calls from stacking duplicate entries. Each entry takes
        // its count from m_iHaveCount and its weight from m_iRate.
        m_pArrowList.Clear();
        int mode = UserManager.GetInst().m_iGameMode;
        
        for(int i = 0 ; i < m_pArrowInfoList.Count ; i++)
        {
            m_pArrowList.Add(new ArrowItem((Arrow.ArrowType)m_pArrowInfoList[i].m_iId, m_pArrowInfoList[i].m_iHaveCount, m_pArrowInfoList[i].m_iRate));
  
        }
    }
    
    /// <summary>
    /// Returns a copy of the first held entry of this type, or a zero-filled item with count 0 when
    /// none is held.
    /// </summary>
    public ArrowItem GetArrow(Arrow.ArrowType type)
    {
        ArrowItem item = new ArrowItem();
        for(int i = 0 ; i < m_pArrowList.Count ; i++)
        {
            if(m_pArrowList[i].m_eType == type)
            {
                item = m_pArrowList[i];
                break;
            }
        }
        return item;
    }

	/// <summary>
	/// 보유중인 화살에서 하나 무작위 추출
	/// </summary>
	/// <returns>추출한 화살</returns>
    public ArrowItem GetRandomArrow()
    {
        // Weighted pick: the draw counts down through the weights in list order. With weights 10,
        // 30 and 60 the total is 100. A draw of 35 becomes 25 after the first item and -5 after
        // the second, so the second item is chosen. If the draw never reaches zero, the last item
        // in the list is returned.
        int iTotalProb = 0;
        foreach (ArrowItem item in m_pArrowList) 
        {
            iTotalProb += item.m_iProb;
        }

        int iProb = Chemi.Random.Range(1, iTotalProb);
        ArrowItem select = new ArrowItem();
        foreach (ArrowItem item in m_pArrowList)
        {
            select = item;
            iProb -= item.m_iProb;
            if (iProb <= 0)
                break;
        }

        return select;
    }



}
