/// <summary>
/// RUN_TAG is the arrow mode (m_iGameMode 2): the mode whose sp objects and sp bar use the
/// "mon_sp" art and where dead units exist.
/// </summary>
public enum GameMode
{
	RUN_TAG = 2,
}
