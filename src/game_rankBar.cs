/*
 * One row of a ranking list. RefreshRankInfo stores the gold and ranking point rewards for the
 * getters, and writes the rank, name and comma-formatted amounts into child labels. It also turns
 * on the "me" marker when the row's unit belongs to the local user.
 */
using UnityEngine;

public class game_rankBar : MonoBehaviour
{
	private int m_iRewardGold;
	private int m_iRewardRP;

	public int GetRewardGold()
	{
		return m_iRewardGold;
	}

	public int GetRewardRP()
	{
		return m_iRewardRP;
	}

	public void RefreshRankInfo(Unit pUnit, int iRank, string strName, int iGold, int iRankingPoint)
	{
		m_iRewardGold = iGold;
		m_iRewardRP = iRankingPoint;

		Transform pRank = transform.Find("rank");
		pRank.GetComponent<UILabel>().text = iRank.ToString();

		Transform pName = transform.Find("name");
		pName.GetComponent<UILabel>().text = strName;
		
		Transform pGold = transform.Find("gold");
		// The amount label is the first child under "gold", and likewise under "rankingPoint"
		// below.
		pGold.GetChild(0).GetComponent<UILabel>().text = SubUtil.GetCommaNum(iGold);
		
		Transform pRankingPoint = transform.Find("rankingPoint");
		pRankingPoint.GetChild(0).GetComponent<UILabel>().text = SubUtil.GetCommaNum(iRankingPoint);

		if (pUnit.m_pUser == UserManager.GetInst().m_pMe)
		{
			Transform pMe = transform.Find("me");
			pMe.gameObject.SetActive(true);
		}
	}
}
