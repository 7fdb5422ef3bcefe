/// <summary>
/// Match types: E_SOLO is the free-for-all mode number 0 (the tutorial's), COUNT the number of
/// modes (one grade badge each).
/// </summary>
public enum enumMatchType
{
	E_SOLO = 0,
	COUNT = 3,
}
