using UnityEngine;

/// <summary>
/// Catches the engine's unhandled errors (exceptions reported to the log) and logs them;
/// m_isError tells the scenes that a general error already happened, so they show no popup of their own.
/// </summary>
public class ErrorExceptionHandler
{
	private static ErrorExceptionHandler m_pInstance = null;

	public bool m_isError = false;

	public static ErrorExceptionHandler Instance
	{
		get
		{
			if (m_pInstance == null)
				m_pInstance = new ErrorExceptionHandler();
			return m_pInstance;
		}
	}

	public void InitHandler()
	{
		m_isError = false;
		Application.logMessageReceived -= HandleLog;
		Application.logMessageReceived += HandleLog;
	}

	private void HandleLog(string strCondition, string strStackTrace, LogType eType)
	{
		if (eType != LogType.Exception)
			return;
		m_isError = true;
		SubUtil.ShowLog("unhandled error : " + strCondition + "\n" + strStackTrace);
	}
}
