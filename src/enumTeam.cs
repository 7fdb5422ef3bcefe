/// <summary>
/// Team numbers: the tutorial's computer player takes team 1, the player keeps team 0.
/// </summary>
public enum enumTeam
{
	E_COM = 1,
}
