/*
 * Lobby-scene handlers for the friend button, gift and friends panels, daily attendance panels,
 * the recommend-code input, the loading panel and champion-league ladder and season screens. Most
 * features are split into a WebRequest method, which builds a parameter dictionary and calls
 * WServer.Instance.StartWebRequest, and Complete or Error methods that act on the outcome. The
 * request methods save what the handlers later need in fields: the friend serial, the ladder id
 * and end-game flag, the season number, and EventManager's m_isAutoShow. The daily flow runs from
 * a serial list through WebRequestDaily, shows the entry at m_iNowShowDailyIndex of
 * EventManager.m_lRewardList, steps through the rest as each panel closes, then calls
 * NextPageStep.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class slobby_sceneMaker : MonoBehaviour {
	
	/// <summary>
	/// Updates the friend button's count badge and the friend-request local reminder from
	/// PlayerManager's pending request count.
	/// </summary>
	public void RefreshFriendBtn()
	{
		// Any nonzero count shows the badge; a count of 0 hides it and always removes the
		// reminder.
		if ( PlayerManager.GetInst().m_iFriendRequestedCount != 0 )
		{
			// The stored option defaults to "true" when absent, and it must be text that
			// bool.Parse accepts. With the option off, pending requests still show the badge but
			// any scheduled reminder is deleted.
			if (bool.Parse(PlayerPrefs.GetString("IsPushOption", "true")) == true)
			{
				// The reminder fires 3 hours from now: the delay is in milliseconds, as the other
				// reminders', so 3 hours is 10,800,000.
				long time = 1000*60*60*3;
				
				LocalPushManager.Instance.SetNotification (LocalPushManager.NotificationType.FriendRequest, LanguageManager.GetInst ().GetFixText ("LOCAL_PUSH_TITLE"), LanguageManager.GetInst ().GetFixText ("LOCAL_PUSH_FRIENDREQUEST"), time);
			}
			else
			{
				LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.FriendRequest);
			}
			
			
			m_pFriendBtn.transform.Find("Label").gameObject.SetActive(true);
			m_pFriendBtn.transform.Find("New").gameObject.SetActive(true);
			
			// The badge label shows the raw count, so 4 pending requests display as "4".
			m_pFriendBtn.transform.Find("Label").GetComponent<UILabel>().text = PlayerManager.GetInst().m_iFriendRequestedCount.ToString();
		}
		else
		{
			LocalPushManager.Instance.DeleteNotification(LocalPushManager.NotificationType.FriendRequest);

			m_pFriendBtn.transform.Find("Label").gameObject.SetActive(false);
			m_pFriendBtn.transform.Find("New").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// InitStorageList receives true only while m_isStorageRewardGet is false, and false once it is
	/// set.
	/// </summary>
	public void GiftPanelOpen()
	{
		if(PlayerManager.GetInst().m_isStorageRewardGet)
		{
			m_pGiftPanel.GetComponent<slobby_storagePanel>().InitStorageList(false);
		}else{
			m_pGiftPanel.GetComponent<slobby_storagePanel>().InitStorageList(true);
		}
		
	}
	
	public void GiftPanelClose()
	{
		m_pGiftPanel.SetActive(false);
	}
	
	public void FriendsPanelOpen()
	{
		m_pFriendsPanel.GetComponent<slobby_friendsPanel> ().RequestFriendsList ();
	}
	
	/// <summary>
	/// Resetting m_iPageStep to 0 before calling NextPageStep makes the step sequence advance from
	/// its first step rather than from wherever it last stood.
	/// </summary>
	public void FriendsPanelClose()
	{
		m_pFriendsPanel.SetActive (false);
		m_iPageStep = 0;
		this.NextPageStep();
	}


	/// <summary>
	/// Sends a friend request to a recommended user.
	/// </summary>
	public void WebRequestRecommendFriendRequest(int srl)
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		// The serial is kept in a field because the completion handler receives no arguments and
		// needs it to find the entry to remove.
		m_iRecommendFriendSrl = srl;
		
		//set param
		dicParam.Add("userSrl", srl);
		
		//request name
		string strRequestName = "friend/req";
		
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);
	}

	/// <summary>
	/// Confirms the request, removes the requested user from the recommend list and redraws the
	/// join-friend panel.
	/// </summary>
	public void WebRequestRecommendFriendRequestComplete()
	{
		
		OpenOkPanel(LanguageManager.GetInst().GetText("ADD_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
		
		// Only the first entry whose m_iSrl equals m_iRecommendFriendSrl is removed, and the loop
		// stops there. If no entry matches, the list is left as it is.
		for(var i = 0 ; i < FriendManager.GetInst().GetRecommendFriendList().Count; i++)
		{
			if(FriendManager.GetInst().GetRecommendFriendList()[i].m_iSrl == m_iRecommendFriendSrl)
			{
				FriendManager.GetInst().GetRecommendFriendList().RemoveAt(i);
				break;
			}
		}
		
		m_pInputRoomIdPanel.GetComponent<slobby_joinFriendPanel>().RefreshRecommendFriend();
		
	}
	
	/// <summary>
	/// Maps fail codes 1 to 6 to their message keys; any other code shows no message.
	/// </summary>
	public void WebRequestRecommendFriendRequestError(int failType)
	{
		
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_DENY"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(failType == 3)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(failType == 4)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_TARGET_MAX_FRIEND"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(failType == 5)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(failType == 6)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("FRIEND_EXIST_REQUEST"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// Returns the m_iSrl of each entry in EventManager's proc daily list, in list order, or an
	/// empty list when there are none.
	/// </summary>
	public List<int> AutoDailyCheck()
	{
		List<int> urls = new List<int>();
		
		for(var i = 0 ; i < EventManager.GetInst().GetProcDailyList().Count ; i++)
		{
			urls.Add(EventManager.GetInst().GetProcDailyList()[i].m_iSrl);
		}	
		
		return urls;
	}
	
	/// <summary>
	/// Collects the dailies that are active now and requests them with auto set to false.
	/// </summary>
	public void OpenDailyPanel()
	{
		if(EventManager.GetInst().GetDailyList().Count != 0)
		{
			
			List<int> urls = new List<int>();
			for(var i = 0 ; i < EventManager.GetInst().GetDailyList().Count ; i++)
			{
				
				// Both bounds are inclusive: with m_iStartDate 100 and m_iEndDate 200, a server
				// time of 100 or 200 keeps the entry, and 201 drops it. Server time is read again
				// for each comparison.
				if(EventManager.GetInst().GetDailyList()[i].m_iEndDate >= SubUtil.GetServerTime() && EventManager.GetInst().GetDailyList()[i].m_iStartDate <= SubUtil.GetServerTime())
				{
					urls.Add(EventManager.GetInst().GetDailyList()[i].m_iSrl);
				}
			}
			
			// Whether the daily list is empty or only holds inactive entries, the user sees the
			// same DAILY_NOT_EXIST message and no request is sent.
			if(urls.Count != 0)
			{
				WebRequestDaily(urls, false);
			}
			else
			{
				OpenOkPanel(LanguageManager.GetInst().GetText("DAILY_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
			}
			
		}
		else
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("DAILY_NOT_EXIST"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}	
	
	/// <summary>
	/// Hides the new-style attendance panel, then shows the next queued daily or, when the queue is
	/// done, finishes the daily flow.
	/// </summary>
	public void CloseNewDailyPanel()
	{
		m_pNewAttendanceCheckPanel.SetActive (false);		
		
		// m_lRewardList holds indexes into the daily list. With 3 entries, index 1 moves on to 2
		// because 2 > 1, while index 2 ends the flow because 2 > 2 is false. An empty list also
		// ends it, since -1 is never greater than the index.
		if(EventManager.GetInst().m_lRewardList.Count-1 > EventManager.GetInst().m_iNowShowDailyIndex)
		{
			EventManager.GetInst().m_iNowShowDailyIndex++;
			
			// The list read here must match the one SetDailyPanel and SetNewDailyPanel read for
			// the same m_isAutoShow value, or the index would point at a different entry. An
			// m_iType of 1 picks the classic panel; every other type picks the new-style one.
			if(EventManager.GetInst().m_isAutoShow == false)
			{
				if(EventManager.GetInst().GetDailyList()[EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]].m_iType == 1)
				{
					SetDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}else{
					SetNewDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}
				
			}else{
				
				if(EventManager.GetInst().GetProcDailyList()[EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]].m_iType == 1)
				{
					SetDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}else{
					SetNewDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}
				
			}			
		}else{			
			// Emptying the proc list after an automatic run means AutoDailyCheck returns no
			// serials afterwards until that list is filled again.
			if(EventManager.GetInst().m_isAutoShow == true)
			{
				EventManager.GetInst().GetProcDailyList().Clear();
			}
			
			NextPageStep();
		}
	}
	
	/// <summary>
	/// Same flow as CloseNewDailyPanel, but it closes the classic attendance panel.
	/// </summary>
	public void CloseDailyPanel()
	{
		m_pAttendacneCheckPanel.SetActive (false);		

		
		if(EventManager.GetInst().m_lRewardList.Count-1 > EventManager.GetInst().m_iNowShowDailyIndex)
		{
			EventManager.GetInst().m_iNowShowDailyIndex++;
			
			if(EventManager.GetInst().m_isAutoShow == false)
			{
				if(EventManager.GetInst().GetDailyList()[EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]].m_iType == 1)
				{
					SetDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}else{
					SetNewDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}
				
			}else{
				
				if(EventManager.GetInst().GetProcDailyList()[EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]].m_iType == 1)
				{
					SetDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}else{
					SetNewDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
				}
			}			
		}else{			
			if(EventManager.GetInst().m_isAutoShow == true)
			{
				EventManager.GetInst().GetProcDailyList().Clear();
			}
			
			NextPageStep();
		}
	}
	
	/// <summary>
	/// Fills the new-style attendance panel with one slot per reward day of the chosen daily.
	/// nowIndex indexes the proc list in auto mode and the full daily list otherwise.
	/// </summary>
	public void SetNewDailyPanel(int nowIndex)
	{
		m_pNewAttendanceCheckPanel.SetActive (true);		
		
		var dailyGrid = m_pNewAttendanceCheckPanel.transform.Find ("DailyGrid").gameObject;
		
		EventManager.DailyInfo daily;
		if(EventManager.GetInst().m_isAutoShow)
		{
			daily = EventManager.GetInst().GetProcDailyList()[nowIndex];
		}
		else
		{
			daily = EventManager.GetInst().GetDailyList()[nowIndex];
		}
		
		m_pNewAttendanceCheckPanel.transform.Find ("Date").GetComponent<UILabel>().text = daily.m_iProgress.ToString();
		// The remaining time is m_iEndDate minus the current server time, formatted by
		// SubUtil.GetTimeString.
		m_pNewAttendanceCheckPanel.transform.Find ("AttendancePeriodLabel").GetComponent<UILabel> ().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(daily.m_iEndDate - SubUtil.GetServerTime());
		
		// The child count is read once and child 0 is destroyed each pass. DestroyImmediate
		// removes each child at once, so the next one moves to index 0; a deferred Destroy would
		// leave the same child at index 0.
		int tCnt = dailyGrid.transform.childCount;
		for (int i=0;i<tCnt;i++)
		{
			Transform child = dailyGrid.transform.GetChild(0);
			GameObject.DestroyImmediate(child.gameObject);
		}
		
		for(var i = 0 ; i < daily.m_lRewardContent.Count ; i ++)
		{
			GameObject prefeb = (GameObject)Instantiate(m_pDailyPrefeb);
			
			string image = string.Empty;
			string showString = string.Empty;
			string day = string.Empty;
			bool isSub = false;
			
			day = daily.m_lRewardContent[i].m_iDay.ToString();
			
			// Type 1 rewards are amounts keyed by m_iRewardRefId: 1 shows "500G" for 500, 2 shows
			// "500P", and 3, 4 and 7 show "X 500". Any other refId leaves both the sprite name and
			// the text empty.
			if(daily.m_lRewardContent[i].m_iRewardType == 1)
			{
				if(daily.m_lRewardContent[i].m_iRewardRefId == 1)
				{
					image = "daily_icon_gold";
					showString = daily.m_lRewardContent[i].m_iRewardRef.ToString() + "G";
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 2)
				{
					image = "daily_icon_point";
					showString = daily.m_lRewardContent[i].m_iRewardRef.ToString() + "P";
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 3)
				{
					image = "daily_icon_char";
					showString = "X " + daily.m_lRewardContent[i].m_iRewardRef.ToString();
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 4)
				{
					image = "daily_icon_pet";
					showString = "X " + daily.m_lRewardContent[i].m_iRewardRef.ToString();
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 7)
				{
					image = "market_tiket_200";
					showString = "X " + daily.m_lRewardContent[i].m_iRewardRef.ToString();
				}
			}
			else if(daily.m_lRewardContent[i].m_iRewardType == 2)
			{
				image = "daily_icon_char_fix";
				
				Character tmp = CharManager.GetInst().GetCharInfo(daily.m_lRewardContent[i].m_iRewardRefId);
				// A character that IsSale reports as not on sale gets the Special marker instead
				// of a name label.
				if(tmp.IsSale() == false)
				{
					isSub = true;
				}
				else
				{
					showString = CharManager.GetInst().GetCharInfo(daily.m_lRewardContent[i].m_iRewardRefId).GetShowName();
				}
			}
			else if(daily.m_lRewardContent[i].m_iRewardType == 3)
			{
				image = "daily_icon_pet_fix";
				
				Pet tmp = PetManager.GetInst().GetPetInfo(daily.m_lRewardContent[i].m_iRewardRefId);
				
				showString = tmp.GetShowName();
			}
			else if(daily.m_lRewardContent[i].m_iRewardType == 7)
			{
				if(daily.m_lRewardContent[i].m_iRewardRefId == 1)
				{
					image = "daily_icon_goldga";
					showString = string.Empty;
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 2)
				{
					image = "daily_icon_pointga";
					showString = string.Empty;
				}
			}
			
			
			// Assigning transform.parent keeps the world transform, so the local scale is reset to
			// 1 once configuration is done.
			prefeb.transform.parent = dailyGrid.transform;
			
			// The ticket sprite for type 1 with refId 7 is taken from the market atlas; every
			// other reward uses the lobby atlas.
			if(daily.m_lRewardContent[i].m_iRewardType == 1 && daily.m_lRewardContent[i].m_iRewardRefId == 7)
			{
				prefeb.transform.Find ("Image").GetComponent<UISprite> ().atlas = m_pMarketAtlas;
			}
			else
			{
				prefeb.transform.Find ("Image").GetComponent<UISprite> ().atlas = m_pLobbyAtlas;
			}
			prefeb.transform.Find ("Image").GetComponent<UISprite> ().spriteName = image;
			
			//icon
			if(isSub)
			{
				prefeb.transform.Find ("Special").gameObject.SetActive(true);
				prefeb.transform.Find ("Label").gameObject.SetActive(false);
			}
			else
			{
				prefeb.transform.Find ("Special").gameObject.SetActive(false);
				prefeb.transform.Find ("Label").gameObject.SetActive(true);
				
				prefeb.transform.Find ("Label").GetComponent<UILabel> ().text = showString;
			}
			
			prefeb.transform.Find ("Day").GetComponent<UILabel> ().text = day;
			
			// m_iDay is turned back into an int for the comparison. With m_iProgress 3 and days 1
			// to 7, days 1 to 3 are checked and dimmed and days 4 to 7 are left plain.
			if(daily.m_iProgress >= int.Parse(day))
			{
				// Tweens are disabled first so past days show a static check mark; only the
				// current day is played below.
				prefeb.transform.Find("Check").GetComponent<TweenAlpha>().enabled = false;
				prefeb.transform.Find("Check").GetComponent<TweenScale>().enabled = false;
				
				prefeb.transform.Find("Check").gameObject.SetActive(true);
				prefeb.transform.Find("BlackBack").gameObject.SetActive(true);
				
				// The check animation plays only on the day equal to m_iProgress and only while
				// m_isShowDailyAnimation is false; setting the flag stops it from replaying on a
				// later refresh.
				if(daily.m_iProgress == int.Parse(day) && daily.m_isShowDailyAnimation == false)
				{
					prefeb.transform.Find("Check").GetComponent<TweenAlpha>().ResetToBeginning();
					prefeb.transform.Find("Check").GetComponent<TweenScale>().ResetToBeginning();
					
					prefeb.transform.Find("Check").GetComponent<TweenAlpha>().PlayForward();
					prefeb.transform.Find("Check").GetComponent<TweenScale>().PlayForward();
					
					
					daily.m_isShowDailyAnimation = true;
					
					// In auto mode the entry with the same m_iSrl in GetDailyList is flagged as
					// well, so a later view from that list also skips the animation.
					if(EventManager.GetInst().m_isAutoShow)
					{
						for(var j = 0 ; j < EventManager.GetInst().GetDailyList().Count ; j ++)
						{
							if(EventManager.GetInst().GetDailyList()[j].m_iSrl == daily.m_iSrl)
							{
								EventManager.GetInst().GetDailyList()[j].m_isShowDailyAnimation = true;
								break;
							}
						}
					}
				}
				
			}
			else
			{
				prefeb.transform.Find("Check").gameObject.SetActive(false);
				prefeb.transform.Find("BlackBack").gameObject.SetActive(false);
			}
			
			prefeb.transform.localScale = new Vector3(1,1,1);
			
		}
		
		// Reposition runs after all slots exist so the grid lays them out in one pass.
		dailyGrid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Classic-panel version of SetNewDailyPanel with the same list choice, slot rules and
	/// animation flag.
	/// </summary>
	public void SetDailyPanel(int nowIndex)
	{
		m_pAttendacneCheckPanel.SetActive (true);		
		
		var dailyGrid = m_pAttendacneCheckPanel.transform.Find ("DailyGrid").gameObject;
		
		EventManager.DailyInfo daily;
		if(EventManager.GetInst().m_isAutoShow)
		{
			daily = EventManager.GetInst().GetProcDailyList()[nowIndex];
		}
		else
		{
			daily = EventManager.GetInst().GetDailyList()[nowIndex];
		}
		
		m_pAttendacneCheckPanel.transform.Find ("Date").GetComponent<UILabel>().text = daily.m_iProgress.ToString();
		m_pAttendacneCheckPanel.transform.Find ("AttendancePeriodLabel").GetComponent<UILabel> ().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(daily.m_iEndDate - SubUtil.GetServerTime());
		
		int tCnt = dailyGrid.transform.childCount;
		for (int i=0;i<tCnt;i++)
		{
			Transform child = dailyGrid.transform.GetChild(0);
			GameObject.DestroyImmediate(child.gameObject);
		}
		
		for(var i = 0 ; i < daily.m_lRewardContent.Count ; i ++)
		{
			GameObject prefeb = (GameObject)Instantiate(m_pDailyPrefeb);
			
			string image = string.Empty;
			string showString = string.Empty;
			string day = string.Empty;
			bool isSub = false;
			
			day = daily.m_lRewardContent[i].m_iDay.ToString();
			
			if(daily.m_lRewardContent[i].m_iRewardType == 1)
			{
				if(daily.m_lRewardContent[i].m_iRewardRefId == 1)
				{
					image = "daily_icon_gold";
					showString = daily.m_lRewardContent[i].m_iRewardRef.ToString() + "G";
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 2)
				{
					image = "daily_icon_point";
					showString = daily.m_lRewardContent[i].m_iRewardRef.ToString() + "P";
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 3)
				{
					image = "daily_icon_char";
					showString = "X " + daily.m_lRewardContent[i].m_iRewardRef.ToString();
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 4)
				{
					image = "daily_icon_pet";
					showString = "X " + daily.m_lRewardContent[i].m_iRewardRef.ToString();
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 7)
				{
					image = "market_tiket_200";
					showString = "X " + daily.m_lRewardContent[i].m_iRewardRef.ToString();
				}
			}
			else if(daily.m_lRewardContent[i].m_iRewardType == 2)
			{
				image = "daily_icon_char_fix";
				
				Character tmp = CharManager.GetInst().GetCharInfo(daily.m_lRewardContent[i].m_iRewardRefId);
				if(tmp.IsSale() == false)
				{
					isSub = true;
				}
				else
				{
					showString = CharManager.GetInst().GetCharInfo(daily.m_lRewardContent[i].m_iRewardRefId).GetShowName();
				}
			}
			else if(daily.m_lRewardContent[i].m_iRewardType == 3)
			{
				image = "daily_icon_pet_fix";
				
				Pet tmp = PetManager.GetInst().GetPetInfo(daily.m_lRewardContent[i].m_iRewardRefId);
				
				showString = tmp.GetShowName();
			}
			else if(daily.m_lRewardContent[i].m_iRewardType == 7)
			{
				if(daily.m_lRewardContent[i].m_iRewardRefId == 1)
				{
					image = "daily_icon_goldga";
					showString = string.Empty;
				}
				else if(daily.m_lRewardContent[i].m_iRewardRefId == 2)
				{
					image = "daily_icon_pointga";
					showString = string.Empty;
				}
			}
			
			
			prefeb.transform.parent = dailyGrid.transform;
			
			if(daily.m_lRewardContent[i].m_iRewardType == 1 && daily.m_lRewardContent[i].m_iRewardRefId == 7)
			{
				prefeb.transform.Find ("Image").GetComponent<UISprite> ().atlas = m_pMarketAtlas;
			}
			else
			{
				prefeb.transform.Find ("Image").GetComponent<UISprite> ().atlas = m_pLobbyAtlas;
			}
			prefeb.transform.Find ("Image").GetComponent<UISprite> ().spriteName = image;
			// Unlike the new-style panel, each icon here is resized to its sprite's native pixel
			// size.
			prefeb.transform.Find ("Image").GetComponent<UISprite> ().MakePixelPerfect();
			
			//icon
			if(isSub)
			{
				prefeb.transform.Find ("Special").gameObject.SetActive(true);
				prefeb.transform.Find ("Label").gameObject.SetActive(false);
			}
			else
			{
				prefeb.transform.Find ("Special").gameObject.SetActive(false);
				prefeb.transform.Find ("Label").gameObject.SetActive(true);
				
				prefeb.transform.Find ("Label").GetComponent<UILabel> ().text = showString;
			}
			
			prefeb.transform.Find ("Day").GetComponent<UILabel> ().text = day;
			
			if(daily.m_iProgress >= int.Parse(day))
			{
				prefeb.transform.Find("Check").GetComponent<TweenAlpha>().enabled = false;
				prefeb.transform.Find("Check").GetComponent<TweenScale>().enabled = false;
				
				prefeb.transform.Find("Check").gameObject.SetActive(true);
				prefeb.transform.Find("BlackBack").gameObject.SetActive(true);
				
				if(daily.m_iProgress == int.Parse(day) && daily.m_isShowDailyAnimation == false)
				{
					prefeb.transform.Find("Check").GetComponent<TweenAlpha>().ResetToBeginning();
					prefeb.transform.Find("Check").GetComponent<TweenScale>().ResetToBeginning();
					
					prefeb.transform.Find("Check").GetComponent<TweenAlpha>().PlayForward();
					prefeb.transform.Find("Check").GetComponent<TweenScale>().PlayForward();
					
					daily.m_isShowDailyAnimation = true;
					
					if(EventManager.GetInst().m_isAutoShow)
					{
						for(var j = 0 ; j < EventManager.GetInst().GetDailyList().Count ; j ++)
						{
							if(EventManager.GetInst().GetDailyList()[j].m_iSrl == daily.m_iSrl)
							{
								EventManager.GetInst().GetDailyList()[j].m_isShowDailyAnimation = true;
								break;
							}
						}
					}
				}
			}
			else
			{
				prefeb.transform.Find("Check").gameObject.SetActive(false);
				prefeb.transform.Find("BlackBack").gameObject.SetActive(false);
			}
			
			prefeb.transform.localScale = new Vector3(1,1,1);
			
		}
		
		dailyGrid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Stores the auto flag in EventManager before sending, because WebRequestDailyComplete, both
	/// close handlers and both panel builders read it to choose the list.
	/// </summary>
	public void WebRequestDaily(List<int> dailySrl, bool auto)
	{
		EventManager.GetInst().m_isAutoShow = auto;
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		// The serials are copied into an int array, sent as "srls" in the same order as the input.
		int[] daily = new int[dailySrl.Count];
		for(var i = 0 ; i < dailySrl.Count ; i ++)
		{
			daily[i] = dailySrl[i];
		}
		
		dicParam.Add("srls", daily);
		
		//request name
		string strRequestName = "event/getDailies";
		
		//call webrequest
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);	
	}
	
	/// <summary>
	/// Restarts the queue at its first entry and shows it. This expects m_lRewardList to hold at
	/// least one index when the request completes.
	/// </summary>
	public void WebRequestDailyComplete()
	{
		EventManager.GetInst().m_iNowShowDailyIndex = 0;
		
		
		if(EventManager.GetInst().m_isAutoShow == false)
		{
			if(EventManager.GetInst().GetDailyList()[EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]].m_iType == 1)
			{
				SetDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
			}else{
				SetNewDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
			}
			
		}else{
			
			if(EventManager.GetInst().GetProcDailyList()[EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]].m_iType == 1)
			{
				SetDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
			}else{
				SetNewDailyPanel(EventManager.GetInst().m_lRewardList[EventManager.GetInst().m_iNowShowDailyIndex]);
			}
			
		}
	}
	
	//웹콜 에러
	public void WebRequestDailyFail(int failType)
	{
		if(failType == 1)
		{
		}
	}
	
	/// <summary>
	/// The DailyBtn badge counts every entry of the daily list, including any outside its start and
	/// end dates, and is hidden when the list is empty.
	/// </summary>
	public void RefreshDailyCount()
	{
		if(EventManager.GetInst().GetDailyList().Count != 0)
		{
			// GameObject.Find is called by name on each access, so DailyBtn must be active in the
			// scene.
			GameObject.Find("DailyBtn").transform.Find("Count").gameObject.SetActive(true);
			GameObject.Find("DailyBtn").transform.Find("Count").Find("Label").GetComponent<UILabel>().text = EventManager.GetInst().GetDailyList().Count.ToString();
		}else{
			GameObject.Find("DailyBtn").transform.Find("Count").gameObject.SetActive(false);
		}
	}
	
	public void OpenRecommendCodeInput()
	{
		m_pRecommendInputPanel.SetActive(true);
		// The pay-button label is filled from the RECOMMEND_INPUT_REWARD text with the
		// RECOMMEND_REWARD_REF constant as its argument.
		m_pRecommendInputPanel.transform.Find("inputBg").Find("payBtn").Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText ("RECOMMEND_INPUT_REWARD", ConstManager.GetInst().GetConstValue("RECOMMEND_REWARD_REF"));
	}
	
	public void CloseRecommendCodeInput()
	{
		// The panel is not closed here; the user confirms through the ok/cancel panel in its
		// RECOMMENDCODECLOSE state.
		OpenOkCancelPanel (LanguageManager.GetInst ().GetText ("RECOMMEND_INPUT_CLOSE"), OkCancelPanel.OKCANCELPANELSTATE.RECOMMENDCODECLOSE);
	}
	
	/// <summary>
	/// An empty input and an input of any length other than 8 both show RECOMMEND_WRONG_CODE. A
	/// valid code such as "ab12cd34" is sent as "AB12CD34".
	/// </summary>
	public void OkRecommendCode()
	{
		
		if(m_pRecommendInputPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value.Equals(string.Empty))
		{
			OpenOkPanel(LanguageManager.GetInst().GetText ("RECOMMEND_WRONG_CODE"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(m_pRecommendInputPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value.Length != 8)
		{
			//wrong input code
			OpenOkPanel(LanguageManager.GetInst().GetText ("RECOMMEND_WRONG_CODE"), OkPanel.OKPANELSTATE.NORMAL);
			return;
		}
		else
		{		
			WebRequestRecommendCode(m_pRecommendInputPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().value.ToUpper());
		}
	}
	
	public void WebRequestRecommendCode(string code)
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		//set param
		dicParam.Add("userCode", code);
		
		//request name
		string strRequestName = "friend/recommend";
		
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);		
	}
	
	//코드 입력 수신 웹콜 완료
	public void WebRequestRecommendCodeComplete()
	{
		// On success the panel closes, Tutorial's m_isFirstClear is cleared and the page-step
		// sequence moves on.
		m_pRecommendInputPanel.SetActive(false);
		
		Tutorial.GetInst().m_isFirstClear = false;
		
		NextPageStep();
		
	}
	
	//code 수신 웹콜 에러
	public void WebRequestRecommendCodeError(int failType)
	{
		// Only fail codes 1 and 2 show a message; the panel stays open so the code can be retyped.
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText ("RECOMMEND_WRONG_CODE"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
		else if(failType == 2)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText ("RECOMMEND_EXIST_DEVICE_CODE"), OkPanel.OKPANELSTATE.NORMAL);
			
		}
	}

	public void OpenLoadinPanel(string msg, bool isImage, bool refresh = false)
	{
		m_pLoadingPanel.GetComponent<LoadingPanel>().OpenLoadingPanel(msg, isImage, refresh);
	}
	
	public void CloseLoadingPanel()
	{
		m_pLoadingPanel.SetActive(false);		
	}	
	
	/// <summary>
	/// Saves the ladder id and end-game flag for WebRequestGetLadderGameComplete, which receives no
	/// arguments.
	/// </summary>
	public void WebRequestGetLadderGame(int id, bool isEndGame)
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		dicParam.Add("id", id);
		
		m_iSelectLadderId = id;
		
		m_isOpenLadderEndGame = isEndGame;
		
		string strRequestName = "championLeague/getLadderGame";
		
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);		
	}
	
	public void WebRequestGetLadderGameComplete()
	{
		// For an ended game, each ladder entry with the saved id gets a new best-user record
		// copied from the first Top50 entry, or null when Top50 is empty. Then the season panel is
		// opened with false.
		if(m_isOpenLadderEndGame)
		{
			// The loop does not break, so every entry with a matching id is updated, each with its
			// own copy.
			for(var i = 0 ; i < SeasonManager.GetInst().m_lLadderGameInfo.Count ; i ++)
			{
				if(SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == m_iSelectLadderId)
				{					
					SeasonManager.LadderUserInfo tmp = new SeasonManager.LadderUserInfo();
					
					if(SeasonManager.GetInst().m_lLadderUserTop50.Count != 0)
					{
						tmp.m_iSrl = SeasonManager.GetInst().m_lLadderUserTop50[0].m_iSrl;
						tmp.m_strName = SeasonManager.GetInst().m_lLadderUserTop50[0].m_strName;
						tmp.m_strNation = SeasonManager.GetInst().m_lLadderUserTop50[0].m_strNation;
						tmp.m_iScore = SeasonManager.GetInst().m_lLadderUserTop50[0].m_iScore;
					}
					else
					{
						tmp = null;
					}
					
					SeasonManager.GetInst().m_lLadderGameInfo[i].m_pBestUserInfo = tmp;
					
					
				}
			}
			
			OpenSeasonPanel(false);
		}
		
		// The ladder panel opens whether or not the game has ended.
		OpenLadderPanel(m_iSelectLadderId, m_isOpenLadderEndGame);
	}
	
	public void WebRequestGetLadderGameError(int failType)
	{
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("SEASON_END"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}
	
	public void WebRequestGetSeasonUserInfo(int srl)
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		dicParam.Add("userSrl", srl);
		
		string strRequestName = "championLeague/getUser";
		
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);		
	}
	
	public void WebRequestGetSeasonUserInfoComplete()
	{
		OpenSeasonUserInfoPanel();
	}
	
	public void WebRequestGetSeasonUserInfoError(int failType)
	{
		if(failType == 1)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("SEASON_END"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}
	
	public void WebRequestGetSeasonInfo(int season)
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		m_iSelectSeason = season;
		
		// Marks a record request as in flight. The completion handler clears it after the record
		// panel opens, and the error handler clears it too.
		SeasonManager.GetInst().m_isNowSeasonRecordRequesting = true;
		
		// Season 0 sends no "season" parameter and records the current season number instead: with
		// m_iNowSeasonNum 5, m_iSelectSeason becomes 5.
		if(season != 0)
		{
			dicParam.Add("season", season);
		}
		else
		{
			m_iSelectSeason = SeasonManager.GetInst().m_iNowSeasonNum;
		}
		
		string strRequestName = "championLeague/getSeason";
		
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);		
	}
	
	public void WebRequestGetSeasonInfoComplete()
	{		
		// The in-flight flag is still set while OpenSeasonRecordPanel runs and is cleared only
		// after it returns.
		OpenSeasonRecordPanel();
		SeasonManager.GetInst().m_isNowSeasonRecordRequesting = false;
	}
	
	public void WebRequestGetSeasonInfoError(int failType)
	{
		// Clears the flag for any fail code without showing a message.
		SeasonManager.GetInst().m_isNowSeasonRecordRequesting = false;
	}
	
	/// <summary>
	/// Sends an empty parameter set; on success the season record selector opens.
	/// </summary>
	public void WebRequestGetPastSeasonInfo()
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		string strRequestName = "championLeague/getPastSeasons";
		
		WServer.Instance.StartWebRequest(strRequestName, dicParam, this.gameObject, true);		
	}
	
	public void WebRequestGetPastSeasonInfoComplete()
	{		
		OpenSeasonRecordSelecter();
	}
	
	public void WebRequestGetPastSeasonInfoError(int failType)
	{
		if(failType == 1)
		{
			// Fail code 1 opens the ok panel with empty text, and other codes show nothing.
			OpenOkPanel(string.Empty, OkPanel.OKPANELSTATE.NORMAL);
		}
	}
}
