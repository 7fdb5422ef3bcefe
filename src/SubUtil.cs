using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using ChemiJson;

/// <summary>
/// The game's shared helpers: csv fields, byte buffers, server time (unix seconds), the
/// prohibited-word filter, bot names and countries, and the reset back to the Login scene.
/// </summary>
public static class SubUtil
{
	// Server time minus Time.realtimeSinceStartup, set from the login reply's "time".
	public static int m_iSCDeltaTime = 0;

	// Seeded with the match seed (SetRandomSeed) so every client makes the same bots.
	public static System.Random m_pRandom = new System.Random();

	private static List<KeyValuePair<string, int>> m_kCountryProbList = null;
	private static int m_iCountryProbSum = 0;

	private static readonly string[] m_strNickHeads = { "Swift", "Lucky", "Shy", "Brave", "Sly", "Happy", "Sleepy", "Tiny" };
	private static readonly string[] m_strNickTails = { "Fox", "Cat", "Bear", "Owl", "Wolf", "Frog", "Panda", "Tiger" };

	public static void ShowLog(object pLog)
	{
		Debug.Log(pLog);
	}

	/// <summary>
	/// Maps each column name of a csv header row (';'-separated) to its index. Names are trimmed,
	/// so a "\r" line end does not stick to the last one.
	/// </summary>
	public static Dictionary<string, int> SplitField(string strHeader)
	{
		Dictionary<string, int> kField = new Dictionary<string, int>();
		string[] strNames = strHeader.Split(';');
		for (int i = 0; i < strNames.Length; ++i)
			kField[strNames[i].Trim()] = i;
		return kField;
	}

	/// <summary>
	/// A list of ints inside one csv field, written "0,1,2".
	/// </summary>
	public static int[] GetIntArrayStr(string strValue)
	{
		string[] strParts = strValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		int[] iValues = new int[strParts.Length];
		for (int i = 0; i < strParts.Length; ++i)
			iValues[i] = int.Parse(strParts[i].Trim());
		return iValues;
	}

	/// <summary>
	/// The csv pack ships as plain UTF-8 text, so this only decodes the bytes.
	/// </summary>
	public static string DecryptStringFromBytes(byte[] pBytes)
	{
		return Encoding.UTF8.GetString(pBytes);
	}

	public static string BytesToString(byte[] pBytes)
	{
		return BitConverter.ToString(pBytes).Replace("-", string.Empty);
	}

	public static byte[] CombineByte(byte[] pFirst, byte[] pSecond)
	{
		byte[] pResult = new byte[pFirst.Length + pSecond.Length];
		Buffer.BlockCopy(pFirst, 0, pResult, 0, pFirst.Length);
		Buffer.BlockCopy(pSecond, 0, pResult, pFirst.Length, pSecond.Length);
		return pResult;
	}

	public static T[] ResizeArray<T>(T[] pArray, int iNewSize)
	{
		Array.Resize(ref pArray, iNewSize);
		return pArray;
	}

	/// <summary>
	/// True when the web reply reports a failure (errorCode != 0), the same rule WServer uses.
	/// </summary>
	public static bool FailCheckLog(JsonObjectCollection pReply)
	{
		int iErrorCode = int.Parse(pReply["errorCode"].GetValue().ToString());
		if (iErrorCode == 0)
			return false;
		ShowLog("web reply failed : " + pReply.ToString());
		return true;
	}

	#region time
	private static readonly DateTime m_kEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static int GetServerTime()
	{
		return (int)Time.realtimeSinceStartup + m_iSCDeltaTime;
	}

	public static int DateTimeToSecondTime(DateTime kTime)
	{
		return (int)(kTime - m_kEpoch).TotalSeconds;
	}

	public static DateTime SecondTimeToDateTime(int iTime)
	{
		return m_kEpoch.AddSeconds(iTime);
	}

	/// <summary>
	/// Sunday 00:00 (UTC) of the week that holds the given second time.
	/// </summary>
	public static DateTime GetFirstWeekTime(int iTime)
	{
		DateTime kDate = SecondTimeToDateTime(iTime).Date;
		return kDate.AddDays(-(int)kDate.DayOfWeek);
	}

	/// <summary>
	/// Splits a "hh:mm:ss" constant into its parts.
	/// </summary>
	public static string[] GetTime(string strTime)
	{
		return strTime.Split(':');
	}

	/// <summary>
	/// Seconds as "hh:mm:ss" (hours may pass 24); negative counts show as 00:00:00.
	/// </summary>
	public static string GetTimeString(int iSeconds)
	{
		iSeconds = Math.Max(0, iSeconds);
		return string.Format("{0:00}:{1:00}:{2:00}", iSeconds / 3600, iSeconds / 60 % 60, iSeconds % 60);
	}

	public static string GetTimeStringMin(int iSeconds)
	{
		iSeconds = Math.Max(0, iSeconds);
		return string.Format("{0:00}:{1:00}", iSeconds / 60, iSeconds % 60);
	}

	/// <summary>
	/// Seconds as "nD hh:mm:ss", or "hh:mm:ss" under a day.
	/// </summary>
	public static string GetRemainDayString(int iSeconds)
	{
		int iDay = Math.Max(0, iSeconds) / 86400;
		string strTime = GetTimeString(iSeconds - iDay * 86400);
		return iDay > 0 ? iDay + "D " + strTime : strTime;
	}
	#endregion

