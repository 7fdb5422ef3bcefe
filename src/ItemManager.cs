/*
 * Holds buff definitions and per-mode box settings, and draws a weighted random buff when an item
 * box opens. This class only reads m_kBuffInfoList and m_kGameBuffSettingList. InitRandomItem must
 * run after they hold data and after UserManager's game mode is set, because it rebuilds the
 * per-box lists from settings matching that mode. RandomGetItem then draws from the list for the
 * box type, and GetBuffInfo maps a buff type back to its definition.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager
{
	public struct BuffInfo 
	{
		public int m_iId ;
		public string m_strName ;
		public string m_strIconName ; 
		public string m_strObjResourceName; 
		public string m_strUiResourceName; 
		public string m_strUiLabelKey;
		public bool m_isHave ; 
		public bool m_isShowDebuffEffect ;
		public bool m_isOverride ;
		public float m_fCastingTime ;
		public float m_fDurationTime ;
		public float m_fValue ;
		public float m_fBlinkTime ;
		public int[] m_ibackColor;
		public int[] m_ifrontColor;
	}
	
	/// <summary>
	/// One weighted setting row. m_iBoxType 1 feeds the active list and 2 the curse list, m_iBuffId
	/// is cast to Buff.BuffType, and m_iRate becomes the draw weight.
	/// </summary>
	public struct GameBuffSettingInfo 
	{
		public int m_iMode ;
		public int m_iBoxType ;
		public int m_iBuffId ;
		public int m_iRate ;
	}

	struct BuffItem
	{
		public Buff.BuffType m_eType;
		public int m_iProb;
		
		public BuffItem(Buff.BuffType eType, int iProb)
		{
			m_eType = eType;
			m_iProb = iProb;
		}
	};
	
	static private   ItemManager  m_pInst = null;
	
	private List<BuffItem> m_kNBuffList = new List<BuffItem>();			// 일반상자의 버프 리스트
	private List<BuffItem> m_kABuffList = new List<BuffItem>();			// 강화상자의 버프 리스트
	private List<BuffItem> m_kCBuffList = new List<BuffItem>();			// 저주상자의 버프 리스트
	private List<BuffItem> m_kActionBuffList = new List<BuffItem>();			// 강화상자의 버프 리스트
		
	public List<BuffInfo> m_kBuffInfoList = new List<BuffInfo>();
	
	public List<GameBuffSettingInfo> m_kGameBuffSettingList = new List<GameBuffSettingInfo>();
	
	
	public static ItemManager GetInst()
	{
		if(m_pInst == null)
			m_pInst = new ItemManager();
				
		return m_pInst;
	}
	
	public static void Destroy()
	{
		m_pInst = null;
	}
	
	// 랜덤 아이템들을 설정 
	public void InitRandomItem()
	{

		// 버프리스트 정리
		m_kActionBuffList.Clear ();
		// Clearing first keeps a re-run for another mode from piling entries onto the previous
		// ones.
		m_kABuffList.Clear();
		m_kCBuffList.Clear();
		m_kNBuffList.Clear();
		
		// Rows of other modes and of box types other than 1 or 2 are skipped.
		for(int i=0;i<m_kGameBuffSettingList.Count;i++)
		{
			if( m_kGameBuffSettingList[i].m_iMode == UserManager.GetInst().m_iGameMode)
			{
				if(m_kGameBuffSettingList[i].m_iBoxType == 1)
				{
					m_kActionBuffList.Add(new BuffItem((Buff.BuffType)m_kGameBuffSettingList[i].m_iBuffId, m_kGameBuffSettingList[i].m_iRate));					
				}
				
				else if(m_kGameBuffSettingList[i].m_iBoxType == 2)
				{	
					m_kCBuffList.Add(new BuffItem((Buff.BuffType)m_kGameBuffSettingList[i].m_iBuffId, m_kGameBuffSettingList[i].m_iRate));
				}
			}
		}	
				
		// The normal-box list holds this one entry, so a Buff box always yields HPPlus.
		m_kNBuffList.Add(new BuffItem(Buff.BuffType.HPPlus, 1));
	}

	// 버프 얻기
	public ItemManager.BuffInfo GetBuffInfo(Buff.BuffType type)
	{
		// When no id matches, the default struct comes back with id 0 and null strings and arrays.
		BuffInfo _kBuffInfo = new BuffInfo();
		for(int i =0 ;i<m_kBuffInfoList.Count ; i++)
		{
			if(m_kBuffInfoList[i].m_iId == (int)type)
			{
				_kBuffInfo = m_kBuffInfoList[i];
				break;
			}
		}
		return _kBuffInfo;
	}
	
	// 아이템 종류별 랜덤하게 얻기
	public Buff.BuffType RandomGetItem(ItemBox_obj.ItemBoxType eBoxType)
	{
		List<BuffItem> kBuffList = null;
		
		if(eBoxType == ItemBox_obj.ItemBoxType.Buff)
			kBuffList = m_kNBuffList;
		else if(eBoxType == ItemBox_obj.ItemBoxType.Curse)
			kBuffList = m_kCBuffList;
		else if(eBoxType == ItemBox_obj.ItemBoxType.Active)
			kBuffList = m_kActionBuffList;
		else if(eBoxType == ItemBox_obj.ItemBoxType.Christmas)
			kBuffList = m_kActionBuffList;
		
		int iTemp = 0;
		// Weights are summed into iTemp. For example, weights 3, 5 and 2 give 10.
		foreach(BuffItem _kBuffItem in kBuffList)
		{
			iTemp += _kBuffItem.m_iProb;
		}
		
		// With those weights, a draw of 4 becomes 1 after the first entry and -4 after the second,
		// so the second buff is picked. Christmas boxes share the active list.
		int iResult = Chemi.Random.Range(1, iTemp);
		BuffItem kResultBuff = new BuffItem();
		foreach(BuffItem _kBuffItem in kBuffList)
		{			
			kResultBuff = _kBuffItem;
			iResult -= _kBuffItem.m_iProb;
			if(iResult <= 0)
				break;
		}
		return kResultBuff.m_eType;
	}
}
