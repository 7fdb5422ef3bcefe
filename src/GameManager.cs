/// <summary>
/// Game-wide constants. ENUM_GAMEMODE_TYPE holds the mode numbers that character.csv modeType
/// uses (compared with Character.GetModeType(), an int).
/// </summary>
public class GameManager
{
	public static class ENUM_GAMEMODE_TYPE
	{
		public const int FFA = 0;
		public const int VERSUS = 1;
		public const int ARROW = 2;
	}
}
