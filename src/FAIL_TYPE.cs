/// <summary>
/// failType codes of the user/changeName reply (the server stand-in answers with the same).
/// </summary>
public enum FAIL_TYPE
{
	NICKNAME_DUPLICATION = 1,
	NICKNAME_LENGTH_LIMIT = 2,
	NICKNAME_NOT_ALLOW_STRING = 3,
	NICKNAME_EXIST = 4,
	NOT_ENOUGH_MONEY = 5,
}
