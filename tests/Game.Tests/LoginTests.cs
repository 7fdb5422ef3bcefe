using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void NewGuestRegistersAndReachesLobby()
	{
		Game.Start();
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		Game.Run("input SceneMaker/m_pIdInput Tester1", "send SceneMaker RegistUser");
		Game.Until(() => Application.loadedLevelName == "SLobby", 30, "the lobby");
	}
}
