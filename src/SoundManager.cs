/// <summary>
/// Sound is device output, and this machine has none: Play, PlayShot and Stop are called by the
/// game and play nothing.
/// </summary>
public class SoundManager
{
	private static SoundManager m_pInstance = null;

	public static SoundManager Instance
	{
		get
		{
			if (m_pInstance == null)
				m_pInstance = new SoundManager();
			return m_pInstance;
		}
	}

	public void Play(string strName, int iChannel, bool isLoop)
	{
	}

	public void PlayShot(string strName)
	{
	}

	public void Stop(string strName)
	{
	}
}
