/*
 * Holds the signed-in player's state in one lazily created instance and fills it from server JSON
 * replies. Each Parse method reads one reply's fields with int, bool or double parsing and writes
 * them into this object or into other managers' instances. ParseLoginData has to run before
 * anything that reads the per-mode score list or the local User, because both are built there.
 * Gold, league points and ladder tickets from replies first collect in pending adder fields and
 * reach the real totals only when the matching Calc method runs, while a few replies overwrite
 * gold directly. A list of scene names works as a back-navigation stack with the newest scene at
 * index 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ChemiJson;
using UnityEngine.Analytics;

public class PlayerManager
{
	/// <summary>
	/// Plain data holder for a selection flag and a player's type, serial, grade, currencies,
	/// character count and name.
	/// </summary>
	public class MappingData
	{
		public bool m_isSelect;
		public int m_iType;
		public int m_iSrl;
		public int m_iGrade;
		public int m_iGold;
		public int m_iLeaguePoint;
		public int m_iCharCnt;
		public string m_strName;
	}

	/// <summary>
	/// One gift-box entry built by ParseStorageData from an element of the gifts array. Memo and
	/// sender name fall back to empty strings and the reward value to 0 when the reply leaves them
	/// null.
	/// </summary>
	public class StorageData
	{
		public int m_iSrl;
		public int m_iGetUserSrl;
		public int m_iSendUserSrl;
		public string m_strMemo;
		public int m_iStorageType;
		public int m_iStorageRefId;
		public int m_iStorageValue;
		public int m_iExpireDate;
		public int m_iRegDate;
		public string m_strSendUserName;
	}

	/// <summary>
	/// Record statistics for one game mode; m_kModeDataList holds one per mode index, filled at
	/// login and overwritten after each non-ladder game.
	/// </summary>
	public class ModeData
	{
		public int m_iTotalScore;
		public int m_iBestScore;
		public int m_iKillCount;
		public int m_iLoseCount;
		public int m_iWinCount;
		public int m_iPerpectCnt;
		public int m_iTotalDamage;
	}

	/// <summary>
	/// One message board post, read from an element of a boards array or from a single board or
	/// lastBoard object. m_strNationCode stays null when the sender has no country code, and
	/// m_isDeny marks a post the player has blocked.
	/// </summary>
	public class MessageBoard
	{
		public int m_iScrollViewIndex;
		public int m_iMessageSrl;
		public int m_iUserSrl;
		public string m_strUserName;
		public string m_strMessage;
		public string m_strNationCode;
		/// <summary>
		/// Parsed with double.Parse from the regdate field, so a non-numeric value throws while the
		/// post is being built.
		/// </summary>
		public double m_dMessageTime;
		public bool m_isDeny;
	}

	/// <summary>
	/// Summary of another account filled by ParsePrevInfo; m_iRankPoint is 0 when the reply's
	/// maxRankPoint is null.
	/// </summary>
	public class PrevData
	{
		public int m_iSrl;
		public string m_strName;
		public int m_iRankPoint;
		public int m_iGold;
		public int m_iLeaguePoint;
		public int m_iCharCount;
	}

	public class MaxFriendCount
	{
        public int m_iMaxFriendCount;
        public int m_iGold;
    }

    /// <summary>
    /// A notice from the login reply; only entries with a non-empty file are kept, and m_strLink is
    /// an empty string when the reply has no link.
    /// </summary>
    public class NoticesData
    {
        public string m_strFile;
        public string m_strLink;
    }

    /// <summary>
    /// The shared instance, created by GetInst and dropped by Destroy.
    /// </summary>
    private static PlayerManager m_pInst;

    /// <summary>
    /// Session ticket from the login reply; SetTicket can replace it.
    /// </summary>
    private string m_strTicket;
    /// <summary>
    /// User serial from the login reply kept as a string; it also becomes the unique id of the
    /// local User that login creates.
    /// </summary>
    private string m_strId;
    private string m_strHspId;
    private string m_strChannelId;
    private string m_strTempChannelId;
    private int m_iChannelType;
    private string m_strShowName;
    /// <summary>
    /// Confirmed gold total. Gains from most reward replies wait in m_iGoldAdder until
    /// GoldAdderCalc adds them here.
    /// </summary>
    private int m_iGold;
    private int m_iLeaguePoint;
    private int m_iWinRepeatCnt;
    private int m_iWinRepeatCntMax;
    public int m_iOldWinRepeatCnt;
    public int m_iLastScore;
    public int m_iFinalScore;
    private int m_iTimeRewardCnt;
    private int m_iTicketRewardCnt;
    private int m_iTimeRewardTime;
    private int m_iTicketRewardTime;
    private int m_iAdRewardTime;
    private int m_iMessageBoardRewardTime;
    /// <summary>
    /// True when the latest board poll added a post not seen before; ParseLastMessageUpdate sets
    /// it, and login resets it to true.
    /// </summary>
    private bool m_isMessageBoardLastUpdate;
    private bool m_isFirstAllMessageBoardOpen;
    private int m_iMyDenyMessageCount;
    /// <summary>
    /// Pending gold change summed by SetGoldAdder. It can be negative when a server total is below
    /// the local one, and GoldAdderCalc folds it into m_iGold and zeroes it.
    /// </summary>
    private int m_iGoldAdder;
    /// <summary>
    /// Pending ladder ticket change; unlike the gold adder, SetTicketAdder can overwrite it as well
    /// as add to it.
    /// </summary>
    private int m_iTicketAdder;
    private int m_iLeaguePointAdder;
    public string m_strNationCode;
    public string m_strRecommendCode;
    public int m_iRecommendCount;
    /// <summary>
    /// Back-navigation stack of scene names with the newest entry at index 0.
    /// </summary>
    private List<string> m_kPageStepList;
    /// <summary>
    /// Indexed by game mode number. It stays empty until ParseLoginData receives a userHistories
    /// array, so any mode lookup before that throws.
    /// </summary>
    private List<ModeData> m_kModeDataList;
    /// <summary>
    /// Board posts, sorted by SubUtil.CompareMessageBoard whenever MessageBoardListSort runs;
    /// ParseMessageListUpdate appends without sorting.
    /// </summary>
    private List<MessageBoard> m_kMessageBoardList;
    private List<MessageBoard> m_kMyDenyMessageList;
    private List<MaxFriendCount> m_kMaxFriendCountList;
    private bool m_isSingleGame;
    private bool m_isNaming;
    /// <summary>
    /// Owned emoticon ids without repeats, since AddEmoticon checks Contains before adding.
    /// </summary>
    private List<int> m_kEmoticonList;
    private List<StorageData> m_kStorageDataList;
    public int LogLastRank;
    public bool LogIsSingleGame;
    public int LogGameUserCnt;
    public int LogSpCount;
    private bool m_isEndGame;
    /// <summary>
    /// Starts true. Login replaces it with the reply's isBlockAd value, and a BLOCKADMOB reward
    /// with refId 1 sets it to true.
    /// </summary>
    public bool m_isShowAd;
    /// <summary>
    /// Board refresh interval taken from the LAST_BOARD_REFRESH_SECS constant at login and kept as
    /// a double.
    /// </summary>
    private double m_iMessageBoardTime;
    /// <summary>
    /// Whether the server reports more board pages, from the isNext field of a list update.
    /// </summary>
    public bool m_isNextMessage;
    public bool m_isEventQuestRewardGet;
    public bool m_isStorageRewardGet;
    public List<NoticesData> m_kNotices;
    public int m_iTimeRewardGold;
    /// <summary>
    /// Serial of the post to deny or delete. It must be set before ParseDenyMessage or
    /// ParseDeleteMessage runs, because both ignore their argument and match on this field alone.
    /// </summary>
    public int m_iMessageBoardSrl;
    public int m_iStorageCount;
    public int m_iFriendRequestedCount;
    public bool m_isFriendRequested;
    public bool m_isNoticeGateRoom;
    public string m_strProfile;
    public PrevData m_pPrevData;
    public string m_strServerIp;
    public string m_strResourceServerIp;
    public string m_strResourceName;
    public int m_iBoardDenyExpireDate;
    public int m_iCharacterGachaTicketCnt;
    public int m_iPetGachaTicketCnt;
    public string m_strClientIp;
    public int m_iPetPoint;
    /// <summary>
    /// Ad point total, replaced at login and again by every ad reward reply.
    /// </summary>
    public int m_iAdShowPoint;
    public bool m_isBreakLadderGame;
    public bool m_isCoupon;

	/// <summary>
	/// Calls the ExpTable and ConstManager accessors and SubUtil.SetupCountryProb first, discarding
	/// the results. It then creates every list, so later methods can add to them without null
	/// checks.
	/// </summary>
	public PlayerManager()
	{
        ExpTable.GetInst();
        ConstManager.GetInst();
        SubUtil.SetupCountryProb();
        m_pPrevData = new PrevData();
        m_kEmoticonList = new List<int>();
		m_kModeDataList = new List<ModeData>();
        m_kMessageBoardList = new List<MessageBoard>();
        m_kMyDenyMessageList = new List<MessageBoard>();
        m_kMaxFriendCountList = new List<MaxFriendCount>();
        m_kPageStepList = new List<string>();
        m_kStorageDataList = new List<StorageData>();
        m_kNotices = new List<NoticesData>();

        m_strShowName = "Guest";

        m_isShowAd = true;

        // Both notice flags read PlayerPrefs with a default of 0, so a missing key means false
        // here, while ParseLoginData's fallback uses a default of 1.
        m_isFriendRequested = PlayerPrefs.GetInt("isFriendRequested", 0) == 0 ? false : true;
        m_isNoticeGateRoom = PlayerPrefs.GetInt("isNoticeGateRoom", 0) == 0 ? false : true;

        m_strProfile = string.Empty;
    }

    /// <summary>
    /// Creates the instance on first use. After Destroy, the next call builds a fresh one: the
    /// constructor runs again, all state goes back to its defaults and the two notice flags are
    /// reread from PlayerPrefs.
    /// </summary>
    public static PlayerManager GetInst()
	{
		if(m_pInst == null)
		{
			m_pInst = new PlayerManager();
		}

		return m_pInst;
	}


    public static void Destroy()
    {
        m_pInst = null;
    }

    /// <summary>
    /// Linear scan by message serial that keeps list updates from adding a post twice. With posts
    /// 10 and 12 loaded, serial 12 returns true and 11 returns false.
    /// </summary>
    public bool MessageContainCheck(int messageSrl)
    {
        for(int a=0;a<m_kMessageBoardList.Count;a++)
        {
            if(m_kMessageBoardList[a].m_iMessageSrl == messageSrl)
            {
                return true;
            }
        }

        return false;
    }

    // 국가관련
    #region 국가
    public void ParseNationData(JsonObjectCollection data)
    {
        // Only the exact text success yields a country code; any other status stores the literal
        // none, the same fallback login uses when countryCode is null.
        if(data["status"].GetValue().ToString().Equals("success"))
        {
            m_strNationCode = data["countryCode"].GetValue().ToString();
        }
        else
        {
            m_strNationCode = "none";
        }
    }
    #endregion

    #region 메시지 게시판
    // 메시지 전송 했을때
    public void ParseSendMessage(JsonObjectCollection data)
    {
        // Every post in the reply is appended without a MessageContainCheck call before the list
        // is sorted, and gold is then replaced outright by userGold rather than going through the
        // adder.
        JsonArrayCollection array = (JsonArrayCollection)data["boards"];

        for(int i=0; i<array.Count; i++)
        {
            JsonObjectCollection element = (JsonObjectCollection)array[i];

            MessageBoard message = new MessageBoard();
            message.m_iMessageSrl = int.Parse(element["srl"].GetValue().ToString());
            message.m_iUserSrl = int.Parse(element["userSrl"].GetValue().ToString());
            message.m_strUserName = element["userName"].GetValue().ToString();
            message.m_strMessage = element["memo"].GetValue().ToString();
            message.m_dMessageTime = double.Parse(element["regdate"].GetValue().ToString());
            message.m_isDeny = bool.Parse(element["isDeny"].GetValue().ToString());
            // A null userCountryCode leaves m_strNationCode null rather than none, so readers of a
            // post have to handle null.
            if(element["userCountryCode"].GetValue() != null)
            {
                message.m_strNationCode = element["userCountryCode"].GetValue().ToString();
            }
            else
            {
                message.m_strNationCode = null;
            }
            m_kMessageBoardList.Add(message);
        }

        MessageBoardListSort();

        SetGold(int.Parse(data["userGold"].GetValue().ToString()));

        // Logged after SetGold, so the WriteBoard analytics event carries the new balance.
        Analytics.CustomEvent("WriteBoard", new Dictionary<string, object>
        {
          { "gold", GetGold() }
        });
    }
    // 메시지 차단
    public void ParseDenyMessage(JsonObjectCollection data)
    {
        // Marks only the first post whose serial equals m_iMessageBoardSrl; when none matches,
        // nothing changes.
        for (int i=0;i< GetMessageBoardList().Count;i++)
        {
            if(GetMessageBoardList()[i].m_iMessageSrl == m_iMessageBoardSrl)
            {
                GetMessageBoardList()[i].m_isDeny = true;
                break;
            }
        }
    }
    // 메시지 삭제
    public void ParseDeleteMessage(JsonObjectCollection data)
    {
        // Removes the first match and stops at once, so no read happens at an index that shifted
        // after RemoveAt.
        for(int i=0;i<GetMessageBoardList().Count;i++)
        {
            if(GetMessageBoardList()[i].m_iMessageSrl == m_iMessageBoardSrl)
            {
                GetMessageBoardList().RemoveAt(i);
                break;
            }
        }
    }
    // 메시지 리스트 업데이트
    public void ParseMessageListUpdate(JsonObjectCollection data)
    {
        // Adds only serials that are not already present, so overlapping pages do not duplicate
        // posts; the list is left unsorted here.
        JsonArrayCollection array = (JsonArrayCollection)data["boards"];

        for (int i = 0; i < array.Count; i++)
        {
            JsonObjectCollection element = (JsonObjectCollection)array[i];

            if (!MessageContainCheck(int.Parse(element["srl"].GetValue().ToString())))
            {
                MessageBoard message = new MessageBoard();
                message.m_iMessageSrl = int.Parse(element["srl"].GetValue().ToString());
                message.m_iUserSrl = int.Parse(element["userSrl"].GetValue().ToString());
                message.m_strUserName = element["userName"].GetValue().ToString();
                message.m_strMessage = element["memo"].GetValue().ToString();
                message.m_dMessageTime = double.Parse(element["regdate"].GetValue().ToString());
                message.m_isDeny = bool.Parse(element["isDeny"].GetValue().ToString());
                if (element["userCountryCode"].GetValue() != null)
                {
                    message.m_strNationCode = element["userCountryCode"].GetValue().ToString();
                }
                else
                {
                    message.m_strNationCode = null;
                }
                m_kMessageBoardList.Add(message);
            }
        }

        // Read after the loop, so a null or non-boolean isNext throws from bool.Parse after the
        // posts have already been added.
        m_isNextMessage = bool.Parse(data["isNext"].GetValue().ToString());
    }
    // 마지막 메시지 리스트 업데이트
    public void ParseLastMessageUpdate(JsonObjectCollection data)
    {
        // A null board leaves the update flag unchanged. A new serial is added, the list sorted
        // and the flag set true; a known serial sets the flag false. The flag therefore says
        // whether the last poll brought a new post.
        if(data["board"].GetValue() != null)
        {
            JsonObjectCollection element = (JsonObjectCollection)data["board"];

            if(!MessageContainCheck(int.Parse(element["srl"].GetValue().ToString())))
            {
                MessageBoard message = new MessageBoard();
                message.m_iMessageSrl = int.Parse(element["srl"].GetValue().ToString());
                message.m_iUserSrl = int.Parse(element["userSrl"].GetValue().ToString());
                message.m_strUserName = element["userName"].GetValue().ToString();
                message.m_strMessage = element["memo"].GetValue().ToString();
                message.m_dMessageTime = double.Parse(element["regdate"].GetValue().ToString());
                message.m_isDeny = bool.Parse(element["isDeny"].GetValue().ToString());
                if(element["userCountryCode"].GetValue() != null)
                {
                    message.m_strNationCode = element["userCountryCode"].GetValue().ToString();
                }
                else
                {
                    message.m_strNationCode = null;
                }
                m_kMessageBoardList.Add(message);

                MessageBoardListSort();
                SetLastMessageUpdate(true);
            }
            else
            {
                SetLastMessageUpdate(false);
            }
        }
        else 
        {
            return;
        }
    }
    #endregion
  
    #region 부스트
    // 부스트 사용했을 때
    public void ParseBoostData(JsonObjectCollection data)
    {
        // Writes the new rank point into the mode chosen in UserManager rather than a mode from
        // the reply, so that mode must be set and be a valid index first.
        JsonObjectCollection userHistory = (JsonObjectCollection)data["userHistory"];

        int iGameMode = UserManager.GetInst().m_iGameMode;
        ModeData modeData = m_kModeDataList[iGameMode];
        modeData.m_iTotalScore = int.Parse(userHistory["rankPoint"].GetValue().ToString());
    }
    #endregion



    #region 매치 판단

    /// <summary>
    /// Gold is overwritten with the server's value when a match starts. The rest runs only for
    /// ladder games, recognised by a non-zero game type id.
    /// </summary>
    public void ParseStartMatch(JsonObjectCollection data)
    {
        int iGold = int.Parse(data["userGold"].GetValue().ToString());
        SetGold(iGold);

        if(UserManager.GetInst().m_iGameTypeId != 0)
        {
            // When the reply has no ladderGameRank, the two listed ladder types start from a score
            // of 1000, every other type starts from 0, and the rank is set to 99999999.
            if(data["ladderGameRank"].GetValue() != null)
            {
                JsonObjectCollection personalRankInfo = (JsonObjectCollection)data["ladderGameRank"];
                SeasonManager.GetInst().m_iLastLadderScore = int.Parse(personalRankInfo["score"].GetValue().ToString());
                SeasonManager.GetInst().m_iLastLadderRank = int.Parse(personalRankInfo["rank"].GetValue().ToString());
            }
            else
            {
                if(SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.ARROW_TALENT_TYPE)
                {
                    SeasonManager.GetInst().m_iLastLadderScore = 1000;
                }
                else if(SeasonManager.GetInst().m_eLastLadderGameType == SeasonManager.LadderType.HAS_S_TALENT_TYPE)
                {
                    SeasonManager.GetInst().m_iLastLadderScore = 1000;
                }
                else
                {
                    SeasonManager.GetInst().m_iLastLadderScore = 0;
                }                
                SeasonManager.GetInst().m_iLastLadderRank = 99999999;
            }

            // An ad-started ladder game uses no ticket: it raises the ad count of the first ladder
            // entry whose id matches the ad game. Any other start takes the last game's ticket
            // cost off the season ticket count, and ParsePlayEndData can give that cost back.
            if(SeasonManager.GetInst().m_isAdStart)
            {
                for(int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; ++i)
                {
                    if(SeasonManager.GetInst().m_lLadderGameInfo[i].m_iId == SeasonManager.GetInst().m_pAdStartLadderGame.m_iId)
                    {
                        ++SeasonManager.GetInst().m_lLadderGameInfo[i].m_iAdCount;
                        break;
                    }
                }
            }
            else
            {
                SeasonManager.GetInst().m_iSeasonTicket -= SeasonManager.GetInst().m_iLastSeasonGameTicket;
            }
        }
    }
    #endregion

    #region 게임 종료시 
    public void ParsePlayEndData(JsonObjectCollection data)
    {
        // Gold reaches m_iGold only later. The gap between the server total and local gold goes
        // into the adder, so with 1500 from the server, 1200 locally and nothing pending,
        // GoldAdderCalc later yields 1500.
        int iGold = int.Parse(data["userGold"].GetValue().ToString());
        SetGoldAdder(iGold - m_iGold);

        if(UserManager.GetInst().m_iGameTypeId != 0)
        {
            SeasonManager.GetInst().m_isLadderGameProc = bool.Parse(data["isLadderGameProc"].GetValue().ToString());

            // Gives back the ticket taken in ParseStartMatch when the server reports the ladder
            // game as not processed and the game was not ad-started.
            if(SeasonManager.GetInst().m_isLadderGameProc == false && SeasonManager.GetInst().m_isAdStart == false)
            {
                SeasonManager.GetInst().m_iSeasonTicket += SeasonManager.GetInst().m_iLastSeasonGameTicket;
            }
        }
        else
        {
            // Non-ladder games return full mode statistics. The old grade is computed before the
            // overwrite so the check below can detect a promotion.
            JsonObjectCollection userHistory = (JsonObjectCollection)data["userHistory"];

            int iGameMode = int.Parse(userHistory["mode"].GetValue().ToString());
            int iOldGrade = ExpTable.GetInst().GetGradeByRankPoint(GetTotalScore(iGameMode));
            ModeData modeData = m_kModeDataList[iGameMode];
            modeData.m_iTotalScore = int.Parse(userHistory["rankPoint"].GetValue().ToString());
            modeData.m_iBestScore = int.Parse(userHistory["bestRankPoint"].GetValue().ToString());
            modeData.m_iKillCount = int.Parse(userHistory["killCnt"].GetValue().ToString());
            modeData.m_iLoseCount = int.Parse(userHistory["loseCnt"].GetValue().ToString());
            modeData.m_iWinCount = int.Parse(userHistory["victoryCnt"].GetValue().ToString());
            modeData.m_iPerpectCnt = int.Parse(userHistory["perfectCnt"].GetValue().ToString());
            modeData.m_iTotalDamage = int.Parse(userHistory["attackPoint"].GetValue().ToString());

            // The game-end gold buff flag is cleared and set again only when a GAMEENDGOLD buff
            // exists and server time lies between its start and end dates, both ends included.
            EventManager.GetInst().SetEventGoldBuff(false);
            EventManager.BuffInfo buffInfo = EventManager.GetInst().GetBuffInfo(EventManager.BuffInfo.Type.GAMEENDGOLD);
            if(buffInfo != null)
            {
                if(buffInfo.m_iStartData <= SubUtil.GetServerTime() && buffInfo.m_iEndDate >= SubUtil.GetServerTime())
                {
                    EventManager.GetInst().SetEventGoldBuff(true);
                }
            }

            int iNewGrade = ExpTable.GetInst().GetGradeByRankPoint(GetTotalScore(iGameMode));

            // If GetGradeByRankPoint gives 3 before the update and 4 after, a BadgeLevelUp event
            // is logged with grade:4 and the mode; an equal or lower grade logs nothing.
            if(iNewGrade > iOldGrade)
            {
                Analytics.CustomEvent("BadgeLevelUp", new Dictionary<string, object>
                {
                    { "grade", "grade:" + iNewGrade.ToString() },
                    { "gameMode", "mode:" + iGameMode.ToString() }
                });
            }

            QuestTable.GetInst().LeaderBoarding();

            // The review step follows this mode's wins plus losses. A total of exactly 5 sets
            // reviewStep to 1, and exactly 15 sets it back to 1 only when it is currently 3; other
            // totals leave it alone.
            if (modeData.m_iLoseCount + modeData.m_iWinCount == 5)
            {
                PlayerPrefs.SetInt("reviewStep", 1);
            }
            else if (modeData.m_iLoseCount + modeData.m_iWinCount == 15)
            {
                if (PlayerPrefs.GetInt("reviewStep") == 3)
                {
                    PlayerPrefs.SetInt("reviewStep", 1);
                }
            }
        }
    }

    /// <summary>
    /// Wins plus losses for the mode currently chosen in UserManager; kills and perfects are not
    /// part of the sum.
    /// </summary>
    public int GetTotalGameCount()
    {
        int iGameMode = UserManager.GetInst().m_iGameMode;
        ModeData modeData = m_kModeDataList[iGameMode];

        return modeData.m_iLoseCount + modeData.m_iWinCount; 
    }

    #endregion

    #region 보상 받기 지급
    // 서버 타임 보상 받을 수 있는지 체크
    public bool ParseTimeRewardData(string strJsonData, out int iRewardGold)
    {
        // This overload parses raw JSON text itself and reports failure through its return value.
        // When SubUtil.FailCheckLog flags the reply, the out value stays 0 and no gold is queued.
        // On success the reward is read from the nested data object and queued as pending gold
        // rather than added to m_iGold.
        iRewardGold = 0;

        JsonTextParser parser = new JsonTextParser();
        JsonObjectCollection data = (JsonObjectCollection)parser.Parse(strJsonData);
        if(SubUtil.FailCheckLog(data))
        {
            return false;
        }
        JsonObjectCollection jsonData = (JsonObjectCollection)data["data"];

        iRewardGold = int.Parse(jsonData["rewardGold"].GetValue().ToString());
        SetGoldAdder(iRewardGold);

        return true;
    }
    /// <summary>
    /// Keeps the reward amount in m_iTimeRewardGold and also queues it as pending gold.
    /// </summary>
    public void ParseTimeRewardData(JsonObjectCollection data)
    {
        m_iTimeRewardGold = int.Parse(data["rewardGold"].GetValue().ToString());
        SetGoldAdder(m_iTimeRewardGold);
    }
    // 서버 타임 게임 이용권 보상 받을 수 있는지 체크
    public void ParseTicketRewardData(JsonObjectCollection data)
    {
        // Passes false, so the pending ticket count is replaced by rewardCnt rather than added to;
        // a second call before TicketAdderCalc does not stack.
        SetTicketAdder(int.Parse(data["rewardCnt"].GetValue().ToString()), false);
    }
    // 채널 변경 처리
    public void ParseChangeChannel(JsonObjectCollection data)
    {
        // Only channel type 0 stores its refId as the guest login id; other types change nothing
        // locally.
        JsonObjectCollection channelData = (JsonObjectCollection)data["channel"];
        
        if(int.Parse(channelData["type"].GetValue().ToString()) == 0)
        {
            PlayerPrefs.SetString("guestLocalLoginId", channelData["refId"].GetValue().ToString());
        }
    }
    // 일회성 보상 받았을 때
    public void ParseOnceRewardData(JsonObjectCollection data)
    {
        // Queues the gap between the server's gold and the confirmed local gold. Amounts already
        // pending are not subtracted, so they add on top of that gap.
        int getGold = GetGold();
        int gold = int.Parse(data["userGold"].GetValue().ToString());

        SetGoldAdder(gold - getGold);
    }
    // 일반 보상 받았을 때
    public void ParseRewardData(JsonObjectCollection giftReward)
    {
        // Dispatches one reward object on its type and refId. Currency rewards read their amount
        // from ref: gold and league points go to the pending adders, while gacha tickets and
        // season tickets are added directly. Character and pet unlocks use refId as the id,
        // MULTIPACK recurses into each element of unpacks, and SOULGEM adds one gem to the owned
        // character with that id.
        int type = int.Parse(giftReward["type"].GetValue().ToString());
        int refId = int.Parse(giftReward["refId"].GetValue().ToString());

        if(type == (int)RewardManager.Type.EXCHANGE_ONLY) //재화
        {
            if(refId == (int)RewardManager.ChangeType.GOLD)
            {
                int ref1 = int.Parse(giftReward["ref"].GetValue().ToString());
                SetGoldAdder(ref1);
            }
            else if(refId == (int)RewardManager.ChangeType.LEAGUEPOINT)
            {
                int ref1 = int.Parse(giftReward["ref"].GetValue().ToString());
                SetLeaguePointAdder(ref1);
            }
            else if(refId == (int)RewardManager.ChangeType.CHARACTER_TICKET)
            {
                int ref1 = int.Parse(giftReward["ref"].GetValue().ToString());
                m_iCharacterGachaTicketCnt += ref1;
            }
            else if(refId == (int)RewardManager.ChangeType.PET_TICKET)
            {
                int ref1 = int.Parse(giftReward["ref"].GetValue().ToString());
                m_iPetGachaTicketCnt += ref1;
            }
            else if(refId == (int)RewardManager.ChangeType.TICKET)
            {
                int ref1 = int.Parse(giftReward["ref"].GetValue().ToString());
                SeasonManager.GetInst().m_iSeasonTicket += ref1;
            }
        }
        else if (type == (int)RewardManager.Type.CHARACTON) //캐릭터 언락
        {
            int id = refId;

            CharManager.GetInst().CharUnlockList.Add(id);
            CharManager.GetInst().AddNewChar(id);
        }
        else if(type == (int)RewardManager.Type.PET) //펫 언락
        {
            int id = refId;

            PetManager.GetInst().PetUnlockList.Add(id);
            // Passes 1 as the second argument to AddPetOwn, the same parameter that login fills
            // from a pet's level.
            PetManager.GetInst().AddPetOwn(id, 1);
        }
        else if (type == (int)RewardManager.Type.BLOCKADMOB)
        {
            int id = refId;

            // Only refId 1 changes the ad flag, setting m_isShowAd to true; other ids have no
            // effect.
            if(id == 1)
            {
                m_isShowAd = true;
            }
        }
        else if(type == (int)RewardManager.Type.PACKAGEMARKETREWARD)
        {
            // Looks up package rewards by id in MarketManager; among the reward kinds checked, an
            // emoticon is added through AddEmoticon, so one already owned is ignored.
            for(int i=0;i< MarketManager.GetInst().m_lPackageItemReward.Count;i++)
            {
                if(refId == MarketManager.GetInst().m_lPackageItemReward[i].m_iId)
                {
                    int iType = MarketManager.GetInst().m_lPackageItemReward[i].m_iRewardType;
                    int iRefId = MarketManager.GetInst().m_lPackageItemReward[i].m_iRewardRefId;
                    string strCount = MarketManager.GetInst().m_lPackageItemReward[i].m_iRewardRef;

                    if(iType == (int)RewardManager.Type.EXCHANGE_ONLY)
                    {
                        
                    }
                    else if (iType == (int)RewardManager.Type.CHARACTON)
                    {
                        
                    }
                    else if (iType == (int)RewardManager.Type.PET)
                    {
                        
                    }
                    else if (iType == (int)RewardManager.Type.EMOTICON)
                    {
                        AddEmoticon(iRefId);
                    }
                    else if(iType == (int)RewardManager.Type.SOULGEM)
                    {
                        
                    }
                }
            }
        }
        else if(type == (int)RewardManager.Type.MULTIPACK)
        {
            // A MULTIPACK without unpacks grants nothing. Each unpacked object goes through this
            // same method, so nested packs unpack recursively.
            if(giftReward["unpacks"].GetValue() != null)
            {
                JsonArrayCollection list = (JsonArrayCollection)giftReward["unpacks"];

                for(int i = 0; i < list.Count; ++i)
                {
                    JsonObjectCollection data = (JsonObjectCollection)list[i];

                    ParseRewardData(data);
                }
            }
        }
        else if(type == (int)RewardManager.Type.EMOTICON)
        {
        }
        else if(type == (int)RewardManager.Type.LADDERTICKETSHORTAGE)
        {
        }
        else if(type == (int)RewardManager.Type.SOULGEM)
        {
            // Adds exactly one soul gem whatever the ref field holds; GetCharacterOwn has to
            // return a character for refId.
            CharManager.GetInst().GetCharacterOwn(refId).SetSoulGemCnt(CharManager.GetInst().GetCharacterOwn(refId).GetSoulGemCnt() + 1);
        }

    }

    // 쿠폰 등록시 
    public void ParseCouponData(JsonObjectCollection data)
    {
        // Coupon claims and storage claims share the reward path: each unwraps the reward object
        // and hands it to ParseRewardData.
        JsonObjectCollection jsonRewardData = (JsonObjectCollection)data["reward"];
        ParseRewardData(jsonRewardData);
    }

    public void ParseQuestData(JsonObjectCollection data)
    {
        // For each cleared quest id, every hidden quest reward with the same id is rebuilt as a
        // small JSON object with type, refId and ref, then granted through ParseRewardData under
        // the same rules as server rewards. For example, a match with an EXCHANGE_ONLY reward
        // whose refId is GOLD and whose ref is 100 adds 100 to the pending gold.
        if(data["clearQuestCsvIds"] != null)
        {
            JsonArrayCollection csvQuestId = (JsonArrayCollection)data["clearQuestCsvIds"];

            for(int i=0;i< csvQuestId.Count;i++)
            {
                int id = int.Parse(csvQuestId[i].GetValue().ToString());

                for(int j=0;j< HiddenConditionManager.GetInst().m_lHiddenQuestRewardList.Count;j++)
                {
                    if(id == HiddenConditionManager.GetInst().m_lHiddenQuestRewardList[j].m_iId)
                    {
                        int rewardType = HiddenConditionManager.GetInst().m_lHiddenQuestRewardList[j].m_iRewardType;
                        int rewardRefId = HiddenConditionManager.GetInst().m_lHiddenQuestRewardList[j].m_iRewardRefId;
                        int rewardRef = HiddenConditionManager.GetInst().m_lHiddenQuestRewardList[j].m_iRewardRef;

                        JsonObjectCollection data2 = new JsonObjectCollection();
                        data2.Add(new JsonNumericValue("type", rewardType));
                        data2.Add(new JsonNumericValue("refId", rewardRefId));
                        data2.Add(new JsonNumericValue("ref", rewardRef));
                        ParseRewardData(data2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the gift count and asks the slobby_sceneMaker component on the SceneMaker object to
    /// refresh its gift button; the friend request count below does the same for the friend button.
    /// </summary>
    public void ParseStorageCountData(JsonObjectCollection data)
    {
        m_iStorageCount = int.Parse(data["giftCnt"].GetValue().ToString());

        slobby_sceneMaker merInst = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        if(merInst != null) merInst.RefreshGiftBtn();
    }

    public void ParseFriendRequestedCountData(JsonObjectCollection data)
    {
        m_iFriendRequestedCount = int.Parse(data["friendRequestedCnt"].GetValue().ToString());

        slobby_sceneMaker merInst = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
        if(merInst != null) merInst.RefreshFriendBtn();
    }

    // 보관함에서 아이템 수령했을때
    public void ParseStorageRewardData(JsonObjectCollection data)
    {
        JsonObjectCollection jsonRewardData = (JsonObjectCollection)data["reward"];
        ParseRewardData(jsonRewardData);
    }

    // 보관함에서 보상 정보 받았을때
    public void ParseStorageData(JsonObjectCollection data)
    {
        // Rebuilds the whole gift list, clearing it first. memo, sendUserName and rewardRef have
        // fallbacks, but the other fields must be present and numeric, or int.Parse throws partway
        // and leaves the list partly rebuilt.
        JsonArrayCollection giftList = (JsonArrayCollection)data["gifts"];

        m_kStorageDataList.Clear();

        foreach(JsonObjectCollection element in giftList)
        {
            StorageData newData = new StorageData();

            newData.m_iSrl = int.Parse(element["srl"].GetValue().ToString());
            newData.m_iGetUserSrl = int.Parse(element["userSrl"].GetValue().ToString());
            newData.m_iSendUserSrl = int.Parse(element["sendUserSrl"].GetValue().ToString());
            
            if(element["memo"].GetValue() != null)
            {
                newData.m_strMemo = element["memo"].GetValue().ToString();
            }
            else
            {
                newData.m_strMemo = string.Empty;
            }

            newData.m_iStorageType = int.Parse(element["rewardType"].GetValue().ToString());
            newData.m_iStorageRefId = int.Parse(element["rewardRefId"].GetValue().ToString());

            if(element["rewardRef"].GetValue() != null)
            {
                newData.m_iStorageValue = int.Parse(element["rewardRef"].GetValue().ToString());
            }
            else
            {
                newData.m_iStorageValue = 0;
            }

            newData.m_iExpireDate = int.Parse(element["expireDate"].GetValue().ToString());
            newData.m_iRegDate = int.Parse(element["regdate"].GetValue().ToString());

            if(element["sendUserName"].GetValue() != null)
            {
                newData.m_strSendUserName = element["sendUserName"].GetValue().ToString();
            }
            else
            {
                newData.m_strSendUserName = string.Empty;
            }
            
            m_kStorageDataList.Add(newData);
        }
    }

    // 광고 보고 보상 받았을때
    public void ParseAdRewardData(JsonObjectCollection data)
    {
        // Gold from the nested user object is queued as a difference from m_iGold, while the ad
        // point total is replaced.
        JsonObjectCollection userData = (JsonObjectCollection)data["user"];

        int iGold = int.Parse(userData["gold"].GetValue().ToString());
        SetGoldAdder(iGold - m_iGold);

        m_iAdShowPoint = int.Parse(userData["adPoint"].GetValue().ToString());
    }
    #endregion

    #region 리소스 csv 다운
    // 데이터 다운 수신시 
    public bool ParseCsvData(JsonObjectCollection data, out JsonObjectCollection resourceUpdate)
    {
        // 다운받을 리소스가 없다면
        if(data["resourceUpdate"].GetValue() == null)
        {
            // 리소스 CSV 를 초기화 하자
            GameInfoManager.GetInst().CsvInitGameInfo();
            
            // 데이터 다운 성공
            resourceUpdate = null;
            return true;
        }

        // 데이터 다운 : success 가 아니라면 csv 를 따로 다운받아야 하니 resource 정보를 인자에 뽑아준다.
        resourceUpdate = (JsonObjectCollection)data["resourceUpdate"];

        // 데이터 다운 실패
        return false;
    }
    #endregion

    //15. 로그인 관련

    public void ParseLoginData(JsonObjectCollection data)
    {
        // Login fills this object and several other managers from one reply, and other managers'
        // lists are appended to rather than cleared, so a second call adds friends, modes and
        // quests again. The first step records server time minus local time since startup,
        // truncated to whole units: a server time of 1000000 with the clock at 50.7 gives 999950.
        SubUtil.m_iSCDeltaTime = int.Parse(data["time"].GetValue().ToString()) - (int)Time.realtimeSinceStartup;

        m_strTicket = data["ticket"].GetValue().ToString();

        JsonObjectCollection jsonUser = (JsonObjectCollection)data["user"];

        m_iGold = int.Parse(jsonUser["gold"].GetValue().ToString());
        m_iLeaguePoint = int.Parse(jsonUser["leaguePoint"].GetValue().ToString());
        m_strShowName = jsonUser["name"].GetValue().ToString();

        // The value is compared with the exact text True, so any other text, lower-case true
        // included, yields false.
        m_isNaming = jsonUser["isNaming"].GetValue().ToString() == "True" ? true : false;

        m_strId = jsonUser["srl"].GetValue().ToString();
        m_strChannelId = jsonUser["channelRefId"].GetValue().ToString();
        m_iPetPoint = int.Parse(jsonUser["petPoint"].GetValue().ToString());
        m_iAdShowPoint = int.Parse(jsonUser["adPoint"].GetValue().ToString());
        SeasonManager.GetInst().m_iSeasonTicket = int.Parse(jsonUser["ladderGameTicketCnt"].GetValue().ToString());
        
        // Optional fields here and below, such as this expiry, the recommend code, the profile and
        // the board deny expiry, become 0 or an empty string when the reply holds null.
        if(jsonUser["dailyCharacterGachaTicketExpireDate"].GetValue() != null)
        {
            MarketManager.GetInst().m_iDailyCharGachaEndDate = int.Parse(jsonUser["dailyCharacterGachaTicketExpireDate"].GetValue().ToString());
        }
        else
        {
            MarketManager.GetInst().m_iDailyCharGachaEndDate = 0;
        }

        if (jsonUser["code"].GetValue() != null)
        {
            m_strRecommendCode = jsonUser["code"].GetValue().ToString();
        }
        else
        {
            m_strRecommendCode = string.Empty;
        }
        m_iRecommendCount = int.Parse(jsonUser["recommendedCnt"].GetValue().ToString());
        m_isBreakLadderGame = bool.Parse(data["isBreakLadderGame"].GetValue().ToString());
        if (jsonUser["profile"].GetValue() != null)
        {
            m_strProfile = jsonUser["profile"].GetValue().ToString();
        }
        else
        {
            m_strProfile = string.Empty;
        }

        // m_isShowAd takes the isBlockAd value unchanged.
        m_isShowAd = bool.Parse(jsonUser["isBlockAd"].GetValue().ToString());

        // The friend request flag comes from the server when present; otherwise PlayerPrefs is
        // read with a default of 1, so it is on when neither source has a value. The result is
        // written back as 1 or 0 so the constructor reads it next time, and the gate room notice
        // flag below follows the same steps.
        if(jsonUser["isFriendRequested"].GetValue() != null)
        {
            m_isFriendRequested = bool.Parse(jsonUser["isFriendRequested"].GetValue().ToString());
        }
        else
        {
            m_isFriendRequested = PlayerPrefs.GetInt("isFriendRequested", 1) == 1 ? true : false;
        }

        if (m_isFriendRequested)
        {
            PlayerPrefs.SetInt("isFriendRequested", 1);
        }
        else
        {
            PlayerPrefs.SetInt("isFriendRequested", 0);
        }

        if (jsonUser["isNoticeGateRoom"].GetValue() != null)
        {
            m_isNoticeGateRoom = bool.Parse(jsonUser["isNoticeGateRoom"].GetValue().ToString());
        }
        else
        {
            m_isNoticeGateRoom = PlayerPrefs.GetInt("isNoticeGateRoom", 1) == 1 ? true : false;
        }

        if (m_isNoticeGateRoom)
        {
            PlayerPrefs.SetInt("isNoticeGateRoom", 1);
        }
        else
        {
            PlayerPrefs.SetInt("isNoticeGateRoom", 0);
        }

        // A null previous season rank is stored as 0.
        if (data["championLeaguePrevSeasonRank"].GetValue() != null)
        { 
            SeasonManager.GetInst().m_iMyPastSeasonRank = int.Parse(data["championLeaguePrevSeasonRank"].GetValue().ToString());
        }
        else
        {
            SeasonManager.GetInst().m_iMyPastSeasonRank = 0;
        }

        // Friend serials are appended to FriendManager's list without clearing it first.
        JsonArrayCollection friendUserSrlList = (JsonArrayCollection)data["friendUserSrls"];
        for(int i =0; i<friendUserSrlList.Count;i++)
        {
            FriendManager.FriendsInfo fInfo = new FriendManager.FriendsInfo();
            fInfo.m_iFriendUserSrl = int.Parse(friendUserSrlList[i].GetValue().ToString());
            FriendManager.GetInst().GetFriendsList().Add(fInfo);
        }

        //최대 친구 수
        FriendManager.GetInst().m_iMaxFriendCount = int.Parse(jsonUser["maxFriendCnt"].GetValue().ToString());


        if(jsonUser["countryCode"].GetValue() != null)
        {
            m_strNationCode = jsonUser["countryCode"].GetValue().ToString();
        }
        else
        {
            m_strNationCode = "none";
        }

        // One zeroed ModeData is created for each mode below RANK_MODE_TYPE.CONTINUENTAL_WAR, then
        // each history entry overwrites the entry at its own mode index. A mode value outside that
        // range throws, and modes with no history keep zeros.
        JsonArrayCollection userHistory = (JsonArrayCollection)data["userHistories"];
        if(userHistory != null)
        {
            for(int j =0;j< (int)RANK_MODE_TYPE.CONTINUENTAL_WAR; j++)
            {
                ModeData newMode = new ModeData();
                newMode.m_iTotalScore = 0;
                newMode.m_iBestScore = 0;
                newMode.m_iKillCount = 0;
                newMode.m_iWinCount = 0;
                newMode.m_iLoseCount = 0;
                newMode.m_iTotalDamage = 0;
                newMode.m_iPerpectCnt = 0;

                m_kModeDataList.Add(newMode);
            }

            for (int i = 0; i < userHistory.Count; i++)
            {
                JsonObjectCollection each = (JsonObjectCollection)userHistory[i];

                int iGameMode = int.Parse(each["mode"].GetValue().ToString());
                ModeData modeData = m_kModeDataList[iGameMode];
                modeData.m_iTotalScore = int.Parse(each["rankPoint"].GetValue().ToString());
                modeData.m_iBestScore = int.Parse(each["bestRankPoint"].GetValue().ToString());
                modeData.m_iKillCount = int.Parse(each["killCnt"].GetValue().ToString());
                modeData.m_iWinCount = int.Parse(each["victoryCnt"].GetValue().ToString());
                modeData.m_iLoseCount = int.Parse(each["loseCnt"].GetValue().ToString());
                modeData.m_iPerpectCnt = int.Parse(each["perfectCnt"].GetValue().ToString());
                modeData.m_iTotalDamage = int.Parse(each["attackPoint"].GetValue().ToString());
            }
        }

        // The ladder ticket reward time may be null and then becomes 0; the other reward timers
        // and counts must be present.
        m_iTimeRewardTime = int.Parse(jsonUser["timeRewardTime"].GetValue().ToString());
        m_iTimeRewardCnt = int.Parse(jsonUser["timeRewardCnt"].GetValue().ToString());

        if(jsonUser["timeLadderGameTicketRewardTime"].GetValue() != null)
        {
            m_iTicketRewardTime = int.Parse(jsonUser["timeLadderGameTicketRewardTime"].GetValue().ToString());
        }
        else
        {
            m_iTicketRewardTime = 0;
        }

        m_iTicketRewardCnt = int.Parse(jsonUser["timeLadderGameTicketRewardCnt"].GetValue().ToString());
        m_iAdRewardTime = int.Parse(jsonUser["adRewardTime"].GetValue().ToString());
        CharManager.GetInst().SetCharGachaCount(int.Parse(jsonUser["characterGachaCnt"].GetValue().ToString()));

        if(jsonUser["boardDenyExpireDate"].GetValue() != null)
        {
            m_iBoardDenyExpireDate = int.Parse(jsonUser["boardDenyExpireDate"].GetValue().ToString());
        }
        else
        {
            m_iBoardDenyExpireDate = 0;
        }

        // For each owned character, InitCharacters runs before any GetCharacterOwn call so that
        // the character exists. Skill slots 0 through maxSkillCnt - 1 are then opened, and slots 0
        // to 2 are equipped from skill1CsvId to skill3CsvId where present. For example,
        // maxSkillCnt 2 opens slots 0 and 1.
        JsonArrayCollection charList = (JsonArrayCollection)data["characters"];
        if(charList != null)
        {
            for (int i = 0; i < charList.Count; i++)
            {
                JsonObjectCollection character = (JsonObjectCollection)charList[i];

                int iCharId = int.Parse(character["characterCsvId"].GetValue().ToString());
                int iSoulCnt = int.Parse(character["soulgemCnt"].GetValue().ToString());

                CharManager.GetInst().InitCharacters(iCharId);
                CharManager.GetInst().GetCharacterOwn(iCharId).SetSoulGemCnt(iSoulCnt);

                int iMaxSkillCnt = int.Parse(character["maxSkillCnt"].GetValue().ToString());
                for(int j = 0; j < iMaxSkillCnt; ++j)
                {
                    CharManager.GetInst().GetCharacterOwn(iCharId).OpenSkillSlot(j);
                }

                if(character["skill1CsvId"].GetValue() != null)
                {
                    CharManager.GetInst().GetCharacterOwn(iCharId).EquipSkill(0, SkillManager.GetInst().GetSkill(int.Parse(character["skill1CsvId"].GetValue().ToString())));
                }

                if(character["skill2CsvId"].GetValue() != null)
                {
                    CharManager.GetInst().GetCharacterOwn(iCharId).EquipSkill(1, SkillManager.GetInst().GetSkill(int.Parse(character["skill2CsvId"].GetValue().ToString())));
                }

                if(character["skill3CsvId"].GetValue() != null)
                {
                    CharManager.GetInst().GetCharacterOwn(iCharId).EquipSkill(2, SkillManager.GetInst().GetSkill(int.Parse(character["skill3CsvId"].GetValue().ToString())));
                }
            }
        }

        // The mounted character is set only after every owned character has been initialised.
        CharManager.GetInst().SetCurCharacter(int.Parse(jsonUser["mountCharacterCsvId"].GetValue().ToString()));

        // Each pack becomes an EventQuest whose quests all start with progress 0 and no reward
        // taken. Each EventQuest is appended to EventQuestManager's list.
        JsonArrayCollection eventIngameQuestPacks = (JsonArrayCollection)data["eventIngameQuestPacks"];

        if(eventIngameQuestPacks != null)
        {
            for(int i = 0; i < eventIngameQuestPacks.Count; ++i)
            {
                JsonObjectCollection eventQuestPack = (JsonObjectCollection)eventIngameQuestPacks[i];

                EventQuestManager.EventQuest newEventQuest = new EventQuestManager.EventQuest();

                newEventQuest.m_iEventId = int.Parse(eventQuestPack["id"].GetValue().ToString());
                newEventQuest.m_iStartDate = int.Parse(eventQuestPack["startDate"].GetValue().ToString());
                newEventQuest.m_iEndDate = int.Parse(eventQuestPack["endDate"].GetValue().ToString());

                JsonObjectCollection _eventIngameQuestList = (JsonObjectCollection)eventQuestPack["quests"];

                if(_eventIngameQuestList != null)
                {
                    newEventQuest.m_lEventQuestList = new List<EventQuestManager.EventQuestList>();

                    for(int j = 0; j < _eventIngameQuestList.Count; ++j)
                    {
                        JsonObjectCollection questList = (JsonObjectCollection)_eventIngameQuestList[j];

                        EventQuestManager.EventQuestList newQuestList = new EventQuestManager.EventQuestList();

                        newQuestList.m_iEventId = int.Parse(questList["packId"].GetValue().ToString());
                        newQuestList.m_iQuestId = int.Parse(questList["subId"].GetValue().ToString());
                        newQuestList.m_iCharacterId = int.Parse(questList["characterCsvId"].GetValue().ToString());
                        newQuestList.m_iConditionType = int.Parse(questList["conType"].GetValue().ToString());
                        newQuestList.m_iConditionRef = int.Parse(questList["conRef"].GetValue().ToString());
                        newQuestList.m_iConditionCnt = int.Parse(questList["conCnt"].GetValue().ToString());
                        newQuestList.m_iConditionProgress = 0;
                        newQuestList.m_iRewardType = int.Parse(questList["rewardType"].GetValue().ToString());
                        newQuestList.m_iRewardRefId = int.Parse(questList["rewardRefId"].GetValue().ToString());

                        // A rewardRef that is null or the empty string becomes 0 instead of
                        // reaching int.Parse.
                        if(questList["rewardRef"].GetValue() == null || questList["rewardRef"].GetValue().ToString().Equals(string.Empty))
                        {
                            newQuestList.m_iRewardRef = 0;
                        }
                        else
                        {
                            newQuestList.m_iRewardRef = int.Parse(questList["rewardRef"].GetValue().ToString());
                        }

                        newQuestList.m_isReward = false;

                        newEventQuest.m_lEventQuestList.Add(newQuestList);
                    }
                }

                JsonArrayCollection questProgresses = (JsonArrayCollection)eventQuestPack["questProgresses"];

                if(questProgresses != null)
                {
                    for(int j = 0; j < questProgresses.Count; ++j)
                    {
                        JsonObjectCollection questProgress = (JsonObjectCollection)questProgresses[j];

                        // Each progress entry updates the first quest with the same subId and then
                        // stops; an entry whose subId matches no quest is ignored.
                        for (int k = 0; k < newEventQuest.m_lEventQuestList.Count; ++k)
                        {
                            if(int.Parse(questProgress["subId"].GetValue().ToString()) == newEventQuest.m_lEventQuestList[k].m_iQuestId)
                            {
                                newEventQuest.m_lEventQuestList[k].m_iConditionProgress = int.Parse(questProgress["progress"].GetValue().ToString());
                                newEventQuest.m_lEventQuestList[k].m_isReward = bool.Parse(questProgress["isReward"].GetValue().ToString());
                                break;
                            }
                        }
                    }
                }

                EventQuestManager.GetInst().GetEventQuestList().Add(newEventQuest);
            }
        }


        JsonArrayCollection emoticonCsvIds = (JsonArrayCollection)data["emoticonCsvIds"];
        // NORMAL and GG are added before the owned emoticons. AddEmoticon drops repeats, so a
        // server list that also contains them adds nothing extra.
        AddEmoticon((int)EMOTICON_TYPE.NORMAL);
        AddEmoticon((int)EMOTICON_TYPE.GG);
        if(emoticonCsvIds != null)
        {
            for(int i =0;i<emoticonCsvIds.Count;i++)
            {
                AddEmoticon(int.Parse(emoticonCsvIds[i].GetValue().ToString()));
            }
        }

        JsonArrayCollection notices = (JsonArrayCollection)data["notices"];
        if(notices != null)
        {
            for(int i=0;i<notices.Count;i++)
            {
                JsonObjectCollection noticeObject = (JsonObjectCollection)notices[i];
                NoticesData newNoticeData = new NoticesData();
                
                // A notice with a null or empty file is skipped entirely, whatever its link holds.
                if(noticeObject["file"].GetValue() != null && !noticeObject["file"].GetValue().ToString().Equals(string.Empty))
                {
                    newNoticeData.m_strFile = noticeObject["file"].GetValue().ToString();

                    if(noticeObject["link"].GetValue() != null)
                    {
                        newNoticeData.m_strLink = noticeObject["link"].GetValue().ToString();
                    }
                    else
                    {
                        newNoticeData.m_strLink = string.Empty;
                    }

                    m_kNotices.Add(newNoticeData);
                }                
            }
        }

        // Pets are added with their level. The mounted pet below is set only when mountPetCsvId is
        // present; otherwise the current pet is left as it was.
        if(data["pets"].GetValue() != null)
        {
            JsonArrayCollection CsvPets = (JsonArrayCollection)data["pets"];

            if(CsvPets != null)
            {
                for(int i = 0; i < CsvPets.Count; i++)
                {
                    JsonObjectCollection petInfo = (JsonObjectCollection)CsvPets[i];

                    int iPetId = int.Parse(petInfo["petCsvId"].GetValue().ToString());
                    int iPetGrade = int.Parse(petInfo["level"].GetValue().ToString());

                    PetManager.GetInst().AddPetOwn(iPetId, iPetGrade);
                }
            }
        }

        if(jsonUser["mountPetCsvId"].GetValue() != null)
        {
            PetManager.GetInst().SetCurPet(int.Parse(jsonUser["mountPetCsvId"].GetValue().ToString()));
        }

        // The latest post is added without a duplicate check and the list is sorted.
        if(data["lastBoard"].GetValue() != null)
        { 
            JsonObjectCollection lastBoard = (JsonObjectCollection)data["lastBoard"];

            MessageBoard message = new MessageBoard();
            message.m_iMessageSrl = int.Parse(lastBoard["srl"].GetValue().ToString());
            message.m_iUserSrl = int.Parse(lastBoard["userSrl"].GetValue().ToString());
            message.m_strUserName = lastBoard["userName"].GetValue().ToString();
            message.m_strMessage = lastBoard["memo"].GetValue().ToString();
            message.m_dMessageTime = double.Parse(lastBoard["regdate"].GetValue().ToString());
            message.m_isDeny = bool.Parse(lastBoard["isDeny"].GetValue().ToString());
            if(lastBoard["userCountryCode"].GetValue() != null)
            {
                message.m_strNationCode = lastBoard["userCountryCode"].GetValue().ToString();
            }
            else
            {
                message.m_strNationCode = null;
            }
            m_kMessageBoardList.Add(message);

            MessageBoardListSort();         
        }

        // The refresh interval, the last update time and both board flags are set whether or not a
        // lastBoard was present; double.Parse throws if the LAST_BOARD_REFRESH_SECS constant is
        // not numeric.
        SetMessageBoardUpdateTime(double.Parse(ConstManager.GetInst().GetConstValue("LAST_BOARD_REFRESH_SECS")));
        SetLastMessageBoardUpdateTime(SubUtil.GetServerTime());
        SetLastMessageUpdate(true);
        SetFirstOpenAllMessageBoard(true);

        // 채널 refId update
        if (int.Parse(jsonUser["channelType"].GetValue().ToString()) == (int)AUTHTYPE.DEVICE)
        {
            // Device logins save the channel id under guestLocalLoginId and EDITOR_IOS logins
            // under iosLocalLoginId; other channel types save nothing.
            PlayerPrefs.SetString("guestLocalLoginId", m_strChannelId);
        }
        else if (int.Parse(jsonUser["channelType"].GetValue().ToString()) == (int)AUTHTYPE.EDITOR_IOS)
        {
            PlayerPrefs.SetString("iosLocalLoginId", m_strChannelId);
        }

        m_iCharacterGachaTicketCnt = int.Parse(jsonUser["characterGachaTicketCnt"].GetValue().ToString());
        m_iPetGachaTicketCnt = int.Parse(jsonUser["petGachaTicketCnt"].GetValue().ToString());

        // 광고 마켓 정보 받기
        JsonArrayCollection marketAds = (JsonArrayCollection)data["marketAds"];
        // On the first ad entry, every market item that does not match is zeroed, and later
        // entries set only their own match, so the loop acts as reset then fill. With items A, B
        // and C and ads for B and C, the first pass zeroes A and C and sets B, and the second sets
        // C. An empty marketAds resets nothing.
        for(int i=0;i<marketAds.Count;i++)
        {
            JsonObjectCollection marketData = (JsonObjectCollection)marketAds[i];

            foreach(KeyValuePair<int, MarketItem> element in MarketManager.GetInst().m_dMarketItemList)
            {
                if(element.Key == int.Parse(marketData["marketCsvId"].GetValue().ToString()))
                {
                    element.Value.m_iLastShowCnt = int.Parse(marketData["cnt"].GetValue().ToString());
                    element.Value.m_iLastShowTime = int.Parse(marketData["regdate"].GetValue().ToString());
                }
                else if(i == 0)
                {
                    element.Value.m_iLastShowCnt = 0;
                    element.Value.m_iLastShowTime = 0;
                }
            }
        }

        // Each kick limit count is refilled from its constant once the stored stamp is more than
        // 86400 behind the server time, and the stamp moves to the current server time. A missing
        // stamp reads as 0.
        if(SubUtil.GetServerTime() - PlayerPrefs.GetInt("RoomMasterKickLimitTime", 0) > 86400)
        {
            PlayerPrefs.SetInt("RoomMasterKickLimitTime", SubUtil.GetServerTime());
            PlayerPrefs.SetInt("RoomMasterKickLimitCount", int.Parse(ConstManager.GetInst().GetConstValue("ROOM_MASTER_KICK_LIMIT_COUNT")));
        }

        if(SubUtil.GetServerTime() - PlayerPrefs.GetInt("RoomMasterKickVoteLimitTime", 0) > 86400)
        {
            PlayerPrefs.SetInt("RoomMasterKickVoteLimitTime", SubUtil.GetServerTime());
            PlayerPrefs.SetInt("RoomMasterKickVoteLimitCount", int.Parse(ConstManager.GetInst().GetConstValue("ROOM_MASTER_KICK_VOTE_LIMIT_COUNT")));
        }

        // The local User is created last from the id and name above; SetNick depends on it
        // existing.
        User user = new User();
        user.m_isReady = false;
        user.m_strUniqueId = m_strId;
        user.m_strName = m_strShowName;

        UserManager.GetInst().m_pMe = user;
    }

    public void ParseGateServer(JsonObjectCollection data)
    {
        if(data["gateServer"].GetValue() != null)
        {
            // Splits at colons and keeps the first two parts, so name:9000 gives host name and
            // port 9000, both as strings. A null gateServer clears both.
            string[] tempGateServer = data["gateServer"].GetValue().ToString().Split(':');
            GateServer.GetInst().m_strGateServerDns = tempGateServer[0];
            GateServer.GetInst().m_strGateServerPort = tempGateServer[1];
        }
        else
        {
            GateServer.GetInst().m_strGateServerDns = string.Empty;
            GateServer.GetInst().m_strGateServerPort = string.Empty;
        }
    }

    public void ParseMyInfo(JsonObjectCollection data)
    {

    }

    public void ParsePrevInfo(JsonObjectCollection data)
    {
        // Overwrites the shared m_pPrevData object in place, so any holder of that reference sees
        // the new values.
        JsonObjectCollection tempData = (JsonObjectCollection)data["findUser"];

        m_pPrevData.m_iSrl = int.Parse(tempData["srl"].GetValue().ToString());
        m_pPrevData.m_strName = tempData["name"].GetValue().ToString();
        m_pPrevData.m_iGold = int.Parse(tempData["gold"].GetValue().ToString());
        m_pPrevData.m_iLeaguePoint = int.Parse(tempData["leaguePoint"].GetValue().ToString());

        if(tempData["maxRankPoint"].GetValue() != null)
        {
            m_pPrevData.m_iRankPoint = int.Parse(tempData["maxRankPoint"].GetValue().ToString());
        }
        else
        {
            m_pPrevData.m_iRankPoint = 0;
        }
        m_pPrevData.m_iCharCount = int.Parse(tempData["characterCnt"].GetValue().ToString());
    }

    /// <summary>
    /// Updates both the stored name and UserManager's local User, which exists only after
    /// ParseLoginData.
    /// </summary>
    public void SetNick(string strNick)
    {
        m_strShowName = strNick;
        UserManager.GetInst().m_pMe.m_strName = strNick;
    }

    public int GetLastTimeRewardTime()
    {
        return m_iTimeRewardTime;
    }

    public int GetLastTicketRewardTime()
    {
        return m_iTicketRewardTime;
    }

    public bool IsNaming()
    {
        return m_isNaming;
    }

    public void SetIsNaming(bool bValue)
    {
        m_isNaming = bValue;
    }

    public void SetLastTimeRewardTime(int iTime)
    {
        m_iTimeRewardTime = iTime;
    }

    public void SetLastTicketRewardTime(int iTime)
    {
        m_iTicketRewardTime = iTime;
    }

    public int GetLastAdRewardTime()
    {
        return m_iAdRewardTime;
    }

    public void SetLastAdRewardTime(int iTime)
    {
        m_iAdRewardTime = iTime;
    }

    public void SetMessageBoardUpdateTime(double iTime)
    {
        m_iMessageBoardTime = iTime;
    }

    public double GetMessageBoardUpdateTime()
    {
        return m_iMessageBoardTime;
    }

    /// <summary>
    /// Backed by m_iMessageBoardRewardTime, which login sets to the server time.
    /// </summary>
    public int GetLastMessageBoardUpdateTime()
    {
        return m_iMessageBoardRewardTime;
    }

    public void SetLastMessageBoardUpdateTime(int iTime)
    {
        m_iMessageBoardRewardTime = iTime;
    }

    public bool GetLastMessageUpdate()
    {
        return m_isMessageBoardLastUpdate;
    }

    public void SetLastMessageUpdate(bool isUpdate)
    {
        m_isMessageBoardLastUpdate = isUpdate;
    }

    public bool GetFirstOpenAllMessageBoard()
    {
        return m_isFirstAllMessageBoardOpen;
    }

    public void SetFirstOpenAllMessageBoard(bool isFirst)
    {
        m_isFirstAllMessageBoardOpen = isFirst;
    }

    public void SetTimeRewardCnt(int iValue)
    {
        m_iTimeRewardCnt = iValue;
    }

    public void SetTicketRewardCnt(int iValue)
    {
        m_iTicketRewardCnt = iValue;
    }

    public int GetTimeRewardCnt()
    {
        return m_iTimeRewardCnt;
    }

    public int GetTicketRewardCnt()
    {
        return m_iTicketRewardCnt;
    }

    /// <summary>
    /// This getter and the score accessors below index m_kModeDataList directly, so a mode outside
    /// the list built at login throws ArgumentOutOfRangeException.
    /// </summary>
    public int GetKillCount(int iMode)
    {
        ModeData modeData = m_kModeDataList[iMode];

        return modeData.m_iKillCount;
    }

    public void AddEmoticon(int iId)
    {
        if (!m_kEmoticonList.Contains(iId))
        {
            m_kEmoticonList.Add(iId);
        }
    }

    /// <summary>
    /// True when the refId of every market item of type EMOTICON is owned; with no emoticon items
    /// in the market it also returns true.
    /// </summary>
    public bool HasAllEmoticon()
    {
        foreach(var pair in MarketManager.GetInst().GetMarketItemInfoMap())
        {
            if(pair.Value.GetItemType() == (int)Market_Type.EMOTICON)
            {
                if(!m_kEmoticonList.Contains(pair.Value.GetRefId()))
                {
                    return false;                    
                }
            }
        }

        return true;
    }

    public bool HasEmoticon(int iId)
    {
        if (m_kEmoticonList.Contains(iId))
        {
            return true;
        }

        return false;
    }



    public void SetLeaguePoint(int point)
    {
        m_iLeaguePoint = point;
    }

    public int GetLeaguePoint()
    {
        return m_iLeaguePoint;
    }


    public void SetTicket(string strTicket)
    {
        m_strTicket = strTicket;
    }

    public string GetTicket()
    {
        return m_strTicket;
    }

    /// <summary>
    /// Plain accessors; ParseLoginData also writes m_strChannelId directly from channelRefId.
    /// </summary>
    public string ChannelId
    {
        get
        {
            return m_strChannelId;
        }
        set
        {
            m_strChannelId = value;
        }
    }

    public int ChannelType
    {
        get
        {
            return m_iChannelType;
        }
        set
        {
            m_iChannelType = value;
        }
    }

    public string TempChannelId
    {
        get
        {
            return m_strTempChannelId;
        }
        set
        {
            m_strTempChannelId = value;
        }
    }

    public string HspId
    {
        get
        {
            return m_strHspId;
        }
        set
        {
            m_strHspId = value;
        }
    }

    /// <summary>
    /// Inserts at the front unless the same name is already on top, so pushing the current scene
    /// twice keeps one entry.
    /// </summary>
    public void PushSceneStep(string strSceneName)
    {
        if(m_kPageStepList.Count > 0)
        {
            if(m_kPageStepList[0] == strSceneName)
            {
                return;
            }
        }
        m_kPageStepList.Insert(0, strSceneName);
    }

    public int WinRepeatCnt
    {
        get
        {
            return m_iWinRepeatCnt;
        }
        set
        {
            m_iWinRepeatCnt = value;
        }
    }

    public int WinRepeatCntMax
    {
        get
        {
            return m_iWinRepeatCntMax;
        }
        set
        {
            m_iWinRepeatCntMax = value;
        }
    }
    
    /// <summary>
    /// Returns the entry under the top and removes both it and the top: [C, B, A] returns B and
    /// leaves [A], so returning to B needs PushSceneStep(B) again. With one entry or none, it
    /// returns an empty string and removes nothing.
    /// </summary>
    public string PopSceneStep()
    {
        if(m_kPageStepList.Count > 1)
        {
            string strStep = m_kPageStepList[1];
            m_kPageStepList.RemoveAt(0);
            m_kPageStepList.RemoveAt(0);

            return strStep;
        }

        return string.Empty;
    }

    public bool SingleGame
    {
        get
        {
            return m_isSingleGame;
        }
        set
        {
            m_isSingleGame = value;
        }
    }

    public int LastRank { get; set; }
    
    /// <summary>
    /// Adds to the pending gold rather than replacing it: 100 and then -30 leaves 70 pending.
    /// </summary>
    public void SetGoldAdder(int iGold)
    {
        m_iGoldAdder += iGold;
    }

    public int GetGoldAdder()
    {
        return m_iGoldAdder;
    }

    /// <summary>
    /// Applies and clears the pending gold in one step, so two calls in a row add the amount only
    /// once.
    /// </summary>
    public void GoldAdderCalc()
    {
        m_iGold += m_iGoldAdder;
        m_iGoldAdder = 0;
    }

    /// <summary>
    /// isPlus true adds to the pending tickets and false replaces them: with 2 pending,
    /// SetTicketAdder(3, false) gives 3 and SetTicketAdder(3, true) gives 5.
    /// </summary>
    public void SetTicketAdder(int iTicket, bool isPlus)
    {
        if(isPlus)
        {
            m_iTicketAdder += iTicket;
        }
        else
        {
            m_iTicketAdder = iTicket;
        }
    }

    public int GetTicketAdder()
    {
        return m_iTicketAdder;
    }

    /// <summary>
    /// Pending tickets go to SeasonManager's season ticket count, not to a field of this class, and
    /// are then cleared.
    /// </summary>
    public void TicketAdderCalc()
    {
        SeasonManager.GetInst().m_iSeasonTicket += m_iTicketAdder;
        m_iTicketAdder = 0;
    }

    /// <summary>
    /// Accumulates like the gold adder; LeaguePointAdderCalc later adds the sum to m_iLeaguePoint
    /// and zeroes it.
    /// </summary>
    public void SetLeaguePointAdder(int point)
    {
        m_iLeaguePointAdder += point;
    }

    public int GetLeaguePointAdder()
    {
        return m_iLeaguePointAdder;
    }

    public void LeaguePointAdderCalc()
    {
        m_iLeaguePoint += m_iLeaguePointAdder;
        m_iLeaguePointAdder = 0;
    }

    public void SetEndGame(bool end)
    {
        m_isEndGame = end;
    }

    public bool GetEndGame()
    {
        return m_isEndGame;
    }

    public List<MessageBoard> GetMessageBoardList()
    {
        return m_kMessageBoardList;
    }

    public int GetMyDenyMessageCount()
    {
        return m_iMyDenyMessageCount;
    }

    /// <summary>
    /// Uses List.Sort with SubUtil.CompareMessageBoard; that sort is not stable, so posts that
    /// compare equal may change order.
    /// </summary>
    public void MessageBoardListSort()
    {
        m_kMessageBoardList.Sort(SubUtil.CompareMessageBoard);
    }
    
    public string GetId()
    {
        return m_strId;
    }

    public string GetShowName()
    {
        return m_strShowName;
    }

    public int GetGold()
    {
        return m_iGold;
    }

    /// <summary>
    /// Overwrites the confirmed total and leaves any pending gold in the adder untouched.
    /// </summary>
    public void SetGold(int iGold)
    {
        m_iGold = iGold;
    }

    public int GetTotalScore(int iMode)
    {
        return m_kModeDataList[iMode].m_iTotalScore;
    }

    public int GetBestScore(int iMode)
    {
        return m_kModeDataList[iMode].m_iBestScore;
    }

    public void SetBestScore(int iMode, int iScore)
    {
        ModeData modeData = m_kModeDataList[iMode];

        modeData.m_iBestScore = iScore;
    }

    public List<StorageData> GetStorageDataList()
    {
        return m_kStorageDataList;
    }

    /// <summary>
    /// Adds straight to m_iGold, bypassing the pending adder.
    /// </summary>
    public void OffsetGold(int iGold)
    {
        m_iGold += iGold;
    }

    public void OffsetTotalScore(int iMode, int iPoint)
    {
        ModeData modeData = m_kModeDataList[iMode];
        modeData.m_iTotalScore += iPoint;
    }

    public ModeData GetModeData(int iMode)
    {
        return m_kModeDataList[iMode];
    }

    /// <summary>
    /// Gold is replaced by the server's remaining total, and FriendManager's friend cap is updated
    /// from maxFriendCnt.
    /// </summary>
    public void ParseUpgradeMaxFriendCnt(JsonObjectCollection data)
    {
        SetGold(int.Parse(data["gold"].GetValue().ToString()));
        FriendManager.GetInst().m_iMaxFriendCount = int.Parse(data["maxFriendCnt"].GetValue().ToString());
    }

    public List<MaxFriendCount> GetMaxFriendCountList()
    {
        return m_kMaxFriendCountList;
    }
}
