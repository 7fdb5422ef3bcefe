/// <summary>
/// The emoticon ids (emoticon.csv, 1 to 24) every player owns from the start.
/// </summary>
public enum EMOTICON_TYPE
{
	NORMAL = 1,
	GG = 2,
}
