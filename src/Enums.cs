/// <summary>
/// Shared enums. HiddenConditionID values are HiddenConditionManager keys: AlwaysBeenIt counts
/// the times the player became the tagger (key 2, which HTUnit.TagMe raises by number).
/// </summary>
public class Enums
{
	public enum HiddenConditionID
	{
		AlwaysBeenIt = 2,
	}
}
