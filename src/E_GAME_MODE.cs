/// <summary>
/// The mode numbers as the ready room names them (m_iGameMode).
/// </summary>
public enum E_GAME_MODE
{
	MODE_FFA = 0,
	MODE_TEAM = 1,
	MODE_ARROW = 2,
}
