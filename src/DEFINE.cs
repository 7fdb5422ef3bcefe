/// <summary>
/// Game-wide definitions. GAME_MODE values are the mode numbers (m_iGameMode, mode.csv).
/// </summary>
public class DEFINE
{
	public enum GAME_MODE
	{
		FFA = 0,
		VSTEAM = 1,
		ARROW = 2,
	}
}
