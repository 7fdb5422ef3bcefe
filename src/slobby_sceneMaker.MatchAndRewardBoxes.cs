/*
 * Drives the lobby's mode-select panel, match start, room-id entry, nickname change, reward-box
 * animations, ticket rewards and leaderboard display. The three Ok*Play handlers set UserManager's
 * game mode and then either show a tutorial or go through QuickMatchStart into GamePlay, which
 * hides the open panels and sends the gate-server request. Web requests here only send data, and
 * the matching Complete and Error methods apply the result. m_iBoxType picks the gold or ticket
 * box across OpenGoldBox, GoldBoxCheckOK and ResetRewardGoldBoxAni. m_iTicketRewardStep and
 * m_isTicketRewardAdShow carry the ticket-reward stage from the request to its completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public partial class slobby_sceneMaker : MonoBehaviour
{
	/// <summary>
	/// Handles three mode entries the same way, with m_pModeInfo indices 0, 1 and 2 paired with the
	/// "Free for All Mode", "Team Mode" and "Arrow Mode" children. An active entry is tinted white,
	/// shown, and given a grade badge and progress bar. An inactive entry is only tinted grey.
	/// </summary>
	public void OpenSelectMode()
	{
		m_pSelectModePanel.SetActive(true);

		// The index checked here must match the GetTotalScore(0) index below and the child name,
		// or the wrong mode's progress is shown.
		if (GameInfoManager.GetInst().m_pModeInfo[0].m_isActive)
		{
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label_play").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("image").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("badge").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("FFAExpBar").Find("Back").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("FFAExpBar").Find("Fore").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);

			m_pSelectModePanel.transform.Find("Free for All Mode").gameObject.SetActive(true);

			// Progress is measured inside the current grade. cur = total minus the grade's start
			// threshold, and span = next threshold minus that same start. Example: total 150,
			// start 100, next 300 gives cur 50 and span 200.
			int iFFATotalScore = PlayerManager.GetInst().GetTotalScore(0);
			int iFFAGrade = ExpTable.GetInst().GetGradeByRankPoint(iFFATotalScore);
			int iFFACurExp = iFFATotalScore - ExpTable.GetInst().GetPrevGradeRankPoint(iFFAGrade);
			int iFFANextExp = ExpTable.GetInst().GetGradeNextExp(iFFATotalScore) - ExpTable.GetInst().GetPrevGradeRankPoint(iFFAGrade);

			float fFFAFillAmount;
			string strFFASliderText;

			// When cur is not below span, as at the top grade, the bar is full and shows "Max
			// Level". A span of 0 with cur 0 also lands here, so the division below does not run
			// with a zero denominator in that case.
			if (iFFACurExp < iFFANextExp)
			{
				fFFAFillAmount = (float)iFFACurExp / (float)iFFANextExp;
				// The percentage is truncated, not rounded: 50/200 gives "50 / 200 (25%)", and 2/3
				// gives 66%.
				strFFASliderText = iFFACurExp + " / " + iFFANextExp + " (" + (int)(fFFAFillAmount * 100.0f) + "%)";
			}
			else
			{
				fFFAFillAmount = 1.0f;
				strFFASliderText = "Max Level";
			}

			// The sprite name is built from the grade number, e.g. grade 3 gives "ui_grade_3", so
			// a sprite with that name must exist for every grade ExpTable can return.
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("badge").GetComponent<UISprite>().spriteName = "ui_grade_" + iFFAGrade;
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("FFAExpBar").GetComponent<UIProgressBar>().value = fFFAFillAmount;
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("FFAExpBar").transform.Find("Label").GetComponent<UILabel>().text = strFFASliderText;
		}
		else
		{
			// An inactive mode is only dimmed to 0.3 grey. Its active state, badge and bar text
			// are not touched here, so they keep whatever they held before.
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Label_play").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("image").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("Background").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("badge").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("FFAExpBar").Find("Back").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Free for All Mode").Find("FFAExpBar").Find("Fore").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
		}

		// Team entry, the same steps as above with index 1 and the TeamExpBar child.
		if (GameInfoManager.GetInst().m_pModeInfo[1].m_isActive)
		{
			m_pSelectModePanel.transform.Find("Team Mode").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("Label_play").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("image").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("badge").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("TeamExpBar").Find("Back").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("TeamExpBar").Find("Fore").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);

			m_pSelectModePanel.transform.Find("Team Mode").gameObject.SetActive(true);

			int iTeamTotalScore = PlayerManager.GetInst().GetTotalScore(1);
			int iTeamGrade = ExpTable.GetInst().GetGradeByRankPoint(iTeamTotalScore);
			int iTeamCurExp = iTeamTotalScore - ExpTable.GetInst().GetPrevGradeRankPoint(iTeamGrade);
			int iTeamNextExp = ExpTable.GetInst().GetGradeNextExp(iTeamTotalScore) - ExpTable.GetInst().GetPrevGradeRankPoint(iTeamGrade);

			float fTeamFillAmount;
			string strTeamSliderText;

			if (iTeamCurExp < iTeamNextExp)
			{
				fTeamFillAmount = (float)iTeamCurExp / (float)iTeamNextExp;
				strTeamSliderText = iTeamCurExp + " / " + iTeamNextExp + " (" + (int)(fTeamFillAmount * 100.0f) + "%)";
			}
			else
			{
				fTeamFillAmount = 1.0f;
				strTeamSliderText = "Max Level";
			}

			m_pSelectModePanel.transform.Find("Team Mode").Find("badge").GetComponent<UISprite>().spriteName = "ui_grade_" + iTeamGrade;
			m_pSelectModePanel.transform.Find("Team Mode").Find("TeamExpBar").GetComponent<UIProgressBar>().value = fTeamFillAmount;
			m_pSelectModePanel.transform.Find("Team Mode").Find("TeamExpBar").transform.Find("Label").GetComponent<UILabel>().text = strTeamSliderText;
		}
		else
		{
			m_pSelectModePanel.transform.Find("Team Mode").Find("Label").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("Label_play").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("image").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("Background").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("badge").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("TeamExpBar").Find("Back").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Team Mode").Find("TeamExpBar").Find("Fore").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
		}

		// Arrow entry, the same steps with index 2 and the ArrowExpBar child.
		if (GameInfoManager.GetInst().m_pModeInfo[2].m_isActive)
		{
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label_play").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("image").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("badge").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("ArrowExpBar").Find("Back").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("ArrowExpBar").Find("Fore").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);

			m_pSelectModePanel.transform.Find("Arrow Mode").gameObject.SetActive(true);

			int iArrowTotalScore = PlayerManager.GetInst().GetTotalScore(2);
			int iArrowGrade = ExpTable.GetInst().GetGradeByRankPoint(iArrowTotalScore);
			int iArrowCurExp = iArrowTotalScore - ExpTable.GetInst().GetPrevGradeRankPoint(iArrowGrade);
			int iArrowNextExp = ExpTable.GetInst().GetGradeNextExp(iArrowTotalScore) - ExpTable.GetInst().GetPrevGradeRankPoint(iArrowGrade);

			float fArrowFillAmount;
			string strArrowSliderText;

			if (iArrowCurExp < iArrowNextExp)
			{
				fArrowFillAmount = (float)iArrowCurExp / (float)iArrowNextExp;
				strArrowSliderText = iArrowCurExp + " / " + iArrowNextExp + " (" + (int)(fArrowFillAmount * 100.0f) + "%)";
			}
			else
			{
				fArrowFillAmount = 1.0f;
				strArrowSliderText = "Max Level";
			}

			m_pSelectModePanel.transform.Find("Arrow Mode").Find("badge").GetComponent<UISprite>().spriteName = "ui_grade_" + iArrowGrade;
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("ArrowExpBar").GetComponent<UIProgressBar>().value = fArrowFillAmount;
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("ArrowExpBar").transform.Find("Label").GetComponent<UILabel>().text = strArrowSliderText;
		}
		else
		{
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Label_play").GetComponent<UILabel>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("image").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("Background").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("badge").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("ArrowExpBar").Find("Back").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
			m_pSelectModePanel.transform.Find("Arrow Mode").Find("ArrowExpBar").Find("Fore").GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
		}
	}

	/// <summary>
	/// Only hides the panel. Mode colours and bars stay as OpenSelectMode left them until it runs
	/// again.
	/// </summary>
	public void CloseSelectMode()
	{
		m_pSelectModePanel.SetActive(false);
	}

	/// <summary>
	/// Clears the room name so the request made by GamePlay is not tied to a room left over from an
	/// earlier room match.
	/// </summary>
	private void QuickMatchStart()
	{
		UserManager.GetInst().m_strRoomName = string.Empty;
		UserManager.GetInst().m_iGameTypeId = 0;

		GamePlay();
	}

	/// <summary>
	/// Unlike QuickMatchStart, keeps m_strRoomName, which OkInputRoomId sets just before calling
	/// this.
	/// </summary>
	public void RoomMatchStart()
	{
		UserManager.GetInst().m_iGameTypeId = 0;

		GamePlay();
	}

	/// <summary>
	/// Does nothing when mode 0 is inactive. That mode has no first-play tutorial check, unlike the
	/// team and arrow handlers.
	/// </summary>
	public void OkSinglePlay()
	{
		if (GameInfoManager.GetInst().m_pModeInfo[0].m_isActive)
		{
			UserManager.GetInst().m_iGameMode = 0;

			QuickMatchStart();
		}
	}

	public void OkTeamPlay()
	{
		if (GameInfoManager.GetInst().m_pModeInfo[1].m_isActive)
		{
			UserManager.GetInst().m_iGameMode = 1;

			// A player with zero wins plus losses in team mode gets the tutorial instead of a
			// match. m_iGameMode is already set to 1 so it carries into the tutorial, and no match
			// request is sent from this path.
			if (PlayerManager.GetInst().GetModeData(1).m_iWinCount + PlayerManager.GetInst().GetModeData(1).m_iLoseCount < 1)
			{
				m_isSelectTutorial = false;

				TeamShowTutorial();
			}
			else
			{
				QuickMatchStart();
			}
		}
	}

	public void OkArrowPlay()
	{
		if(GameInfoManager.GetInst().m_pModeInfo[2].m_isActive)
		{
			UserManager.GetInst().m_iGameMode = 2;

			// Same first-play rule for arrow mode: win count plus lose count below 1 routes to the
			// arrow tutorial instead of QuickMatchStart.
			if (PlayerManager.GetInst().GetModeData(2).m_iWinCount + PlayerManager.GetInst().GetModeData(2).m_iLoseCount < 1)
			{
				m_isSelectTutorial = false;

                ArrowShowTutorial();
			}
			else
			{
				QuickMatchStart();
			}
		}
	}
	 
	/// <summary>
	/// Both panels are hidden only if active, so this works from either the mode panel or the
	/// room-id panel before the gate-server request goes out.
	/// </summary>
	public void GamePlay()
	{
		if (m_pSelectModePanel.activeSelf)
		{
			m_pSelectModePanel.SetActive(false);
		}

		if (m_pInputRoomIdPanel.activeSelf)
		{
			m_pInputRoomIdPanel.SetActive(false);
		}

		WebRequestFindGateServer();
	}
		
	/// <summary>
	/// Does not show the room-id panel itself. It only sends the friend-list request.
	/// </summary>
	public void OpenInputRoomId()
	{
		WebRequestJoinFriendList();
	}

	public void CloseInputRoomId()
	{
		m_pInputRoomIdPanel.SetActive(false);
	}

	public void OkInputRoomId()
	{
		// The prohibited-word check runs before the empty check. The panel stays open when it
		// rejects the text.
		if(SubUtil.CheckProhibitLanguage(m_pInputRoomIdPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label.text))
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("PROHIBIT_STRING"), OkPanel.OKPANELSTATE.NORMAL);

			return;
		}

		if (!m_pInputRoomIdPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label.text.Equals(string.Empty))
		{
			// The label text is read three times. The stored room name is also saved under the
			// "roomId" PlayerPrefs key before the room match starts.
			UserManager.GetInst().m_strRoomName = m_pInputRoomIdPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label.text;

			PlayerPrefs.SetString("roomId", UserManager.GetInst().m_strRoomName);

			RoomMatchStart();
		}
		else
		{
			// Empty text hides the panel before the message, unlike the prohibited-word case
			// above.
			m_pInputRoomIdPanel.SetActive(false);

			OpenOkPanel(LanguageManager.GetInst().GetText("ROOM_NAME_NOTEXIST"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	public void OnNickInputCancel()
	{
		m_pNickInputPanel.SetActive(false);
	}

	public void OnNickInputOk()
	{
		UILabel text = m_pNickInputPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label;

		// m_strNick is overwritten before any validation, so a rejected name still stays in
		// m_strNick until the next attempt.
		m_strNick = text.text;

		if (m_strNick == string.Empty)
		{
			// Empty input returns with no message and leaves the panel open.
			return;
		}

		if (SubUtil.CheckProhibitLanguage(m_pIdInput.label.text))
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("PROHIBIT_STRING"), OkPanel.OKPANELSTATE.NORMAL);

			return;
		}
		
		// A true result from CheckNickname means the name is rejected.
		if (SubUtil.CheckNickname(text))
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING"), OkPanel.OKPANELSTATE.NORMAL);

			return;
		}

		// Gold is required only when IsNaming is already true, so the first naming is free. The
		// cost comes from int.Parse on the NICK_CHANGE_GOLD constant, which throws if that value
		// is not numeric.
		if (PlayerManager.GetInst().IsNaming() && PlayerManager.GetInst().GetGold() < int.Parse(ConstManager.GetInst().GetConstValue("NICK_CHANGE_GOLD")))
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), OkPanel.OKPANELSTATE.NORMAL);

			return;
		}
			
		WebRequestChangeNick();
	}

	private void WebRequestChangeNick()
	{
		Dictionary<string, object> dataObject = new Dictionary<string, object>();
		// The request body carries only the pending nick under "name". The server response decides
		// duplicates, length and cost, as handled in WebRequestChangeNickError.
		dataObject.Add("name", m_strNick);

		string strUrlPath = "user/changeName";

		WServer.Instance.StartWebRequest(strUrlPath, dataObject, gameObject, true);
	}

	/// <summary>
	/// Applies a successful change. IsNaming is read before it is set, so the first change sets the
	/// flag without charging, and later changes subtract the NICK_CHANGE_GOLD constant. This
	/// matches the gold check in OnNickInputOk.
	/// </summary>
	public void WebRequestChangeNickComplete()
	{
		m_pNickInputPanel.SetActive(false);

		PlayerManager.GetInst().SetNick(m_strNick);

		if (PlayerManager.GetInst().IsNaming())
		{
			PlayerManager.GetInst().OffsetGold(-int.Parse(ConstManager.GetInst().GetConstValue("NICK_CHANGE_GOLD")));
		}
		else
		{
			PlayerManager.GetInst().SetIsNaming(true);
		}

		RefreshScene();
	}

	/// <summary>
	/// Maps server fail codes to messages and leaves the nick panel open. Fail types not listed
	/// here show nothing.
	/// </summary>
	public void WebRequestChangeNickError(int failType)
	{
		if (failType == (int)FAIL_TYPE.NICKNAME_DUPLICATION)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_CHANGE_NICKNAME"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if (failType == (int)FAIL_TYPE.NICKNAME_LENGTH_LIMIT)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING_LENGTH"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if (failType == (int)FAIL_TYPE.NICKNAME_NOT_ALLOW_STRING)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if (failType == (int)FAIL_TYPE.NICKNAME_EXIST)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("EXIST_NICKNAME"), OkPanel.OKPANELSTATE.NORMAL);
		}
		else if (failType == (int)FAIL_TYPE.NOT_ENOUGH_MONEY)
		{
			OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), OkPanel.OKPANELSTATE.NORMAL);
		}
	}

	/// <summary>
	/// One handler serves two presses. The first press (flag false) plays the open animation for
	/// the current box type and hides the OK button, which the reward coroutine shows again at its
	/// end. The next press resets the box. With an m_iBoxType other than 1 or 2, the flag is still
	/// set and the button stays hidden.
	/// </summary>
	public void GoldBoxCheckOK()
	{
		if (!m_isRewardGoldAniEnd)
		{
			m_isRewardGoldAniEnd = true;
			m_pGoldBoxOkBtn.SetActive(false);

			SoundManager.Instance.PlayShot("snd_gold_open");

			if (m_iBoxType == 1)
			{
				m_pGoldBox.Play("pick_freegold_ani");
				StartCoroutine(RewardGoldBoxAni());
			}
			else if (m_iBoxType == 2)
			{
				m_pTicketBox.Play("pick_ticket_ani");
				StartCoroutine(RewardTicketBoxAni());
			}
		}
		else
		{
			m_isRewardGoldAniEnd = false;

			StartCoroutine(ResetRewardGoldBoxAni());
		}
	}

	/// <summary>
	/// Marks the ad as watched before the step-2 request, so that request sends isAd true and its
	/// completion opens the box again through OpenGoldBox(0).
	/// </summary>
	public void TicketRewardAdEnd()
	{
		m_isTicketRewardAdShow = true;

		WebRequestTicketReward(2);
	}

	/// <summary>
	/// Rewinds both box animations whichever box was shown, then waits one frame before moving and
	/// hiding the labels. The labels go back to (0, 90), the tween end point.
	/// </summary>
	public IEnumerator ResetRewardGoldBoxAni()
	{
		m_pGoldBox.Rewind("pick_freegold_ani");
		m_pTicketBox.Rewind("pick_ticket_ani");

		yield return new WaitForEndOfFrame();

		m_pGoldAniLabel.transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
		m_pLeaguePointAniLabel.transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
		m_pTicketLabel.transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);

		m_pGoldAniLabel.SetActive(false);
		m_pLeaguePointAniLabel.SetActive(false);
		m_pTicketLabel.SetActive(false);

		m_pGoldBoxPanel.SetActive(false);

		SecondsUpdate();

		// A gold box goes straight to the next page. For a ticket box, a watched ad means the
		// step-2 reward is already confirmed, so the ticket adder is applied here. Otherwise the
		// step-2 request is sent with isAd false, and its completion applies the adder.
		if (m_iBoxType == 1)
		{
			NextPageStep();
		}
		else if (m_iBoxType == 2)
		{
			if (m_isTicketRewardAdShow)
			{
				PlayerManager.GetInst().TicketAdderCalc();

				NextPageStep();
			}
			else
			{
				WebRequestTicketReward(2);
			}
		}
	}

	/// <summary>
	/// Timeline: 1.3 s for the box to open, then the ticket label rises from y 70 to 90. After 0.3
	/// s the sound plays and the scene refreshes. After 1.0 s more the bonus and OK buttons come
	/// back, about 2.6 s in all.
	/// </summary>
	public IEnumerator RewardTicketBoxAni()
	{
		yield return new WaitForSeconds(1.3f);

		m_pTicketLabel.GetComponent<TweenScale>().ResetToBeginning();
		m_pTicketLabel.GetComponent<TweenPosition>().ResetToBeginning();

		// The label appears only for a non-zero ticket adder. The adder is not applied here, only
		// later in ResetRewardGoldBoxAni or WebRequestTicketRewardComplete.
		if (PlayerManager.GetInst().GetTicketAdder() != 0)
		{
			m_pTicketLabel.GetComponent<TweenPosition>().to = new Vector3(0.0f, 90.0f, 0.0f);
			m_pTicketLabel.GetComponent<TweenPosition>().from = new Vector3(0.0f, 70.0f, 0.0f);

			m_pTicketLabel.SetActive(true);
			m_pTicketLabel.GetComponent<TweenScale>().PlayForward();
			m_pTicketLabel.GetComponent<TweenPosition>().PlayForward();
		}

		yield return new WaitForSeconds(0.3f);

		SoundManager.Instance.PlayShot("snd_gold_get");

		RefreshScene();

		yield return new WaitForSeconds(1.0f);

		// TicketBonusBtn is shown only in this ticket animation. OpenGoldBox hides it each time
		// the box opens.
		m_pGoldBoxPanel.transform.Find("TicketBonusBtn").gameObject.SetActive(true);
		m_pGoldBoxOkBtn.SetActive(true);
	}

	public IEnumerator RewardGoldBoxAni()
	{
		yield return new WaitForSeconds(1.3f);

		m_pGoldAniLabel.GetComponent<TweenScale>().ResetToBeginning();
		m_pGoldAniLabel.GetComponent<TweenPosition>().ResetToBeginning();
		m_pLeaguePointAniLabel.GetComponent<TweenScale>().ResetToBeginning();
		m_pLeaguePointAniLabel.GetComponent<TweenPosition>().ResetToBeginning();

		// With both gold and league-point adders non-zero, the labels rise side by side at x = 100
		// and x = -100. With only one non-zero, that label rises centred at x = 0. With neither,
		// no label appears.
		if (PlayerManager.GetInst().GetGoldAdder() != 0 && PlayerManager.GetInst().GetLeaguePointAdder() != 0)
		{
			m_pGoldAniLabel.GetComponent<TweenPosition>().to = new Vector3(100.0f, 90.0f, 0.0f);
			m_pGoldAniLabel.GetComponent<TweenPosition>().from = new Vector3(100.0f, 70.0f, 0.0f);
			m_pLeaguePointAniLabel.GetComponent<TweenPosition>().to = new Vector3(-100.0f, 90.0f, 0.0f);
			m_pLeaguePointAniLabel.GetComponent<TweenPosition>().from = new Vector3(-100.0f, 70.0f, 0.0f);

			m_pGoldAniLabel.SetActive(true);
			m_pGoldAniLabel.GetComponent<TweenScale>().PlayForward();
			m_pGoldAniLabel.GetComponent<TweenPosition>().PlayForward();

			m_pLeaguePointAniLabel.SetActive(true);
			m_pLeaguePointAniLabel.GetComponent<TweenScale>().PlayForward();
			m_pLeaguePointAniLabel.GetComponent<TweenPosition>().PlayForward();
		}
		else if (PlayerManager.GetInst().GetGoldAdder() != 0)
		{
			m_pGoldAniLabel.GetComponent<TweenPosition>().to = new Vector3(0.0f, 90.0f, 0.0f);
			m_pGoldAniLabel.GetComponent<TweenPosition>().from = new Vector3(0.0f, 70.0f, 0.0f);

			m_pGoldAniLabel.SetActive(true);
			m_pGoldAniLabel.GetComponent<TweenScale>().PlayForward();
			m_pGoldAniLabel.GetComponent<TweenPosition>().PlayForward();
		}
		else if (PlayerManager.GetInst().GetLeaguePointAdder() != 0)
		{
			m_pLeaguePointAniLabel.GetComponent<TweenPosition>().to = new Vector3(0.0f, 90.0f, 0.0f);
			m_pLeaguePointAniLabel.GetComponent<TweenPosition>().from = new Vector3(0.0f, 70.0f, 0.0f);

			m_pLeaguePointAniLabel.SetActive(true);
			m_pLeaguePointAniLabel.GetComponent<TweenScale>().PlayForward();
			m_pLeaguePointAniLabel.GetComponent<TweenPosition>().PlayForward();
		}

		yield return new WaitForSeconds(0.3f);

		// The top bar is found by its absolute scene path, so it must exist there with a
		// slobby_messageboardPaenl component. The same three-way adder test picks which counters
		// it updates.
		if (PlayerManager.GetInst().GetGoldAdder() != 0 && PlayerManager.GetInst().GetLeaguePointAdder() != 0)
		{
			GameObject.Find("/UI Root/TopPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
			GameObject.Find("/UI Root/TopPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChagneLeaguePoint();
		}
		else if (PlayerManager.GetInst().GetGoldAdder() != 0)
		{
			GameObject.Find("/UI Root/TopPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChangeGold();
		}
		else if (PlayerManager.GetInst().GetLeaguePointAdder() != 0)
		{
			GameObject.Find("/UI Root/TopPanel/TopBar1(Clone)").GetComponent<slobby_messageboardPaenl>().ChagneLeaguePoint();
		}

		// Both adders are applied after the top-bar calls and before RefreshScene, so the
		// refreshed scene includes the reward.
		PlayerManager.GetInst().GoldAdderCalc();
		PlayerManager.GetInst().LeaguePointAdderCalc();

		SoundManager.Instance.PlayShot("snd_gold_get");

		RefreshScene();

		yield return new WaitForSeconds(1.0f);

		m_pGoldBoxOkBtn.SetActive(true);
	}
		
	public void TimeRewardClick()
	{
		// Clicks are ignored while m_isTimeRewardEnable is false.
		if(!m_isTimeRewardEnable)
		{
			return;
		}

		WebRequestTimeReward();
	}

	public void TicketRewardClick()
	{
		if(!m_isTicketRewardEnable)
		{
			return;
		}

		// Step 1 starts the ticket-reward sequence. Its completion resets the page step and
		// advances.
		WebRequestTicketReward(1);
	}

	public void TicketRewardAdClick()
	{
		// Only starts the ad. TicketRewardAdEnd is the separate method that sends the ad-based
		// reward request.
		AdvertisementManager.Instance.PlayAd(AdvertisementManager.State.TicketBonusAd);
	}

	public void WebRequestTicketReward(int step)
	{
		Dictionary<string, object> dataObject = new Dictionary<string, object>();

		string strUrlPath = "lobby/rewardTimeLadderGameTicket";

		// The step is stored so WebRequestTicketRewardComplete knows which stage the response
		// belongs to.
		m_iTicketRewardStep = step;

		// Step 1 clears the ad flag and sends isProc false. Any other step sends isProc true plus
		// the current ad flag. Only steps 1 and 2 have completion handling.
		if (step == 1)
		{
			m_isTicketRewardAdShow = false;

			dataObject.Add("isProc", false);
		}
		else
		{
			dataObject.Add("isProc", true);
			dataObject.Add("isAd", m_isTicketRewardAdShow);
		}

		WServer.Instance.StartWebRequest(strUrlPath, dataObject, gameObject, true);
	}

	public void WebRequestTicketRewardComplete()
	{
		if (m_iTicketRewardStep == 1)
		{
			// Resets the page step to 0 before advancing, so NextPageStep starts from the first
			// page.
			m_iPageStep = 0;

			NextPageStep();
		}
		else if (m_iTicketRewardStep == 2)
		{
			// The same server time is used for the last reward time, the check, and the count
			// increment of one.
			PlayerManager.GetInst().SetLastTicketRewardTime(SubUtil.GetServerTime());
			PlayerManager.GetInst().SetTicketRewardCnt(PlayerManager.GetInst().GetTicketRewardCnt() + 1);

			TicketRewardCheck(SubUtil.GetServerTime());

			if (m_isTicketRewardAdShow)
			{
				// Rank 0 opens the box with no medal icon.
				OpenGoldBox(0);
			}
			else
			{
				PlayerManager.GetInst().TicketAdderCalc();

				NextPageStep();
			}
		}
	}
		
	public void WebRequestTicketRewardError(int failType)
	{
	}

	/// <summary>
	/// Shows the reward panel and picks the box by m_iBoxType, which must already be set. All three
	/// adder labels are filled whichever box shows. Ranks 1 to 3 and ranks above 4 show a medal,
	/// e.g. rank 2 gives "lobby_medal2". Rank 4 and ranks of 0 or below hide it.
	/// </summary>
	public void OpenGoldBox(int iRank)
	{
		m_pGoldBoxPanel.SetActive(true);

		m_pGoldBoxPanel.transform.Find("TicketBonusBtn").gameObject.SetActive(false);

		if(m_iBoxType == 1)
		{
			m_pGoldBox.gameObject.SetActive(true);
			m_pTicketBox.gameObject.SetActive(false);
		}
		else if (m_iBoxType == 2)
		{
			m_pGoldBox.gameObject.SetActive(false);
			m_pTicketBox.gameObject.SetActive(true);
		}

		int iGoldAdder = PlayerManager.GetInst().GetGoldAdder();
		int iLeaguePointAdder = PlayerManager.GetInst().GetLeaguePointAdder();
		int iTicketAdder = PlayerManager.GetInst().GetTicketAdder();

		m_pGoldAniLabel.transform.GetChild(0).GetComponent<UILabel>().text = iGoldAdder.ToString();
		m_pLeaguePointAniLabel.transform.GetChild(0).GetComponent<UILabel>().text = iLeaguePointAdder.ToString();
		m_pTicketLabel.transform.GetChild(0).GetComponent<UILabel>().text = iTicketAdder.ToString();

		if (iRank > 0 && iRank != 4)
		{
			m_pGoldBoxPanel.transform.Find("rankIcon").gameObject.SetActive(true);
			m_pGoldBoxPanel.transform.Find("rankIcon").GetComponent<UISprite>().spriteName = "lobby_medal" + iRank;
		}
		else
		{
			m_pGoldBoxPanel.transform.Find("rankIcon").gameObject.SetActive(false);
		}

		// The event badge appears only for an end-of-game box while the gold buff runs. The rate
		// uses integer division, so m_iRefRate 250 shows "X 2".
		if (PlayerManager.GetInst().GetEndGame())
		{
			if (EventManager.GetInst().GetEventGoldBuff())
			{
				m_pGoldBoxPanel.transform.Find("event").gameObject.SetActive(true);
				m_pGoldBoxPanel.transform.Find("event").Find("rate").GetComponent<UILabel>().text = "X " + (EventManager.GetInst().GetBuffInfo(EventManager.BuffInfo.Type.GAMEENDGOLD).m_iRefRate / 100);
				m_pGoldBoxPanel.transform.Find("event").Find("name").GetComponent<UILabel>().text = "Gold Event";
			}
			else
			{
				m_pGoldBoxPanel.transform.Find("event").gameObject.SetActive(false);
			}
		}
		else
		{
			m_pGoldBoxPanel.transform.Find("event").gameObject.SetActive(false);
		}
	}

	// Global ranking
	public void ShowLeaderBoard()
	{
		// When already signed in, the leaderboard UI opens at once. Otherwise a loading panel
		// stays up during sign-in, and the callback closes it before either refreshing and showing
		// the leaderboard or reporting failure.
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			OpenLoadinPanel(string.Empty, false, false);

			Social.localUser.Authenticate((bool success) =>
			{
				CloseLoadingPanel();

				if (success || Social.localUser.authenticated)
				{
					// 로그인 성공하면 리더보드 갱신하고 유저 리더보드를 보여준다.

					QuestTable.GetInst().LeaderBoarding();
					Social.ShowLeaderboardUI();
				}
				else
				{
					// Failure leaves the leaderboard closed and shows the LOGIN_FAIL text.
					OpenOkPanel(LanguageManager.GetInst().GetText("LOGIN_FAIL"), OkPanel.OKPANELSTATE.NORMAL);
				}
			});
		}
	}
}
