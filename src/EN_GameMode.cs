/// <summary>
/// Mode number of the team game (m_iGameMode 1), as UserManager's team split checks it.
/// </summary>
public enum EN_GameMode
{
	eTeam = 1,
}
