using UnityEngine;

/// <summary>
/// An item or status on a unit. Its settings come from buff_setting.csv through ItemManager; the
/// BuffType values are the csv ids. Unit applies the effects (AddBuff, UpdateBuffs, RemoveBuff).
/// </summary>
public class Buff
{
	public enum BuffType
	{
		TutorialStun = 1,
		Scanner = 2,
		Camouflage = 3,
		Transparent = 4,
		SightDecreaseAll = 5,
		RevivalShield = 6,
		FirstStun = 7,
		AfterStun = 8,
		NetAttack = 9,
		ArrowShield = 10,
		ArrowReflection = 11,
		HPPlus = 12,
		TrapStun = 13,
		SPTeamPlus = 14,
		HPTeamPlus = 15,
		HPMinusAll_M = 16,
		ArrowStun = 17,
	}

	public BuffType m_eType;
	public Unit m_pOwner;
	public ItemManager.BuffInfo m_kInfo;
	// true: kept as the unit's held item until used; false: applied at once.
	public bool m_isHave;
	// Remaining time; the buff ends when it reaches 0.
	public float m_fDuringTime;
	public float m_fDisplayTime;
	public float m_fValue;

	private GameObject m_pObjInst;

	public Buff(Unit pOwner, BuffType eType)
	{
		m_pOwner = pOwner;
		m_eType = eType;
		m_kInfo = ItemManager.GetInst().GetBuffInfo(eType);
		m_isHave = m_kInfo.m_isHave;
		m_fDuringTime = m_kInfo.m_fDurationTime;
		m_fDisplayTime = m_kInfo.m_fDurationTime;
		m_fValue = m_kInfo.m_fValue;
	}

	public new BuffType GetType()
	{
		return m_eType;
	}

	public GameObject GetObjInst()
	{
		return m_pObjInst;
	}

	/// <summary>
	/// Shows the buff's object (objResourceName, under Maps/item/) on the owner.
	/// </summary>
	public void Start()
	{
		if (string.IsNullOrEmpty(m_kInfo.m_strObjResourceName))
			return;

		m_pObjInst = Object.Instantiate(Resources.Load("Maps/item/" + m_kInfo.m_strObjResourceName)) as GameObject;
		m_pObjInst.transform.parent = m_pOwner.transform;
		m_pObjInst.transform.localPosition = new Vector3(0, 0.5f, -1);
		m_pObjInst.transform.localScale = Vector3.one;
	}

	public void End()
	{
		if (m_pObjInst != null)
			Object.Destroy(m_pObjInst);
		m_pObjInst = null;
	}
}
