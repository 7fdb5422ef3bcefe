/// <summary>
/// Login channel types (PlayerManager.ChannelType): 0 guest device id, 2 Game Center (kept as
/// iosLocalLoginId).
/// </summary>
public enum AUTHTYPE
{
	DEVICE = 0,
	EDITOR_IOS = 2,
}