	public static string GetCommaNum(int iNum)
	{
		return iNum.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	#region text
	/// <summary>
	/// True when the text holds any word of prohibited_words.csv (case ignored).
	/// </summary>
	public static bool CheckProhibitLanguage(string strText)
	{
		foreach (string strWord in LanguageManager.GetInst().m_lProhibitList)
		{
			if (strWord.Length > 0 && strText.IndexOf(strWord, StringComparison.OrdinalIgnoreCase) >= 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Masks every prohibited word with '*'.
	/// </summary>
	public static string ReplaceProhibitLanguage(string strText)
	{
		foreach (string strWord in LanguageManager.GetInst().m_lProhibitList)
		{
			if (strWord.Length == 0)
				continue;
			int iIndex;
			while ((iIndex = strText.IndexOf(strWord, StringComparison.OrdinalIgnoreCase)) >= 0)
				strText = strText.Substring(0, iIndex) + new string('*', strWord.Length) + strText.Substring(iIndex + strWord.Length);
		}
		return strText;
	}

	/// <summary>
	/// True (a wrong name) when the nickname holds anything but letters and digits.
	/// </summary>
	public static bool CheckNickname(UILabel pLabel)
	{
		foreach (char c in pLabel.text)
		{
			if (!char.IsLetterOrDigit(c))
				return true;
		}
		return false;
	}
	#endregion

	#region bots
	public static void SetRandomSeed(int iSeed)
	{
		m_pRandom = new System.Random(iSeed);
	}

	public static string GenerateRandomNick()
	{
		return m_strNickHeads[m_pRandom.Next(m_strNickHeads.Length)] + m_strNickTails[m_pRandom.Next(m_strNickTails.Length)] + m_pRandom.Next(10, 100);
	}

	/// <summary>
	/// The bot countries with their weights; each has a game_flag_ sprite.
	/// </summary>
	public static void SetupCountryProb()
	{
		m_kCountryProbList = new List<KeyValuePair<string, int>>();
		m_kCountryProbList.Add(new KeyValuePair<string, int>("kr", 40));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("us", 15));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("jp", 10));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("th", 10));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("id", 10));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("vn", 5));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("cn", 5));
		m_kCountryProbList.Add(new KeyValuePair<string, int>("tw", 5));
		m_iCountryProbSum = 0;
		foreach (KeyValuePair<string, int> kPair in m_kCountryProbList)
			m_iCountryProbSum += kPair.Value;
	}

	public static string GetRandomCountry()
	{
		if (m_kCountryProbList == null)
			SetupCountryProb();
		int iRoll = m_pRandom.Next(m_iCountryProbSum);
		foreach (KeyValuePair<string, int> kPair in m_kCountryProbList)
		{
			iRoll -= kPair.Value;
			if (iRoll < 0)
				return kPair.Key;
		}
		return "none";
	}

	public static bool IsExistFlag(string strNationCode)
	{
		if (m_kCountryProbList == null)
			SetupCountryProb();
		foreach (KeyValuePair<string, int> kPair in m_kCountryProbList)
		{
			if (kPair.Key == strNationCode)
				return true;
		}
		return false;
	}
	#endregion

	/// <summary>
	/// Newest message first (the board shows entry 0 as the latest).
	/// </summary>
	public static int CompareMessageBoard(PlayerManager.MessageBoard pA, PlayerManager.MessageBoard pB)
	{
		int iResult = pB.m_dMessageTime.CompareTo(pA.m_dMessageTime);
		return iResult != 0 ? iResult : pB.m_iMessageSrl.CompareTo(pA.m_iMessageSrl);
	}

	/// <summary>
	/// The device's first IPv4 address that is up (127.0.0.1 with none); a change means the
	/// network changed.
	/// </summary>
	public static string GetDeviceIp()
	{
		foreach (NetworkInterface pInterface in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (pInterface.OperationalStatus != OperationalStatus.Up || pInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
				continue;
			foreach (UnicastIPAddressInformation pAddress in pInterface.GetIPProperties().UnicastAddresses)
			{
				if (pAddress.Address.AddressFamily == AddressFamily.InterNetwork)
					return pAddress.Address.ToString();
			}
		}
		return "127.0.0.1";
	}

	/// <summary>
	/// The store receipt fields the server verifies, as one JSON object.
	/// </summary>
	public static JsonObjectCollection inAppVerifyObject(string strTransactionId, string strJson, string strSignature)
	{
		JsonObjectCollection pObject = new JsonObjectCollection();
		pObject.Add(new JsonStringValue("transactionId", strTransactionId));
		pObject.Add(new JsonStringValue("json", strJson));
		pObject.Add(new JsonStringValue("signature", strSignature));
		return pObject;
	}

	// Sharing is a device feature: the text is logged.
	public static void ShareGameLink(string strText)
	{
		ShowLog("share game link : " + strText);
	}

	// After the frame the engine captures the screen to a PNG file under the data folder; the file is logged.
	public static IEnumerator TakeScreenShot()
	{
		yield return new WaitForEndOfFrame();
		string strFile = "screenshot_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
		Application.CaptureScreenshot(strFile);
		ShowLog("screenshot taken: " + System.IO.Path.Combine(Application.persistentDataPath, strFile));
	}

	/// <summary>
	/// Closes the sockets and goes back to Login, whose Start clears the managers.
	/// </summary>
	public static void ResetGame()
	{
		GateServer.GetInst().CloseSocket();
		RelayServer.GetInst().CloseSocket();
		GateServer.Destroy();
		RelayServer.Destroy();

		Application.LoadLevel("Login");
	}
}
