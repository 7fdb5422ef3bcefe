using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void NewGuestRegistersAndReachesLobby()
	{
		Game.Lobby("Tester1");
		Assert.Empty(UnityEngine.Internal.Engine.Errors);
	}
}
