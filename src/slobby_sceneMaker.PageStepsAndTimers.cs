/*
 * Runs the lobby scene's timed and step-driven work. Update handles the Escape key by closing the
 * topmost open panel, and it accumulates frame time so that SecondsUpdate runs about once a
 * second. SecondsUpdate reads the server time once and passes it to the reward, event-quest,
 * season and ladder checks, so all of their labels agree on one timestamp. Each frame Update also
 * pumps GateServer and counts matchmaking ticks; a timeout sets an error flag, and the
 * CheckDisconnected coroutine turns that flag into a dialog. NextPageStep moves a counter through
 * a numbered chain of lobby popups, and the web request helpers send friend-list and gate-server
 * lookups and handle their results.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public partial class slobby_sceneMaker : MonoBehaviour
{

    /// <summary>
    /// Rebuilds the lobby's character and pet display. Any previous instances are destroyed first,
    /// so repeated calls never stack copies under Panel1. The pet is built only when a current pet
    /// exists. The character is always built, so CharManager must have a current character, or
    /// GetChar throws.
    /// </summary>
    void RefreshCurCharObj()
    {
        if (m_pCurCharObj != null)
        {
            Destroy(m_pCurCharObj);
        }

        if (m_pCurPetObj != null)
        {
            Destroy(m_pCurPetObj);
        }

        if (PetManager.GetInst().GetCurPet() != null)
        {
            Pet pet = PetManager.GetInst().GetCurPet().GetPet();
            var pref = PetManager.GetInst().GetPetObj(pet.GetName()) as GameObject;
            GameObject obj = Instantiate(pref);

            // The pet prefab must contain a child named "pet_speech", or .gameObject on the null
            // Find result throws. The speech bubble is hidden in the lobby.
            GameObject speech = obj.transform.Find("pet_speech").gameObject;
            speech.SetActive(false);

            // The object is parented to Panel1 before its local scale and position are set, so
            // those values are relative to Panel1. If the order were swapped, the parenting would
            // keep the world transform and the numbers below would not apply.
            obj.transform.parent = GameObject.Find("Panel1").transform;
            // A negative x scale mirrors the sprite horizontally. Multiplying by 120 gives (-120,
            // 120, 120).
            obj.transform.localScale = new Vector3(-1, 1, 1) * 120;
            obj.transform.localPosition = new Vector3(-177, -70, -10);
            m_pCurPetObj = obj;
        }

        //오브젝트 등장
        Character curChar = CharManager.GetInst().GetCurCharacter().GetChar();
        GameObject original = CharManager.GetInst().GetCharObj(curChar.GetName()) as GameObject;
        // Only the child named after the character is cloned, not the whole prefab. The prefab
        // must have a child with exactly the character's name, or Find returns null and
        // .gameObject throws.
        var copy = Instantiate(original.transform.Find(curChar.GetName()).gameObject);
        copy.transform.parent = GameObject.Find("Panel1").transform;

        copy.transform.localScale = new Vector3(-1, 1, 1) * 120;
        copy.transform.localPosition = new Vector3(-120, -64, 0);
        
        m_pCurCharObj = copy;

        // For a random character, the placeholder sprite is shown and the real model stays in the
        // scene with its renderer turned off. This keeps m_pCurCharObj valid for
        // SwitchDisplayingChracter. The else branch turns the renderer back on, because the same
        // object may have been hidden before.
        if (CharManager.GetInst().GetIsRandomChar())
        {
            m_pRandomCharacter.SetActive(true);
            m_pRandomCharacter.GetComponent<UISprite>().MakePixelPerfect();
            m_pCurCharObj.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            m_pRandomCharacter.SetActive(false);
            m_pCurCharObj.GetComponent<Renderer>().enabled = true;
        }
    }

    public void OnCharacterChange()
    {
        StartCoroutine(SwitchDisplayingChracter());
    }

    /// <summary>
    /// Swaps the shown character between its two idle forms with a transition clip. It acts only
    /// while one of the two idle loops is playing. During a transition neither loop plays, so extra
    /// calls at that moment do nothing.
    /// </summary>
    IEnumerator SwitchDisplayingChracter()
    {
        Animation anim = m_pCurCharObj.GetComponent<Animation>();
        if (anim.IsPlaying(anim.clip.name) || anim.IsPlaying(anim.clip.name + "_m"))
        {
            bool bToMonster = anim.IsPlaying(anim.clip.name);
            // The default clip name must contain "_idle", or IndexOf returns -1 and Substring
            // throws. For a clip named "x_idle": if "x_idle" is playing, it plays "x_change" and
            // then loops "x_idle_m". If "x_idle_m" is playing, it plays "x_change_m" and then
            // loops "x_idle".
            string animName = anim.clip.name.Substring(0, anim.clip.name.IndexOf("_idle")) + "_change" + (bToMonster == true ? string.Empty : "_m");
            anim.Play(animName);
            // ClampForever holds the last frame of the transition clip, so the character does not
            // snap back during the wait.
            anim.wrapMode = WrapMode.ClampForever;

            // The 0.6 s wait is meant to cover the transition clip. Waiting for the end of the
            // frame then switches to the new idle loop after rendering.
            yield return new WaitForSeconds(0.6f);
            yield return new WaitForEndOfFrame();

            anim.Play(anim.clip.name + (bToMonster == true ? "_m" : string.Empty));
            anim.wrapMode = WrapMode.Loop;
        }
               
    }

    /// <summary>
    /// Advances a numbered chain of lobby popups. Each step either opens one popup or starts one
    /// request and returns, leaving the counter on that step, or calls itself again to skip ahead.
    /// Steps 10 and 12 do neither when the game has not just ended, so the chain stops there. Step
    /// 13 is the last step handled; higher values do nothing.
    /// </summary>
    public void NextPageStep()
    {
        m_iPageStep++;

        // Step 1 offers the recommend-code input only when Tutorial reports a first clear;
        // otherwise it skips ahead.
        if (m_iPageStep == 1)//리커멘드코드 입력버튼 확인
        {
            if (Tutorial.GetInst().m_isFirstClear)
            {
                OpenRecommendCodeInput();
            }
            else
            {
                NextPageStep();
            }
        }
        else if (m_iPageStep == 2)//출석체크확인
        {
            // AutoDailyCheck returns the new attendance entries. The daily request is sent only
            // when that list is not empty.
            List<int> newAttendanceList = AutoDailyCheck();

            if (newAttendanceList.Count != 0)
            {
                WebRequestDaily(newAttendanceList, true);
            }
            else
            {
                NextPageStep();
            }
        }
        else if (m_iPageStep == 3)//보상 골드 보여주기
        {
            // Step 3 runs when there is either a gold reward or a league-point reward to show.
            if (PlayerManager.GetInst().GetGoldAdder() != 0 || PlayerManager.GetInst().GetLeaguePointAdder() != 0)
            {
                if (PlayerManager.GetInst().GetEndGame())
                {
                    // Right after a game, Next(0, 2) returns 0 or 1, so the AdMob request is made
                    // on about half of game ends. The flag records the outcome for step 11. When
                    // the game has not just ended, the flag keeps whatever value it had before.
                    if (SubUtil.m_pRandom.Next(0, 2) == 0)
                    {
                        m_isGoogleAdmobShow = true;
                        AdvertisementManager.Instance.RequestAdMob();
                    }
                    else
                    {
                        m_isGoogleAdmobShow = false;
                    }
                }

                // Outside a just-ended game, LastRank is reset to 0, so OpenGoldBox receives rank
                // 0 here.
                if (!PlayerManager.GetInst().GetEndGame())
                {
                    PlayerManager.GetInst().LastRank = 0;
                }

                // m_iBoxType is set before OpenGoldBox: 1 for this gold/league-point box, 2 for
                // the ticket box in step 4.
                m_iBoxType = 1;
                OpenGoldBox(PlayerManager.GetInst().LastRank);
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 4)//보상 티켓 보여주기
        {


            if (PlayerManager.GetInst().GetTicketAdder() != 0)
            {
                m_iBoxType = 2;
                OpenGoldBox(0);
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 5) //캐릭터 언락 창 보여주기
        {
            // Only the first entry of CharUnlockList is shown here. The same is true of
            // PetUnlockList in step 6.
            if (CharManager.GetInst().CharUnlockList.Count > 0)
            {
                OpenCharUnlock(CharManager.GetInst().CharUnlockList[0]);
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 6) //펫 언락 창 보여주기
        {
            if (PetManager.GetInst().PetUnlockList.Count > 0)
            {
                OpenPetUnlock(PetManager.GetInst().PetUnlockList[0]);
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 7) //이벤트 퀘스트 보상
        {
            // The event-quest reward request uses the id chosen by EventQuestCheck. That id is -1
            // when no quest is running.
            if (PlayerManager.GetInst().m_isEventQuestRewardGet)
            {
                WebRequestEventQuest(EventQuestManager.GetInst().GetActivatedEventQuestId().ToString());
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 8) //스토리지 보상
        {
            if (PlayerManager.GetInst().m_isStorageRewardGet)
            {
                GiftPanelOpen();
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 9) //리뷰요청
        {
            // The review prompt appears only when the stored "reviewStep" pref equals 1. GetInt
            // returns 0 when the key is missing, so this step is skipped by default.
            if (PlayerPrefs.GetInt("reviewStep") == 1)
            {
                OpenOkCancelPanel(LanguageManager.GetInst().GetText("ENJOYOK_MSG"), OkCancelPanel.OKCANCELPANELSTATE.ENJOY);
            }
            else
            {
                NextPageStep();
            }
        }
        else if (m_iPageStep == 10) //점수부스터 알림창
        {
            // The score-boost prompt is considered only after a game with game type 0. Other game
            // types skip ahead. When OpenBoostScoreCondition returns false, the step also skips
            // ahead.
            if (PlayerManager.GetInst().GetEndGame())
            {
                if (UserManager.GetInst().m_iGameTypeId == 0)
                {
                    if (!OpenBoostScoreCondition())
                    {
                        NextPageStep();
                    }
                }
                else
                {
                    NextPageStep();
                }
            }


        }
        else if (m_iPageStep == 11) //광고
        {
            // The ad shows only if m_isShowAd is false and step 3 won the coin flip. In every
            // other case this step skips ahead.
            if (!PlayerManager.GetInst().m_isShowAd)
            {
                if (m_isGoogleAdmobShow)
                {
                    AdvertisementManager.Instance.ShowAdMob(AdvertisementManager.State.EndGame);
                }
                else
                {
                    NextPageStep();
                }
            }
            else
            {
                NextPageStep();
            }

        }
        else if (m_iPageStep == 12)
        {
            // After a game, a running event quest is reported again through the same request as
            // step 7. Step 7 only sends it when the reward flag is set, while this step sends it
            // whenever a quest is active.
            if (PlayerManager.GetInst().GetEndGame())//이벤트 퀘스트 게임체크
            {
                if (EventQuestManager.GetInst().GetActivatedEventQuestId() != -1)
                {
                    WebRequestEventQuest(EventQuestManager.GetInst().GetActivatedEventQuestId().ToString());
                }
                else
                {
                    NextPageStep();
                }

            }


        }
        else if (m_iPageStep == 13)
        {
            // For non-zero game types, the last ladder game is requested. Clearing the end-game
            // flag afterwards stops steps 3, 10, 12 and 13 from treating a later pass as just
            // after a game.
            if (PlayerManager.GetInst().GetEndGame())
            {
                if (UserManager.GetInst().m_iGameTypeId != 0)
                {
                    WebRequestGetLadderGame(SeasonManager.GetInst().m_iLastLadderGameId, true);
                }
                PlayerManager.GetInst().SetEndGame(false);
            }

        }
    }

    public void EventQuestCheck(int serverTime)
    {
        // Each pass overwrites the button state and the activated id and index. The loop stops at
        // the first running quest; if none runs, they reflect the last quest in the list. An empty
        // list leaves all three untouched.
        for (int i = 0; i < EventQuestManager.GetInst().GetEventQuestList().Count; i++)
        {
            EventQuestManager.EventQuest se = EventQuestManager.GetInst().GetEventQuestList()[i];
            // The button is looked up by scene path on every pass. "/UI Root/Panel1" must contain
            // "EventQuestBtn", or .gameObject throws.
            GameObject obj = GameObject.Find("/UI Root/Panel1").transform.Find("EventQuestBtn").gameObject;
            // Both bounds are inclusive, so a quest counts as running at the exact second it
            // starts and at the exact second it ends.
            if (se.m_iStartDate <= serverTime && se.m_iEndDate >= serverTime)
            {
                obj.SetActive(true);
                EventQuestManager.GetInst().SetActivatedEventQuestId(se.m_iEventId);
                EventQuestManager.GetInst().SetActivatedEventQuestIndex(i);
                // The completion count is refreshed only for the quest that was found running.
                SetEventQuestCompleteCount();
                break;
            }
            else
            {
                obj.SetActive(false);
                EventQuestManager.GetInst().SetActivatedEventQuestId(-1);
                EventQuestManager.GetInst().SetActivatedEventQuestIndex(-1);
            }
        }
    }

    public void TimeRewardCheck(int serverTime)
    {
        //타임보상 시간 체크
        string imgName = string.Empty;
        string labelText = string.Empty;
        int reqTime = ExpTable.GetInst().GetTimeRewardTime(PlayerManager.GetInst().GetTimeRewardCnt());
        // The required wait depends on how many time rewards have been taken. The remaining time
        // is the required wait minus the seconds since the last claim. For example, with a
        // required wait of 7200 and a claim 1800 s ago, 5400 remains.
        int remainTime = reqTime - (serverTime - PlayerManager.GetInst().GetLastTimeRewardTime());

        if (remainTime > 0)
        {
            m_isTimeRewardEnable = false;
            // Remaining seconds are cut down to whole minutes. 5400 gives min 90 and hour 1, so
            // the label shows "01:30". Under a minute still shows "00:00" but stays locked until
            // remainTime reaches 0.
            int min = remainTime / 60;
            int hour = min / 60;
            labelText = string.Format("{0:00}:{1:00}", hour, min % 60);
            imgName = "lobby_freelock_btn";
        }
        else
        {
            labelText = "Free";
            m_isTimeRewardEnable = true;

            imgName = "lobby_freeopen_btn";
        }

        // While the gold box panel is open, the enable flag is still updated but the label and
        // sprites are left alone. The button's normal sprite and its Background sprite get the
        // same name.
        if (!m_pGoldBoxPanel.activeSelf)
        {
            m_pTimeRewardBar.text = labelText;
            m_pTimeRewardBar.transform.parent.GetComponent<UIButton>().normalSprite = imgName;
            m_pTimeRewardBar.transform.parent.Find("Background").GetComponent<UISprite>().spriteName = imgName;
        }
    }

    /// <summary>
    /// Mirrors TimeRewardCheck for the ticket reward. It uses the ticket reward count, the last
    /// ticket claim time and the ticket sprite names, with the same hour:minute label and the same
    /// rule for the gold box panel.
    /// </summary>
    public void TicketRewardCheck(int serverTime)
    {//티켓보상 시간 체크
        string imgName = string.Empty;
        string labelText = string.Empty;
        int reqTime = ExpTable.GetInst().GetTicketRewardTime(PlayerManager.GetInst().GetTicketRewardCnt());
        int remainTime = reqTime - (serverTime - PlayerManager.GetInst().GetLastTicketRewardTime());

        if (remainTime > 0)
        {
            m_isTicketRewardEnable = false;
            int min = remainTime / 60;
            int hour = min / 60;
            labelText = string.Format("{0:00}:{1:00}", hour, min % 60);
            imgName = "lobby_ticketlock_btn";
        }
        else
        {
            labelText = "Free";
            m_isTicketRewardEnable = true;

            imgName = "lobby_ticketopen_btn";
        }

        if (!m_pGoldBoxPanel.activeSelf)
        {
            m_pTicketRewardBar.text = labelText;
            m_pTicketRewardBar.transform.parent.GetComponent<UIButton>().normalSprite = imgName;
            m_pTicketRewardBar.transform.parent.Find("Background").GetComponent<UISprite>().spriteName = imgName;
        }
    }

    public void AdRewardCheck(int serverTime)
    {
        //광고보상 시간 체크
        int reqTime = int.Parse(ConstManager.GetInst().GetConstValue("AD_REWARD_TERM_SECONDS"));

        // The term comes from the const table as seconds. int.Parse throws if the value is missing
        // or not numeric. The button shows only once the full term has passed since the last ad
        // reward.
        int remainTime = reqTime - (serverTime - PlayerManager.GetInst().GetLastAdRewardTime());

        if (remainTime > 0)
        {
            m_pAdRewardBtn.SetActive(false);
        }
        else
        {
            m_pAdRewardBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Updates the season panel's countdown only while the panel is active. Once the reward limit
    /// time has passed, it switches to showing when the next season starts.
    /// </summary>
    public void SeasonCheck(int serverTime)
    {
        if (m_pSeasonPanel.activeSelf == true)
        {
            if (SeasonManager.GetInst().GetNowSeasonRewardLimitTime() > serverTime)
            {
                m_pSeasonPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(SeasonManager.GetInst().GetNowSeasonRewardLimitTime() - serverTime);
            }
            else
            {
                // m_isSeasonDuring makes OpenSeasonPanel(false) run only once, on the first tick
                // after the reward limit passes, and not every second.
                if (m_isSeasonDuring)
                {
                    m_isSeasonDuring = false;
                    OpenSeasonPanel(false);
                }
                // Between the reward limit and the season close time, the label counts down to the
                // next season.
                if (SeasonManager.GetInst().GetNowSeasonCloseTime() > SubUtil.GetServerTime())
                {
                    m_pSeasonPanel.transform.Find("ModeScrollView").Find("Scroll View").Find("SeasonEnd").Find("SeasonEndLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NEXT_SEASON_START", SubUtil.GetTimeString(SeasonManager.GetInst().GetNowSeasonCloseTime() - SubUtil.GetServerTime()));
                }
                else
                {
                    // After the close time, the panel is hidden before the refresh request.
                    // Because this check runs only while the panel is active, the request is sent
                    // once and not every second.
                    m_pSeasonPanel.SetActive(false);
                    WebRequestGetSeason();    //시즌 정보 갱신
                }
            }
        }
    }

    /// <summary>
    /// Updates the remaining-time label for the selected ladder game while the ladder panel is
    /// open. If no entry matches m_iSelectLadderId, the label is left as it was.
    /// </summary>
    void LadderCheck(int serverTime)
    {
        if (m_pLadderPanel.activeSelf == true)
        {
            for (int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++)
            {
                if (SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == m_iSelectLadderId)
                {
                    // A game whose reward has been given shows the end text in place of a
                    // countdown.
                    if (SeasonManager.GetInst().m_lLadderGameInfo[i].m_isReward)
                    {
                        m_pLadderPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LADDER_GAME_END");
                    }
                    else
                    {
                        m_pLadderPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(SeasonManager.GetInst().m_lLadderGameInfo[i].m_iEndTime - serverTime);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the season reward countdown on the record panel while that panel is open, or the
    /// season-close text once the reward limit time has passed.
    /// </summary>
    void SeasonRecordCheck(int serverTime)
    {
        if (m_pSeasonRecordPanel.activeSelf == true)
        {
            if (SeasonManager.GetInst().GetNowSeasonRewardLimitTime() > SubUtil.GetServerTime())
            {
                m_pSeasonRecordPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + SubUtil.GetTimeString(SeasonManager.GetInst().GetNowSeasonRewardLimitTime() - SubUtil.GetServerTime());
            }
            else
            {
                m_pSeasonRecordPanel.transform.Find("RemainTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SEASON_CLOSE");
            }
        }
    }

    /// <summary>
    /// Runs about once a second from Update. EventQuestCheck runs first, so the event-quest panel
    /// code below reads the index it has just set.
    /// </summary>
    private void SecondsUpdate()
    {
        int serverTime = SubUtil.GetServerTime();

        EventQuestCheck(serverTime);
        TimeRewardCheck(serverTime);
        TicketRewardCheck(serverTime);
        AdRewardCheck(serverTime);

        if (m_pEventQuestPanel.activeSelf == true)
        {
            int questIndex = EventQuestManager.GetInst().GetActivatedEventQuestIndex();
            // With no running quest the index is -1, endTime becomes 0 and remain is negative, so
            // an open event-quest panel closes.
            int endTime = questIndex >= 0 ? EventQuestManager.GetInst().GetEventQuestList()[questIndex].m_iEndDate : 0;
            int remain = endTime - SubUtil.GetServerTime();

            if (remain > 0)
            {
                string str = SubUtil.GetTimeString(remain);
                m_pEventQuestPanel.transform.Find("BackGroundPanel").Find("EventQuestTime").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("REMAIN_TIME") + " : " + str;
            }
            else
            {
                m_pEventQuestPanel.SetActive(false);
            }
        }

        SeasonCheck(serverTime);
        LadderCheck(serverTime);
        SeasonRecordCheck(serverTime);
    }
    
    /// <summary>
    /// Escape is handled as one priority chain: only the first active panel in the order below
    /// reacts to each press. Loading blocks everything else, then dialogs, reward popups, and so
    /// on. The exit prompt appears only when nothing else is open.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While loading, Escape does something only when the game is connecting in game type 0
            // and the gate is connected. Otherwise the press is swallowed.
            if (m_pLoadingPanel.activeSelf)
            {
                // Cancelling matchmaking stops the stand-by flag, resets the tick counters, closes
                // the socket and hides the loading screen. Resetting m_isConnecting stops a second
                // press from trying again.
                if (m_isConnecting == true && UserManager.GetInst().m_iGameTypeId == 0 && GateServer.GetInst().m_isConnect == true)
                {
                    GateServer.GetInst().SetMatchingStandBy(false);
                    m_fMatchingTimer = 1f;
                    m_iMatchingCount = 0;

                    GateServer.GetInst().CloseSocket();

                    if (m_pSelectModePanel.activeSelf)
                    {
                        CloseSelectMode();
                    }

                    m_pLoadingPanel.SetActive(false);
                    m_isConnecting = false;
                }
            }
            else if (m_pOkPanel.activeSelf)
            {
                m_pOkPanel.GetComponent<OkPanel>().OkBtn();
            }
            else if (m_pOkCancelPanel.activeSelf)
            {
                m_pOkCancelPanel.GetComponent<OkCancelPanel>().CancelBtn();
            }
            else if (m_pGoldBoxPanel.activeSelf)
            {
                if (m_isRewardGoldAniEnd == true)
                {
                    GoldBoxCheckOK();
                }
            }
            else if (m_pCharUnlockPanel.activeSelf)
            {
                OnCharUnlockOk();
            }
            else if (m_pPetUnlockPanel.activeSelf)
            {
                OnPetUnlockOk();
            }
            else if (m_pTopBar.transform.Find("AllMessageBoardPanel").gameObject.activeSelf)
            {
                m_pTopBar.GetComponent<slobby_messageboardPaenl>().AllMessageBoardCloseBtn();
            }
            else if (m_pOptionPanel.activeSelf)
            {
                // Inside the options panel, nested sub-panels close before the options panel
                // itself.
                if (m_pLanguagePanel.activeSelf)
                    m_pLanguagePanel.SetActive(false);
                else if (m_pStatisticsSelPanel.activeSelf)
                    m_pStatisticsSelPanel.SetActive(false);
                else if (m_pStatisticsPanel.activeSelf)
                    OnOptionCloseStatistics();
                else if (m_pCouponPanel.activeSelf)
                    CancelCoupon();
                else
                    OnCloseOption();
            }
            else if (m_pMappingPanel.activeSelf)
            {
                CloseMappingPanel();
            }
            else if (m_pGiftPanel.activeSelf)
            {
                GiftPanelClose();
            }
            else if (m_pFriendsPanel.activeSelf)
            {
                if (m_pFriendsPanel.transform.Find("FriendIdInputPanel").gameObject.activeSelf)
                {
                    m_pFriendsPanel.GetComponent<slobby_friendsPanel>().InputFriendNickClose();
                }
                else if (m_pFriendsPanel.transform.Find("MyMessageInputPanel").gameObject.activeSelf)
                {
                    m_pFriendsPanel.GetComponent<slobby_friendsPanel>().InputMyMessageClose();
                }
                else if (m_pFriendsPanel.GetComponent<slobby_friendsPanel>().m_pUpgradeMaxFriend.activeSelf)
                {
                    m_pFriendsPanel.GetComponent<slobby_friendsPanel>().MaxUpradeCancel();
                }
                else
                {
                    FriendsPanelClose();
                }
            }
            else if (m_pRecommendInputPanel.activeSelf)
            {
                CloseRecommendCodeInput();
            }
            else if (m_pStatisticsPanel.activeSelf)
            {
                OnOptionCloseStatistics();
            }
            else if (m_pNickInputPanel.activeSelf)
            {
                OnNickInputCancel();
            }
            else if (m_pScoreBoostPanel.gameObject.activeSelf)
            {
                CloseBoostScorePanel();
            }
            else if (m_pSelectModePanel.activeSelf)
            {
                CloseSelectMode();
            }
            else if (m_pInputRoomIdPanel.activeSelf)
            {
                CloseInputRoomId();
            }
            else if (m_pSeasonPanel.activeSelf)
            {
                if (m_pSeasonRecordPanel.activeSelf)
                {
                    if (m_pSeasonUserInfoPanel.activeSelf)
                    {
                        CloseSeasonUserInfoPanel();
                    }
                    else
                    {
                        CloseSeasonRecordPanel();
                    }
                }
                else if (m_pSeasonRankInfoPanel.activeSelf)
                {
                    CloseSeasonRankInfoPanel();
                }
                else if (m_pLadderPanel.activeSelf)
                {
                    if (m_pSeasonUserInfoPanel.activeSelf)
                    {
                        CloseSeasonUserInfoPanel();
                    }
                    else
                    {
                        CloseLadderPanel();
                    }
                }
                else if (m_pSeasonUserInfoPanel.activeSelf)
                {
                    CloseSeasonUserInfoPanel();
                }
                else
                {
                    CloseSeasonPanel();
                }
            }
            else if (m_pEventQuestPanel.activeSelf)
            {
                CloseEventQuest();
            }
            else if (m_pCreditsPanel.activeSelf)
            {
                OnCloseCredits();
            }
            else if (m_pStatisticsSelPanel.activeSelf)
            {
                OnOptionCloseSelectStaticsMode();
            }
            else if (m_pAttendacneCheckPanel.activeSelf)
            {
                CloseDailyPanel();
            }
            else if (m_pNewAttendanceCheckPanel.activeSelf)
            {
                CloseNewDailyPanel();
            }
            else if (m_pTutorialPanel.activeSelf)
            {
                CloseTutorial();
            }
            else if (m_pSoulGemSelectPanel.activeSelf)
            {
                CloseSoulGemSelectPanel();
            }
            else
            {
                // When ads are not suppressed and the handler object's m_isShow is set, Escape
                // calls TnkManager's TnkAdShow in place of the exit prompt. "TnkEventHandler" must
                // exist in the scene, or go is null and GetComponent throws.
                if (PlayerManager.GetInst().m_isShowAd == false)
                {
                    GameObject go = GameObject.Find("TnkEventHandler");
                    var tnkEvent = go.GetComponent<MyTnkHandler>();
                    if (tnkEvent.m_isShow == true)
                    {
                        TnkManager.GetInst().TnkAdShow();
                    }
                    else
                    {
                        OpenOkCancelPanel(LanguageManager.GetInst().GetText("EXIT"), OkCancelPanel.OKCANCELPANELSTATE.EXIT);
                    }
                }
                else
                {
                    OpenOkCancelPanel(LanguageManager.GetInst().GetText("EXIT"), OkCancelPanel.OKCANCELPANELSTATE.EXIT);
                }
            }
        }

        // The accumulator is reset to 0, not reduced by 1, so the extra fraction of a second is
        // dropped and each tick lands at or just after one second.
        m_fSecTime += Time.deltaTime;
        if (m_fSecTime >= 1)
        {
            m_fSecTime = 0f;
            SecondsUpdate();
        }

        //gateserver timer
        GateServer.GetInst().Update();

        // GateServer is pumped every frame just above. While matchmaking stands by, a tick happens
        // about once a second. Each tick shows the current count in the loading text and then
        // increments it.
        if (GateServer.GetInst().GetMatchingStandBy() == true)
        {
            m_fMatchingTimer += Time.deltaTime;
            if (m_fMatchingTimer > 1f)
            {
                // After counts 0 through 10 have been shown, the next tick sees 11 and treats it
                // as a timeout. It stops standby, closes the socket and raises the error flag with
                // MATCH_TIMEOUT.
                if (m_iMatchingCount > 10)
                {//시간초과 오류 팝업
                    GateServer.GetInst().SetMatchingStandBy(false);
                    GateServer.GetInst().CloseSocket();
                    m_fMatchingTimer = 1f;
                    m_iMatchingCount = 0;
                    m_isGateServerError = true;

                    m_eGateServerErrorType = GateServer.GateServerError.MATCH_TIMEOUT;
                }
                else
                {
                    OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEMATCHINGSTANDBY", m_iMatchingCount.ToString()), true, false);
                    m_iMatchingCount++;
                }

                // The tick timer restarts from 0 after either branch.
                m_fMatchingTimer = 0f;
            }
        }

        // The flag is cleared before the coroutine starts, so each raise of the flag produces one
        // CheckDisconnected run.
        if (m_isGateServerError == true)
        {
            m_isGateServerError = false;
            StartCoroutine(CheckDisconnected());
        }
    }

    /// <summary>
    /// Waiting until the end of the frame comes before checking the global error handler. If
    /// ErrorExceptionHandler has already flagged an error, no gate-server dialog is shown.
    /// </summary>
    IEnumerator CheckDisconnected()
    {
        yield return new WaitForEndOfFrame();

        // Each error type maps to a localized message. Most are prefixed with the "DISCONNECTED"
        // text. Room errors show their own text without that prefix.
        if (ErrorExceptionHandler.Instance.m_isError == false)
        {
            SubUtil.ShowLog("Slobby Error : " + m_eGateServerErrorType.ToString());

            switch (m_eGateServerErrorType)
            {
                case GateServer.GateServerError.CONNECT_ALLREADY:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_ALLREADY"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.CONNECTED_EXCEPTION:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECTED_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.CONNECT_EXCEPTION:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.CONNECT_TIMEOUT:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_CONNECT_TIMEOUT"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.MATCH_TIMEOUT:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_MATCH_TIMEOUT"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.PACKET:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_PACKET_ERROR"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.RECVED_EXCEPTION:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECVED_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.RECV_EXCEPTION:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECV_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.RECV_ZERO:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_RECV_ZERO"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.ROOM_FULL:
                    OpenOkPanel(LanguageManager.GetInst().GetText("ROOM_FULL"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.ROOM_VER_DIFFERENT:
                    OpenOkPanel(LanguageManager.GetInst().GetText("ROOM_NO_VERSION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.SENDED_EXCEPTION:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_SENDED_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.SEND_EXCEPTION:
                    OpenOkPanel(LanguageManager.GetInst().GetText("DISCONNECTED") + "\n" + LanguageManager.GetInst().GetText("SOCKET_SEND_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
                    break;
                case GateServer.GateServerError.CONNECT_IP_ERROR:
                    // An IP error gets no dialog. The code clears m_isFirstConnect and calls
                    // Connect again.
                    GateServer.GetInst().m_isFirstConnect = false;

                    GateServer.GetInst().Connect();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Both scene changes load "Char" with the same fade. They differ only in the soul-gem flag,
    /// which is set before the load starts.
    /// </summary>
    public void GoToCharScene()
    {
        CharManager.GetInst().m_isImmediatelySoulGemCollection = false;
        AutoFade.LoadLevel("Char", 0.3f, 0.3f, Color.black);
    }

    public void GoToSoulGemScene()
    {
        CharManager.GetInst().m_isImmediatelySoulGemCollection = true;
        AutoFade.LoadLevel("Char", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// The shop opens if the player holds any character gacha ticket or has at least the gacha gold
    /// cost from the const table. Otherwise nothing happens and no message is shown.
    /// </summary>
    public void GoToShop()
    {
        int charGachaGold = int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_GACHA_GOLD"));
        if (PlayerManager.GetInst().m_iCharacterGachaTicketCnt != 0)
        {
            AutoFade.LoadLevel("Shop", 0.3f, 0.3f, Color.black);
        }
        else if (PlayerManager.GetInst().GetGold() >= charGachaGold)
        {
            AutoFade.LoadLevel("Shop", 0.3f, 0.3f, Color.black);
        }
    }

    public void WebRequestJoinFriendList()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Recommended friends are requested only when more than 600 seconds have passed since the
        // last update. For example, an update at 1000 and a server time of 1700 gives 700, so
        // "isReferFriends" is true.
        if ((SubUtil.GetServerTime() - FriendManager.GetInst().m_iRecommandFriendUpdateTime) > 600)
        {
            data.Add("isReferFriends", true);
        }
        else
        {
            data.Add("isReferFriends", false);
        }

        string url = "friend/getGateRooms";
        WServer.Instance.StartWebRequest(url, data, this.gameObject, true);
    }

    public void WebRequestJoinFriendListComplete()
    {
        m_pInputRoomIdPanel.SetActive(true);
        // The room id input is filled with the last stored "roomId", or left empty if none is
        // stored, and its label is drawn in opaque white.
        m_pInputRoomIdPanel.transform.Find("inputBg").Find("idInput").GetComponent<UIInput>().label.text = PlayerPrefs.GetString("roomId", string.Empty);
        m_pInputRoomIdPanel.transform.Find("inputBg").Find("idInput").Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);


        m_pInputRoomIdPanel.GetComponent<slobby_joinFriendPanel>().RefreshJoinFriend();

        m_pInputRoomIdPanel.GetComponent<slobby_joinFriendPanel>().RefreshRecommendFriend();
    }

    public void WebRequestJoinFriendListError(int failType)
    {

    }

    /// <summary>
    /// Hides the room-id panel and asks for a gate server. "roomName" is sent only when one is set;
    /// with no room name, the request carries no data.
    /// </summary>
    public void WebRequestFindGateServer()
    {
        if (m_pInputRoomIdPanel.activeSelf) { m_pInputRoomIdPanel.SetActive(false); }

        Dictionary<string, object> data = new Dictionary<string, object>();
        string url = "play/findGateServer";

        if (UserManager.GetInst().m_strRoomName != string.Empty)
        {
            data.Add("roomName", UserManager.GetInst().m_strRoomName);
        }

        WServer.Instance.StartWebRequest(url, data, this.gameObject, true);
    }

    /// <summary>
    /// Both branches do the same thing apart from the loading text: waiting for players when there
    /// is no room name, waiting for the room when there is one. An empty gate DNS shows a
    /// connect-error dialog and does not connect.
    /// </summary>
    public void WebRequestFindGateServerComplete()
    {
        if (UserManager.GetInst().m_strRoomName.Equals(string.Empty))
        {
            if (!GateServer.GetInst().m_strGateServerDns.Equals(string.Empty))
            {
                OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEWAITING_PLAYERS"), true, true);
                // m_isConnecting lets the Escape handler in Update cancel this connection.
                // m_isFirstConnect is set true here, while the CONNECT_IP_ERROR retry sets it
                // false.
                m_isConnecting = true;
                GateServer.GetInst().m_isFirstConnect = true;
                GateServer.GetInst().Connect();
            }
            else
            {
                OpenOkPanel(LanguageManager.GetInst().GetText("GATESERVER_CONNECT_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
            }
        }
        else
        {
            if (!GateServer.GetInst().m_strGateServerDns.Equals(string.Empty))
            {
                OpenLoadinPanel(LanguageManager.GetInst().GetText("GAMEWAITING_ROOM"), true, true);
                m_isConnecting = true;
                GateServer.GetInst().m_isFirstConnect = true;
                GateServer.GetInst().Connect();
            }
            else
            {
                OpenOkPanel(LanguageManager.GetInst().GetText("GATESERVER_CONNECT_EXCEPTION"), OkPanel.OKPANELSTATE.NORMAL);
            }
        }
    }

    /// <summary>
    /// failType 1 means the room server was not found and 2 means the room name had the wrong
    /// length. Any other value shows nothing.
    /// </summary>
    public void WebRequestFindGateServerError(int failType)
    {
        if (failType == 1)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("NOT_EXIST_ROOMSERVER"), OkPanel.OKPANELSTATE.NORMAL);
        }
        else if (failType == 2)
        {
            OpenOkPanel(LanguageManager.GetInst().GetText("WRONG_STRING_LENGTH"), OkPanel.OKPANELSTATE.NORMAL);
        }
    }
}
