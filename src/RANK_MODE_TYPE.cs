/// <summary>
/// CONTINUENTAL_WAR follows the three played modes (0 to 2), so it is also their count.
/// </summary>
public enum RANK_MODE_TYPE
{
	CONTINUENTAL_WAR = 3,
}
