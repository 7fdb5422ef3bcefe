/*
 * Runs the game's server calls as a queue that sends one request at a time, each frame, from the
 * main thread. StartWebRequest turns the caller's params into a JSON body and appends a request;
 * Update takes the head only while m_isEndable is set and m_isWaiting is clear. Send polls the
 * Fetch task each frame, then routes the reply to the download handlers, a web panel, the Fail
 * path, or the field and path Parse tables followed by Complete. Callbacks are found by reflection
 * in Call, with names from CallbackName. m_isWaiting is the gate all of these share: ReWebRequest
 * sets it, an answer clears it, and OpenWebPanel keeps it set for 80/83 until ReWebRequest or
 * CancelWebRequest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using ChemiJson;

/// <summary>
/// The game's web client, kept across scene loads. Requests go out one at a time, in order: HTTP POST
/// of the params as a JSON object to PlayerManager.m_strServerIp + "/" + path, with the header
/// "ticket" when flag is true. The reply is {"errorCode": n, "data": {...}, "message": "..."}:
/// 0 runs the path's Parse methods on data, then the sender's Complete callback; 1..79 goes to the
/// sender's Error (or Fail) callback with the code and data; 80..99 opens WebOkPanel (83:
/// WebOkCancelPanel). A request with no answer counts as 80. Callbacks are found on the target's
/// components by name, as SendMessage does.
/// </summary>
public class WServer : MonoBehaviour
{
	#region Singleton
	private static WServer m_Instance = null;

	public static WServer Instance
	{
		get
		{
			// AddComponent runs Awake at once, so the new object is marked to survive scene loads
			// before the getter returns.
			if(m_Instance == null)
			{
				m_Instance = new GameObject("WServer").AddComponent<WServer>();
			}
			return m_Instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Each Awake overwrites the field, so the most recently awoken WServer becomes Instance.
		m_Instance = this;
	}
	#endregion

	/// <summary>
	/// One queued call. The target's components receive the callbacks, and the sender name picks
	/// their names.
	/// </summary>
	private class WebRequest
	{
		public string m_strPath;
		public JsonObjectCollection m_pBody;
		public GameObject m_pTarget;
		public bool m_isTicket;
		public string m_strSender;
	}

	// Requests wait in the queue until the login scene enables sending.
	public bool m_isEndable = false;

	private List<WebRequest> m_lRequestList = new List<WebRequest>();
	/// <summary>
	/// Kept after the reply so that ReWebRequest can resend it from the 80/83 panels.
	/// </summary>
	private WebRequest m_pLastRequest = null;
	// True while the last request is in flight or waits for a retry or cancel on the 80/83 panels.
	private bool m_isWaiting = false;
	/// <summary>
	/// One static client for every request and download.
	/// </summary>
	private static readonly HttpClient m_pHttp = new HttpClient();

	// Path -> the Parse methods that read its reply data (the second argument is the request body).
	private static readonly Dictionary<string, Action<JsonObjectCollection, JsonObjectCollection>> m_dParse = new Dictionary<string, Action<JsonObjectCollection, JsonObjectCollection>>
	{
		{ "regist", (d, r) => PlayerManager.GetInst().ParseLoginData(d) },
		{ "login", (d, r) => PlayerManager.GetInst().ParseLoginData(d) },
		{ "loginTransfer", (d, r) => PlayerManager.GetInst().ParseLoginData(d) },
		{ "nation", (d, r) => PlayerManager.GetInst().ParseNationData(d) },
		{ "lobby/rewardOnce", (d, r) => PlayerManager.GetInst().ParseOnceRewardData(d) },
		{ "play/start", (d, r) => PlayerManager.GetInst().ParseStartMatch(d) },
		{ "play/end", (d, r) => PlayerManager.GetInst().ParsePlayEndData(d) },
		{ "play/findGateServer", (d, r) => PlayerManager.GetInst().ParseGateServer(d) },
		{ "play/boostRankPoint", (d, r) => PlayerManager.GetInst().ParseBoostData(d) },
		{ "giift/reward", (d, r) => PlayerManager.GetInst().ParseStorageRewardData(d) },
		{ "giift/gets", (d, r) => PlayerManager.GetInst().ParseStorageData(d) },
		{ "user/changeName", (d, r) => PlayerManager.GetInst().ParseMyInfo(d) },
		{ "user/update", (d, r) => PlayerManager.GetInst().ParseMyInfo(d) },
		{ "user/get", (d, r) => PlayerManager.GetInst().ParsePrevInfo(d) },
		{ "user/auth", (d, r) => PlayerManager.GetInst().ParseChangeChannel(d) },
		{ "user/upgradeMaxFriendCnt", (d, r) => PlayerManager.GetInst().ParseUpgradeMaxFriendCnt(d) },
		{ "lobby/rewardTimeLadderGameTicket", (d, r) => PlayerManager.GetInst().ParseTicketRewardData(d) },
		{ "lobby/rewardTime", (d, r) => PlayerManager.GetInst().ParseTimeRewardData(d) },
		{ "lobby/rewardAd", (d, r) => PlayerManager.GetInst().ParseAdRewardData(d) },
		{ "lobby/rewardCoupon", (d, r) => PlayerManager.GetInst().ParseCouponData(d) },
		{ "lobby/getEventIngameQuestPack", (d, r) => EventQuestManager.GetInst().ParseEventQuestData(d) },
		{ "lobby/rewardEventIngameQuestPack", (d, r) => EventQuestManager.GetInst().ParseEventQuestReward(d) },
		{ "lobby/rewardCollection", (d, r) => CharManager.GetInst().ParseCharSkillEquipData(d) },
		{ "board/deny", (d, r) => PlayerManager.GetInst().ParseDenyMessage(d) },
		{ "board/del", (d, r) => PlayerManager.GetInst().ParseDeleteMessage(d) },
		{ "board/add", (d, r) => PlayerManager.GetInst().ParseSendMessage(d) },
		{ "board/gets", (d, r) => PlayerManager.GetInst().ParseMessageListUpdate(d) },
		{ "board/getLast", (d, r) => PlayerManager.GetInst().ParseLastMessageUpdate(d) },
		{ "friend/req", (d, r) => FriendManager.GetInst().ParseFriendRequest(d) },
		{ "friend/gets", (d, r) => FriendManager.GetInst().ParseFriendsList(d) },
		{ "friend/getGateRooms", (d, r) => FriendManager.GetInst().ParseJoinFriend(d) },
		{ "friend/del", (d, r) => FriendManager.GetInst().ParseFriendDel(d) },
		{ "friend/reqAccept", (d, r) => FriendManager.GetInst().ParseFriendOk(d) },
		{ "friend/reqCancel", (d, r) => FriendManager.GetInst().ParseFriendCancel(d) },
		{ "event/getDailies", (d, r) => EventManager.GetInst().ParseDaily(d) },
		{ "championLeague/get", (d, r) => SeasonManager.GetInst().ParseSeasonData(d) },
		{ "championLeague/resultLadderGame", (d, r) => SeasonManager.GetInst().ParseLadderReward(d) },
		{ "championLeague/getLadderGame", (d, r) => SeasonManager.GetInst().ParseLadderGame(d) },
		{ "championLeague/getUser", (d, r) => SeasonManager.GetInst().ParseUserInfo(d) },
		{ "championLeague/getSeason", (d, r) => SeasonManager.GetInst().ParseSeasonInfo(d) },
		{ "championLeague/getPastSeasons", (d, r) => SeasonManager.GetInst().ParsePastSeasonInfo(d) },
		{ "championLeague/getSeasonRanks", (d, r) => SeasonManager.GetInst().ParseSeasonRank(d) },
		{ "character/mount", (d, r) => CharManager.GetInst().ParseCharMountData(d) },
		{ "character/buy", (d, r) => CharManager.GetInst().ParseCharBuyData(d) },
		{ "character/gacha", (d, r) => CharManager.GetInst().ParseCharGachaData(d) },
		{ "character/upgradeSkillCnt", (d, r) => CharManager.GetInst().ParseCharSkillSlotOpenData(d) },
		{ "pet/mount", (d, r) => PetManager.GetInst().ParsePetMountData(d) },
		{ "pet/gacha", (d, r) => PetManager.GetInst().ParsePetGachaData(d) },
		{ "pet/gachaGradeGachaGroup", (d, r) => PetManager.GetInst().PrasePetPointGachaData(d) },
		{ "market/buy", (d, r) => MarketManager.GetInst().ParseMarketBuyData(d, r) },
	};

	// Fields any reply data may carry, each read by its own Parse method before the path's ones.
	private static readonly Dictionary<string, Action<JsonObjectCollection>> m_dParseByField = new Dictionary<string, Action<JsonObjectCollection>>
	{
		{ "championLeague", d => SeasonManager.GetInst().ParseSeasonDateData(d) },
		{ "events", d => EventManager.GetInst().ParseEventBuff(d) },
		{ "clearQuestCsvIds", d => PlayerManager.GetInst().ParseQuestData(d) },
		{ "giftCnt", d => PlayerManager.GetInst().ParseStorageCountData(d) },
		{ "friendRequestedCnt", d => PlayerManager.GetInst().ParseFriendRequestedCountData(d) },
	};

	// Senders whose callbacks carry another name: { Complete prefix, Error/Fail prefix }.
	private static readonly Dictionary<string, string[]> m_dCallbackName = new Dictionary<string, string[]>
	{
		{ "WebRequestRegistUser", new[] { "WebRequestLogin", "WebRequestRegistUser" } },
		{ "WebRequestTrasnfer", new[] { "WebRequestLogin", "WebRequestTrasnfer" } },
		{ "WebRequestCheckClientCsvPackFail", new[] { "WebRequestUpdateCsvFile", "WebRequestUpdateCsvFile" } },
		{ "ImageNoticeStart", new[] { "WebRequestNoticeGet", "WebRequestNoticeGet" } },
		{ "WebReqeustStart", new[] { "WebRequestStart", "WebRequestStart" } },
		{ "WebRequestReward", new[] { "WebReqeustReward", "WebRequestReward" } },
		{ "WebRequestSoulStorageReward", new[] { "WebRequestStorageReward", "WebRequestStorageReward" } },
		{ "WebRequestPetPointGacha", new[] { "WebRequestPetGacha", "WebRequestPetPointGacha" } },
	};

	/// <summary>
	/// When no sender is passed, the compiler fills in the calling method's name, so
	/// WebRequestDaily gets WebRequestDailyComplete and WebRequestDailyFail. The body is built
	/// here, so later edits to kParams are not sent.
	/// </summary>
	public void StartWebRequest(string strPath, Dictionary<string, object> kParams, GameObject pTarget, bool isTicket, [CallerMemberName] string strSender = "")
	{
		WebRequest pRequest = new WebRequest();
		pRequest.m_strPath = strPath;
		// A dictionary with a null name converts to a JsonObjectCollection, so the cast needs a
		// non-null kParams.
		pRequest.m_pBody = (JsonObjectCollection)ToJson(null, kParams);
		pRequest.m_pTarget = pTarget;
		pRequest.m_isTicket = isTicket;
		pRequest.m_strSender = strSender;
		m_lRequestList.Add(pRequest);
	}

	void Update()
	{
		if(m_isEndable && !m_isWaiting && m_lRequestList.Count > 0)
		{
			// First in, first out: the head is removed before sending.
			m_pLastRequest = m_lRequestList[0];
			m_lRequestList.RemoveAt(0);
			ReWebRequest();
		}
	}

	// Sends the last request again.
	public void ReWebRequest()
	{
		// Set before the coroutine starts, so Update sends nothing else until this request is
		// answered or cancelled.
		m_isWaiting = true;
		StartCoroutine(Send(m_pLastRequest));
	}

	// Drops the request that waits on the 80/83 panel; the queue goes on.
	public void CancelWebRequest()
	{
		// Only the gate is cleared. The dropped request stays in m_pLastRequest until the next
		// send replaces it.
		m_isWaiting = false;
	}

	public void AllRemoveWebRequest()
	{
		// A stopped Send no longer reads its task, so no callback runs for the request in flight.
		StopAllCoroutines();
		m_lRequestList.Clear();
		m_isWaiting = false;
	}

	private static JsonObject ToJson(string strName, object pValue)
	{
		if(pValue == null || pValue is string)
			return new JsonStringValue(strName, (string)pValue);
		if(pValue is bool)
			return new JsonBooleanValue(strName, (bool)pValue);
		if(pValue is IDictionary)
		{
			JsonObjectCollection pObject = new JsonObjectCollection(strName);
			foreach(DictionaryEntry kEntry in (IDictionary)pValue)
				pObject.Add(ToJson(kEntry.Key.ToString(), kEntry.Value));
			return pObject;
		}
		if(pValue is IEnumerable)
		{
			JsonArrayCollection pArray = new JsonArrayCollection(strName);
			foreach(object pItem in (IEnumerable)pValue)
				pArray.Add(ToJson(null, pItem));
			return pArray;
		}
		return new JsonNumericValue(strName, Convert.ToDouble(pValue));
	}

	// update/csvPack and notice/get fetch the bytes at the url param (an image may be a cached file://).
	private static bool IsDownload(WebRequest pRequest)
	{
		// These two paths skip the JSON envelope and the POST route.
		return pRequest.m_strPath == "update/csvPack" || pRequest.m_strPath == "notice/get";
	}

	private static async Task<byte[]> Fetch(WebRequest pRequest)
	{
		if(IsDownload(pRequest))
		{
			// The body of a download must carry a "url" value.
			string strUrl = pRequest.m_pBody["url"].GetValue().ToString();
			if(strUrl.StartsWith("file://"))
				return File.ReadAllBytes(new Uri(strUrl).LocalPath);
			return await m_pHttp.GetByteArrayAsync(strUrl);
		}
		HttpRequestMessage pMessage = new HttpRequestMessage(HttpMethod.Post, PlayerManager.GetInst().m_strServerIp + "/" + pRequest.m_strPath);
		pMessage.Content = new StringContent(pRequest.m_pBody.ToString(), Encoding.UTF8, "application/json");
		if(pRequest.m_isTicket)
			pMessage.Headers.Add("ticket", PlayerManager.GetInst().GetTicket());
		HttpResponseMessage pResponse = await m_pHttp.SendAsync(pMessage);
		// Any status outside 2xx throws HttpRequestException here, which faults the task.
		pResponse.EnsureSuccessStatusCode();
		return await pResponse.Content.ReadAsByteArrayAsync();
	}

	private IEnumerator Send(WebRequest pRequest)
	{
		// Fetch starts at once. Polling keeps parsing and callbacks on the main thread.
		Task<byte[]> pTask = Fetch(pRequest);
		while(!pTask.IsCompleted)
			yield return null;

		if(pTask.IsFaulted)
		{
			// A download the server answered with an error status fails with 1; no answer is code 80.
			HttpRequestException pError = pTask.Exception.InnerException as HttpRequestException;
			// StatusCode is set only when a response came back. An error status on a POST path
			// also takes the 80 panel.
			if(IsDownload(pRequest) && pError != null && pError.StatusCode != null)
			{
				// Cleared so the queue goes on. The 80 branch leaves the flag set for the panel.
				m_isWaiting = false;
				Fail(pRequest, 1, null);
			}
			else
				OpenWebPanel(80, string.Empty, null);
			yield break;
		}
		// Cleared before any parsing, so an exception in a Parse method or callback still lets the
		// queue continue.
		m_isWaiting = false;

		if(pRequest.m_strPath == "update/csvPack")
		{
			// Raw bytes with no errorCode: any successful download counts as complete.
			UpdateManager.GetInst().ParseCsvUpdateData(pTask.Result, pRequest.m_pBody);
			Complete(pRequest);
			yield break;
		}
		if(pRequest.m_strPath == "notice/get")
		{
			UpdateManager.GetInst().ParseNoticeData(pTask.Result, pRequest.m_pBody);
			// The 2x2 size is only the starting size; LoadImage resizes the texture to the image.
			Texture2D pTexture = new Texture2D(2, 2);
			pTexture.LoadImage(pTask.Result);
			// The target must carry login_sceneMaker.
			login_sceneMaker pLogin = pRequest.m_pTarget.GetComponent<login_sceneMaker>();
			foreach(login_sceneMaker.Notices pNotice in pLogin.m_lImageNotices)
			{
				// Every notice whose key matches gets the same texture.
				if(pNotice.m_strKey == pRequest.m_pBody["key"].GetValue().ToString())
					pNotice.m_pTexture2D = pTexture;
			}
			// Goes up once per finished image download.
			pLogin.m_iImageNoticesCheckCount++;
			Complete(pRequest);
			yield break;
		}

		JsonObjectCollection pReply = (JsonObjectCollection)new JsonTextParser().Parse(Encoding.UTF8.GetString(pTask.Result));
		// errorCode is read through its string form, so a numeric or string value both parse.
		int iErrorCode = int.Parse(pReply["errorCode"].GetValue().ToString());
		JsonObjectCollection pData = pReply["data"] as JsonObjectCollection;
		// Every code of 80 or above opens a panel, not only 80 to 99.
		if(iErrorCode >= 80)
		{
			OpenWebPanel(iErrorCode, pReply["message"] == null ? string.Empty : pReply["message"].GetValue().ToString(), pData);
		}
		else if(iErrorCode != 0)
		{
			Fail(pRequest, iErrorCode, pData);
		}
		else
		{
			// A field parser runs only when data carries that key, and before the path's own
			// parser.
			foreach(KeyValuePair<string, Action<JsonObjectCollection>> kParse in m_dParseByField)
			{
				if(pData[kParse.Key] != null)
					kParse.Value(pData);
			}
			// prepare: a reply that asks for a csv update goes to the Fail callback with resourceUpdate.
			JsonObjectCollection pResourceUpdate;
			// A false result from ParseCsvData sends fail type 0 with resourceUpdate, and neither
			// the path parser nor Complete runs.
			if(pRequest.m_strPath == "prepare" && !PlayerManager.GetInst().ParseCsvData(pData, out pResourceUpdate))
			{
				Fail(pRequest, 0, pResourceUpdate);
				yield break;
			}
			Action<JsonObjectCollection, JsonObjectCollection> pParse;
			// Paths without an entry go straight to Complete.
			if(m_dParse.TryGetValue(pRequest.m_strPath, out pParse))
				pParse(pData, pRequest.m_pBody);
			Complete(pRequest);
		}
	}

	// 80 and 83 keep the request for ReWebRequest / CancelWebRequest; other codes drop it.
	private void OpenWebPanel(int iCode, string strMessage, JsonObjectCollection pData)
	{
		// For any other code the flag is cleared, so the next queued request goes out while the
		// panel is still shown.
		m_isWaiting = iCode == 80 || iCode == 83;
		GameObject pPanel = (GameObject)Instantiate(Resources.Load(iCode == 83 ? "UI/WebOkCancelPanel" : "UI/WebOkPanel"));
		// Reparenting keeps the world scale, so the local scale is reset to 1.
		pPanel.transform.parent = GameObject.Find("UI Root").transform;
		pPanel.transform.localScale = new Vector3(1, 1, 1);
		if(iCode == 83)
			pPanel.GetComponent<WebOkCancelPanel>().SetOkCanelPanelState(iCode, strMessage, gameObject);
		else
			pPanel.GetComponent<WebOkPanel>().SetOkPanelState(iCode, strMessage, gameObject, pData);
	}

	private string CallbackName(WebRequest pRequest, int iIndex)
	{
		string[] aName;
		// Index 0 is the Complete prefix and 1 the Error/Fail prefix. Example: sender
		// WebRequestRegistUser gets WebRequestLoginComplete but WebRequestRegistUserError; an
		// unmapped sender uses its own name for both.
		return m_dCallbackName.TryGetValue(pRequest.m_strSender, out aName) ? aName[iIndex] : pRequest.m_strSender;
	}

	// The Complete overloads that take a JsonObjectCollection get the request body when it carries productId.
	private void Complete(WebRequest pRequest)
	{
		// The body is passed only when it has productId; otherwise no argument is offered.
		object[] aArgs = pRequest.m_pBody["productId"] != null ? new object[] { pRequest.m_pBody } : new object[0];
		Call(pRequest, CallbackName(pRequest, 0) + "Complete", aArgs);
	}

	private void Fail(WebRequest pRequest, int iFailType, JsonObjectCollection pData)
	{
		string strName = CallbackName(pRequest, 1);
		// Fail is tried only when no receiver has an Error method.
		if(!Call(pRequest, strName + "Error", iFailType, pData))
			Call(pRequest, strName + "Fail", iFailType, pData);
	}

	// Like SendMessage: every receiver's method of that name, with as many of the arguments as it takes.
	// Tutorial (a plain class) receives its own request's callbacks.
	private bool Call(WebRequest pRequest, string strMethod, params object[] aArgs)
	{
		object[] aReceivers;
		// This sender's callbacks go to Tutorial, even when a target is given.
		if(pRequest.m_strSender == "WebRequestTutorialReward")
			aReceivers = new object[] { Tutorial.GetInst() };
		else if(pRequest.m_pTarget != null)
			aReceivers = pRequest.m_pTarget.GetComponents<MonoBehaviour>();
		else
			return false;

		bool isCalled = false;
		foreach(object pReceiver in aReceivers)
		{
			MethodInfo pBest = null;
			foreach(MethodInfo pMethod in pReceiver.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				int iCount = pMethod.GetParameters().Length;
				// Picks, per receiver, the overload with the most parameters that still fits the
				// offered arguments. Example: with Error(int) and Error(int, JsonObjectCollection)
				// both present, Fail's two arguments go to the second; with only Error(int), the
				// data is dropped.
				if(pMethod.Name == strMethod && iCount <= aArgs.Length && (pBest == null || pBest.GetParameters().Length < iCount))
					pBest = pMethod;
			}
			if(pBest != null)
			{
				// The range passes the first n arguments. DoNotWrapExceptions lets a callback's
				// exception surface as itself.
				pBest.Invoke(pReceiver, BindingFlags.DoNotWrapExceptions, null, aArgs[..pBest.GetParameters().Length], null);
				isCalled = true;
			}
		}
		// True if at least one receiver had a matching method.
		return isCalled;
	}
}
