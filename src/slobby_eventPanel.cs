/*
 * Drives the event league panel in the lobby, reading all league data from EventLeagueManager's
 * singleton. Open collapses the panel to zero scale and asks the lobby scene to fetch league data.
 * RefreshScene rebuilds the user and own rank lists, sets up the entry button for free, gold-paid
 * or exhausted entries, and fills the current and next reward boxes. Update runs SecondUpdate
 * about once a second; SecondUpdate stays idle while the scale is zero and otherwise updates the
 * countdown and shows either the play, reward or next-league element. StartEventGame spends one
 * entry, and ShowEventRankReward lists the reward tiers as rank ranges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class slobby_eventPanel : MonoBehaviour
{
	private slobby_sceneMaker	m_pLobbyScene;

	/// <summary>
	/// Accumulates frame time so that SecondUpdate runs about once per second.
	/// </summary>
	private float				m_fSecondTime;

	/// <summary>
	/// Prefab cloned once per rank entry in both rank grids.
	/// </summary>
	public GameObject m_pRankBar;
	/// <summary>
	/// Prefab cloned once per reward tier in the reward table.
	/// </summary>
	public GameObject m_pRewardBar;

	/// <summary>
	/// Box for the reward at the player's current rank. It needs rank, gold and point label
	/// children, as does m_pNextReward.
	/// </summary>
	public GameObject m_pNowReward;
	/// <summary>
	/// Box for the tier just above the player's current one.
	/// </summary>
	public GameObject m_pNextReward;

	/// <summary>
	/// Popup holding the full reward table, shown by ShowEventRankReward and hidden by
	/// CloseEventRankReward.
	/// </summary>
	public GameObject m_pRankRewad;

	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// Stores the lobby scene that later calls rely on. It also sets the scale to zero, which
	/// SecondUpdate treats as not shown; nothing in this class restores the scale.
	/// </summary>
	public void Open(slobby_sceneMaker pLobbyScene)
	{
		m_pLobbyScene = pLobbyScene;

		this.transform.localScale = Vector3.zero;

		m_pLobbyScene.WebRequestEventLeague();
	}

	/// <summary>
	/// Uses m_pLobbyScene, so Open must have run first.
	/// </summary>
	public void Close()
	{
		this.gameObject.SetActive(false);
		m_pLobbyScene.m_pEventBlackBack.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		// When at least one second has passed, the counter is reset to zero and the overshoot is
		// dropped, so ticks fall slightly later than whole seconds.
		m_fSecondTime += Time.deltaTime;
		if(m_fSecondTime >= 1.0f)
		{
			m_fSecondTime = 0.0f;
			SecondUpdate();
		}
	}

	/// <summary>
	/// Fills one cloned reward bar. The rank cell shows a range such as "4 ~ 10", or a single rank
	/// when both ends match. Only type-1 rewards are shown: ref id 1 goes to the gold label and 2
	/// to the league point label, and other rewards are skipped. The drag-scroll component lets
	/// dragging the bar scroll its view.
	/// </summary>
	void RefreshRewardBar(GameObject pRankBar, int iStartRank, int iEndRank, List<EventLeagueManager.EventLeagueReward> rewardList)
	{
		pRankBar.gameObject.AddComponent<UIDragScrollView> ();

		if (iStartRank != iEndRank)
		{
			pRankBar.transform.FindChild("rank").GetComponent<UILabel>().text = iStartRank + " ~ " + iEndRank;
		}
		else
		{
			pRankBar.transform.FindChild("rank").GetComponent<UILabel>().text = iStartRank.ToString();
		}

		for (int i = 0; i < rewardList.Count; ++i)
		{
			if (rewardList[i].m_iRewardType == 1)
			{
				if (rewardList[i].m_iRewardRefId == 1) // gold
				{
					pRankBar.transform.FindChild("GoldPoint").GetComponent<UILabel>().text = rewardList[i].m_iRewardCount.ToString();
				}
				else if (rewardList[i].m_iRewardRefId == 2) // rank point
				{
					pRankBar.transform.FindChild("LeaguePoint").GetComponent<UILabel>().text = rewardList[i].m_iRewardCount.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Writes the rank, name and score. The flag sprite is named after the nation code, e.g. "kr"
	/// gives "game_flag_kr", with a placeholder for an empty code. The bar is highlighted when its
	/// user serial matches the player's own rank entry; otherwise the prefab's sprite stays.
	/// </summary>
	void RefreshRankBar(GameObject pRankBar, EventLeagueManager.EventLeagueRankData pRData)
	{
		pRankBar.transform.FindChild("rank").GetComponent<UILabel>().text = pRData.m_iRank.ToString();
		pRankBar.transform.FindChild("name").GetComponent<UILabel>().text = pRData.m_strShowName;
		pRankBar.transform.FindChild("score").GetComponent<UILabel>().text = pRData.m_iScore.ToString();

		if (pRData.m_strNationCode.Equals(string.Empty))
		{
			pRankBar.transform.FindChild("nationMark").GetComponent<UISprite>().spriteName = "game_flag_none";
		}
		else
		{
			pRankBar.transform.FindChild("nationMark").GetComponent<UISprite>().spriteName = "game_flag_" + pRData.m_strNationCode;
		}

		if (EventLeagueManager.GetInst().GetMyRankData().m_iUserSrl == pRData.m_iUserSrl)
		{
			pRankBar.transform.FindChild("rankbar").GetComponent<UISprite>().spriteName = "lobby_rank_bar_me";
		}
	}

	void SecondUpdate()
	{
		// Zero scale means the panel has not been shown, so nothing is updated.
		if (this.transform.localScale == Vector3.zero)
		{
			return;
		}

		// With no available event, all four time and action elements are hidden.
		if (EventLeagueManager.GetInst().GetIsAvailableEvent() == false)
		{
			this.transform.FindChild("remainTime").gameObject.SetActive (false);
			this.transform.FindChild("recvEventReward").gameObject.SetActive (false);
			this.transform.FindChild("RemainLeagueTime").gameObject.SetActive (false);
			this.transform.FindChild("startEventGame").gameObject.SetActive (false);

			return;
		}

		// remain time
		EventLeagueManager.EventLeagueData pEventData = EventLeagueManager.GetInst().GetEventLeagueData();
		// Seconds left in the play window by server time, e.g. available time 1000 and server time
		// 940 leave 60.
		int iRemainTime = pEventData.m_iAvailableTime - SubUtil.GetServerTime();
		if (iRemainTime > 0)
		{
			string strRemainTime = SubUtil.GetTimeString(iRemainTime);
			this.transform.FindChild("remainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + strRemainTime;
		}
		else
		{
			// Once play time is over, the label counts down to the reward time instead, and the
			// play button is hidden.
			iRemainTime = pEventData.m_iRewardTime - SubUtil.GetServerTime();
			string strRemainTime = SubUtil.GetTimeString(iRemainTime);
			this.transform.FindChild("remainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REWARD_REMAIN_TIME") + " : " + strRemainTime;

			// play button
			this.transform.FindChild("startEventGame").gameObject.SetActive (false);

			// get reward button
			if (pEventData.m_kRewardList[pEventData.m_kRewardList.Count - 1].m_iRank >= EventLeagueManager.GetInst().GetMyRankData().m_iRank &&
				EventLeagueManager.GetInst().GetIsEventLeagueRewarded() == false &&
				EventLeagueManager.GetInst().GetMyScoreData().Count > 0)
			{
				// The reward button appears only when three things hold: the player's rank is
				// within the last tier's end rank, the reward is unclaimed, and the player has at
				// least one score entry. E.g. a last tier ending at 100 and an own rank of 37
				// qualify.
				this.transform.FindChild("recvEventReward").gameObject.SetActive (true);
				this.transform.FindChild("RemainLeagueTime").gameObject.SetActive (false);
			}
			else
			{
				this.transform.FindChild("recvEventReward").gameObject.SetActive (false);
				this.transform.FindChild("RemainLeagueTime").gameObject.SetActive (true);

				// If this week's league has already started, the lookup is repeated for a time
				// seven days ahead to get the following league.
				int iCurrTime = SubUtil.GetServerTime();
				EventLeagueManager.EventLeagueData pTimeData = EventLeagueManager.GetInst().NowWeekEventLeague(iCurrTime);
				if (pTimeData.m_iStartTime < iCurrTime)
				{
					iCurrTime = SubUtil.DateTimeToSecondTime(System.DateTime.UtcNow.AddDays(7));
					pTimeData = EventLeagueManager.GetInst().NowWeekEventLeague(iCurrTime);
				}

				// Seconds from the device's current UTC time until that league starts, passed into
				// the localized message.
				int iDiffTime = pTimeData.m_iStartTime - SubUtil.DateTimeToSecondTime(System.DateTime.UtcNow);
				this.transform.FindChild("RemainLeagueTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHAMPION_LEAGUE_REMAINTIME", SubUtil.GetTimeString(iDiffTime));
			}
		}
	}

	/// <summary>
	/// Resets and plays the fade and move tweens, waits one fade duration, fades back out over the
	/// same duration, then hides the ticket object.
	/// </summary>
	IEnumerator TicketDecreaseEffect()
	{
		GameObject decreaseTicket = this.transform.FindChild("startEventGame").FindChild("Background").FindChild("DecreaseTicket").gameObject;
		decreaseTicket.SetActive(true);
		decreaseTicket.GetComponent<TweenAlpha>().ResetToBeginning();
		decreaseTicket.GetComponent<TweenAlpha>().Play();
		decreaseTicket.GetComponent<TweenPosition>().ResetToBeginning();
		decreaseTicket.GetComponent<TweenPosition>().Play();

		yield return new WaitForSeconds(decreaseTicket.GetComponent<TweenAlpha>().duration);

		decreaseTicket.GetComponent<TweenAlpha>().PlayReverse();

		yield return new WaitForSeconds(decreaseTicket.GetComponent<TweenAlpha>().duration);
		decreaseTicket.SetActive(false);
	}

	/// <summary>
	/// The entry count decides the path. Below the free count the game starts at no cost. Below
	/// free plus gold count it needs the gold price and returns silently when gold is short. At or
	/// above the maximum, an out-of-tickets message is shown. E.g. free 3, gold 2, max 5 and 3
	/// entries require gold.
	/// </summary>
	public void StartEventGame()
	{
		EventLeagueManager.EventLeagueData pEventData = EventLeagueManager.GetInst().GetEventLeagueData();
		if (pEventData.m_iMaxGameCount > EventLeagueManager.GetInst().GetEventLeagueMeEntryCount())
		{
			if (pEventData.m_iFreeGameCount > EventLeagueManager.GetInst().GetEventLeagueMeEntryCount())
			{
				// return 하지 않는다.
			}
			else if (pEventData.m_iFreeGameCount + pEventData.m_iGoldGameCount > EventLeagueManager.GetInst().GetEventLeagueMeEntryCount())
			{
				if(PlayerManager.GetInst().GetGold() < pEventData.m_iGoldGameGoldValue)
				{
					return;
				}

				// Only the displayed gold label is lowered; this line does not change the player's
				// stored gold.
				GameObject.Find("TopBar1(Clone)").GetComponent<slobby_messageboardPaenl> ().m_pGold.transform.FindChild ("Label").GetComponent<UILabel> ().text = (PlayerManager.GetInst ().GetGold () - pEventData.m_iGoldGameGoldValue).ToString ();
			}

			GameObject decreaseCoupon = this.transform.FindChild("startEventGame").FindChild("Background").FindChild("EntryGameTicket").gameObject;
			string strCoupon = decreaseCoupon.GetComponent<UILabel>().text;
			// The label reads "X n". Stripping the prefix and parsing gives n, which is written
			// back as n minus 1; a label without a number makes int.Parse throw.
			strCoupon = strCoupon.Replace("X ", "");
			decreaseCoupon.GetComponent<UILabel>().text = "X " + (int.Parse(strCoupon) - 1);

			StartCoroutine(TicketDecreaseEffect());

			// Sets up an event-mode game with no room name, event id 1 and sub mode 0 before the
			// lobby scene starts play.
			UserManager.GetInst().m_strRoomName = string.Empty;
			PlayerManager.GetInst().SetEventId(1);
			UserManager.GetInst().m_iGameSubMode = 0;
			m_pLobbyScene.GamePlay();
		}
		else
		{
			m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("EVENT_TICKET_LACK"), slobby_sceneMaker.OKPANELSTATE.NONE);
			return;
		}
	}

	public void RecvEventReward()
	{
		GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>().WebRequestEventLeagueReward();
	}

	public void ShowEventRankReward()
	{
		m_pRankRewad.SetActive(true);

		EventLeagueManager.EventLeagueData pEventData = EventLeagueManager.GetInst().GetEventLeagueData();

		// clean Up
		UITable rewardTable = this.transform.FindChild("EventRankReward/RewardAllList/Scroll View/Table").GetComponent<UITable>();
		{
			// Child 0 is removed each time, and the count is read beforehand, because
			// DestroyImmediate shrinks childCount at once.
			int iChildCount = rewardTable.transform.childCount;
			for (int i = 0; i < iChildCount; ++i)
			{
				Transform deleteChild = rewardTable.transform.GetChild(0);
				GameObject.DestroyImmediate(deleteChild.gameObject);
			}
		}


		// Each tier stores only its last rank, so each start is one past the previous end; tiers
		// ending at 1, 3 and 10 show 1, 2 ~ 3 and 4 ~ 10.
		int iPrevRank = 1;
		for (int i = 0; i < pEventData.m_kRewardList.Count; ++i)
		{
			EventLeagueManager.EventLeagueRankReward kRData = pEventData.m_kRewardList[i];
			GameObject pRankBar = NGUITools.AddChild(rewardTable.gameObject, m_pRewardBar);
			RefreshRewardBar(pRankBar, iPrevRank, kRData.m_iRank, kRData.m_lRewardData);

			iPrevRank = kRData.m_iRank + 1;
		}

		// Lays out the newly added rows.
		rewardTable.Reposition();
	}

	public void CloseEventRankReward()
	{
		m_pRankRewad.SetActive(false);
	}

	/// <summary>
	/// Rebuilds both rank grids the same way as the reward table. It ends with SecondUpdate so that
	/// the times appear without waiting for the next tick.
	/// </summary>
	public void RefreshScene()
	{
		UIGrid pUserRankGrid			= this.transform.FindChild("userRankList").GetChild(0).GetChild(0).GetComponent<UIGrid>();
		{
			int iChildCount = pUserRankGrid.transform.childCount;
			for (int i = 0; i < iChildCount; ++i)
			{
				Transform deleteChild = pUserRankGrid.transform.GetChild(0);
				GameObject.DestroyImmediate(deleteChild.gameObject);
			}
		}

		foreach (EventLeagueManager.EventLeagueRankData pRData in EventLeagueManager.GetInst().GetUserScoreData())
		{
			GameObject pRankBar = NGUITools.AddChild(pUserRankGrid.gameObject, m_pRankBar);
			RefreshRankBar(pRankBar, pRData);
		}
		pUserRankGrid.Reposition();

		UIGrid pMyRankGrid			= this.transform.FindChild("myRankList").GetChild(0).GetChild(0).GetComponent<UIGrid>();
		{
			int iChildCount = pMyRankGrid.transform.childCount;
			for (int i = 0; i < iChildCount; ++i)
			{
				Transform deleteChild = pMyRankGrid.transform.GetChild(0);
				GameObject.DestroyImmediate(deleteChild.gameObject);
			}
		}

		foreach (EventLeagueManager.EventLeagueRankData pRData in EventLeagueManager.GetInst().GetMyScoreData())
		{
			GameObject pRankBar = NGUITools.AddChild(pMyRankGrid.gameObject, m_pRankBar);
			RefreshRankBar(pRankBar, pRData);
		}
		pMyRankGrid.Reposition();

		if (EventLeagueManager.GetInst().GetMyScoreData().Count > 0)
		{
			// The notice is hidden once the player has a score; nothing here shows it again.
			this.transform.FindChild("notice").gameObject.SetActive(false);
		}


		// game play button
		EventLeagueManager.EventLeagueData pEventData = EventLeagueManager.GetInst().GetEventLeagueData();

		GameObject goldTicketPrice = this.transform.FindChild("startEventGame").FindChild("Background").FindChild("GoldTicketPrice").gameObject;
		GameObject businessSprite = this.transform.FindChild("startEventGame").FindChild("Background").FindChild("Label").gameObject;
		GameObject entryGameTicket = this.transform.FindChild("startEventGame").FindChild("Background").FindChild("EntryGameTicket").gameObject;
		GameObject decreaseTicket = this.transform.FindChild("startEventGame").FindChild("Background").FindChild("DecreaseTicket").gameObject;
				
		goldTicketPrice.SetActive(false);

		// Free entries remain: coupon icon, narrower layout, and the count is free minus used,
		// e.g. 3 free and 1 used show "X 2".
		if(pEventData.m_iFreeGameCount > EventLeagueManager.GetInst().GetEventLeagueMeEntryCount())
		{
			businessSprite.transform.localPosition = new Vector3(-30.0f, 2.0f, 0.0f);
			entryGameTicket.transform.localPosition = new Vector3(75.0f, 2.0f, 0.0f);
			decreaseTicket.transform.localPosition = new Vector3(75.0f, 2.0f, 0.0f);
			decreaseTicket.GetComponent<TweenPosition>().to.Set(75.0f, 50.0f, 0.0f);
			decreaseTicket.GetComponent<TweenPosition>().from.Set(75.0f, 2.0f, 0.0f);
			entryGameTicket.transform.FindChild("TicketSprite").GetComponent<UISprite>().spriteName = "lobby_rank_coupon";
			decreaseTicket.transform.FindChild("TicketSprite").GetComponent<UISprite>().spriteName = "lobby_rank_coupon";
			entryGameTicket.GetComponent<UILabel>().text = "X " + (pEventData.m_iFreeGameCount - EventLeagueManager.GetInst().GetEventLeagueMeEntryCount());
		}
		else if(pEventData.m_iFreeGameCount + pEventData.m_iGoldGameCount > EventLeagueManager.GetInst().GetEventLeagueMeEntryCount())
		{
			// Paid entries remain: the gold price is shown, the layout is wider, and the count is
			// free plus gold minus used.
			goldTicketPrice.SetActive(true);
			goldTicketPrice.transform.FindChild("Label").GetComponent<UILabel>().text = pEventData.m_iGoldGameGoldValue.ToString();
			
			businessSprite.transform.localPosition = new Vector3(-60.0f, 2.0f, 0.0f);
			entryGameTicket.transform.localPosition = new Vector3(100.0f, 2.0f, 0.0f);
			decreaseTicket.transform.localPosition = new Vector3(100.0f, 2.0f, 0.0f);
			decreaseTicket.GetComponent<TweenPosition>().to.Set(100.0f, 50.0f, 0.0f);
			decreaseTicket.GetComponent<TweenPosition>().from.Set(100.0f, 2.0f, 0.0f);
			entryGameTicket.transform.FindChild("TicketSprite").GetComponent<UISprite>().spriteName = "lobby_rank_gcoupon";
			decreaseTicket.transform.FindChild("TicketSprite").GetComponent<UISprite>().spriteName = "lobby_rank_gcoupon";
			entryGameTicket.GetComponent<UILabel>().text = "X " + (pEventData.m_iFreeGameCount + pEventData.m_iGoldGameCount - EventLeagueManager.GetInst().GetEventLeagueMeEntryCount());
		}
		else
		{
			// No entries remain: the same paid layout is used, but the decrease effect's icon and
			// tween endpoints keep their earlier values, and the count shown is zero or below.
			goldTicketPrice.SetActive(true);
			goldTicketPrice.transform.FindChild("Label").GetComponent<UILabel>().text = pEventData.m_iGoldGameGoldValue.ToString();
			
			businessSprite.transform.localPosition = new Vector3(-60.0f, 2.0f, 0.0f);
			entryGameTicket.transform.localPosition = new Vector3(100.0f, 2.0f, 0.0f);
			decreaseTicket.transform.localPosition = new Vector3(100.0f, 2.0f, 0.0f);
			entryGameTicket.transform.FindChild("TicketSprite").GetComponent<UISprite>().spriteName = "lobby_rank_gcoupon";
			entryGameTicket.GetComponent<UILabel>().text = "X " + (pEventData.m_iFreeGameCount + pEventData.m_iGoldGameCount - EventLeagueManager.GetInst().GetEventLeagueMeEntryCount());
		}

		// Without a score, the current box shows dashes and the next box shows the last tier's
		// rank and rewards.
		if (EventLeagueManager.GetInst().GetMyScoreData().Count == 0)
		{
			m_pNowReward.transform.FindChild("rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + "-";
			m_pNowReward.transform.FindChild("gold").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_GOLDREWARD") + " : " + "-";
			m_pNowReward.transform.FindChild("point").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_LEAGUEREWARD") + " : " + "-";

			int iLastIndex = pEventData.m_kRewardList.Count;
			RefreshNextRank(pEventData.m_kRewardList[iLastIndex - 1].m_iRank, 
				pEventData.m_kRewardList[iLastIndex - 1].m_iRank, 
				pEventData.m_kRewardList[iLastIndex - 1].m_lRewardData);
		}
		else
		{
			int iLastIndex = pEventData.m_kRewardList.Count;
			int iPrevRank = 1;

			// A rank past the last tier earns nothing, so the same dash-and-last-tier display is
			// used.
			if (EventLeagueManager.GetInst().GetMyRankData().m_iRank > pEventData.m_kRewardList[pEventData.m_kRewardList.Count - 1].m_iRank)
			{
				m_pNowReward.transform.FindChild("rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + "-";
				m_pNowReward.transform.FindChild("gold").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_GOLDREWARD") + " : " + "-";
				m_pNowReward.transform.FindChild("point").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_LEAGUEREWARD") + " : " + "-";

				int index = pEventData.m_kRewardList.Count;
				RefreshNextRank(pEventData.m_kRewardList[index - 1].m_iRank, 
					pEventData.m_kRewardList[index - 1].m_iRank, 
					pEventData.m_kRewardList[index - 1].m_lRewardData);
			}
			else
			{
				// Finds the first tier whose end rank covers the player's rank. The now box shows
				// the player's rank with that tier's rewards, and the next box shows the tier
				// before it, or dashes in the top tier. E.g. tiers ending 1, 3 and 10 with rank 5
				// pick index 2, and the tier ending at 3 is shown as next.
				for (int i = 0; i < iLastIndex; ++i)
				{
					if (EventLeagueManager.GetInst().GetMyRankData().m_iRank <= pEventData.m_kRewardList[i].m_iRank)
					{
						RefreshNowRank(EventLeagueManager.GetInst().GetMyRankData().m_iRank, 
							EventLeagueManager.GetInst().GetMyRankData().m_iRank, 
							pEventData.m_kRewardList[i].m_lRewardData);

						if ((i - 1) < 0)
						{
							m_pNextReward.transform.FindChild("rank").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + "-";
							m_pNextReward.transform.FindChild("gold").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_GOLDREWARD") + " : " + "-";
							m_pNextReward.transform.FindChild("point").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_LEAGUEREWARD") + " : " + "-";
						}
						else
						{
							RefreshNextRank(pEventData.m_kRewardList[i - 1].m_iRank, 
								pEventData.m_kRewardList[i - 1].m_iRank, 
								pEventData.m_kRewardList[i - 1].m_lRewardData);
						}

						break;
					}
					iPrevRank = pEventData.m_kRewardList[i].m_iRank + 1;
				}
			}
		}

		SecondUpdate();
	}

	/// <summary>
	/// Formats the rank line as a range or a single rank, then fills the gold and point labels from
	/// type-1 rewards. A label with no matching reward keeps its earlier text, such as dashes.
	/// </summary>
	public void RefreshNowRank(int iStartRank, int iEndRank, List<EventLeagueManager.EventLeagueReward> rewardList)
	{
		string strRank;
		if (iStartRank != iEndRank)
		{
			strRank = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + iStartRank + " ~ " + iEndRank;
		}
		else
		{
			strRank = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + iStartRank.ToString();
		}
		m_pNowReward.transform.FindChild("rank").GetComponent<UILabel>().text = strRank;

		for (int i = 0; i < rewardList.Count; ++i)
		{
			if (rewardList[i].m_iRewardType == 1)
			{
				if (rewardList[i].m_iRewardRefId == 1) // gold
				{
					m_pNowReward.transform.FindChild("gold").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_GOLDREWARD") + " : " + rewardList[i].m_iRewardCount.ToString();
				}
				else if (rewardList[i].m_iRewardRefId == 2) // rank point
				{
					m_pNowReward.transform.FindChild("point").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_LEAGUEREWARD") + " : " + rewardList[i].m_iRewardCount.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Same formatting as RefreshNowRank, written into the next-reward box instead.
	/// </summary>
	public void RefreshNextRank(int iStartRank, int iEndRank, List<EventLeagueManager.EventLeagueReward> rewardList)
	{
		string strRank;
		if (iStartRank != iEndRank)
		{
			strRank = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + iStartRank + " ~ " + iEndRank;
		}
		else
		{
			strRank = LanguageManager.GetInst().GetText("EVENT_RANK") + " : " + iStartRank.ToString();
		}
		m_pNextReward.transform.FindChild("rank").GetComponent<UILabel>().text = strRank;
		
		for (int i = 0; i < rewardList.Count; ++i)
		{
			if (rewardList[i].m_iRewardType == 1)
			{
				if (rewardList[i].m_iRewardRefId == 1) // gold
				{
					m_pNextReward.transform.FindChild("gold").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_GOLDREWARD") + " : " + rewardList[i].m_iRewardCount.ToString();
				}
				else if (rewardList[i].m_iRewardRefId == 2) // rank point
				{
					m_pNextReward.transform.FindChild("point").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EVENT_LEAGUEREWARD") + " : " + rewardList[i].m_iRewardCount.ToString();
				}
			}
		}
	}
}
