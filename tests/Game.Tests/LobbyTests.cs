using UnityEngine;
using Xunit;

public class LobbyTests
{
	[Fact]
	public void Debug1()
	{
		Game.Start();
		PlayerPrefs.SetInt("tutorial", 1);
		Game.Until(() => Game.Active("SceneMaker/m_pInputBg"), 20, "the nickname panel");
		Game.Run("input SceneMaker/m_pIdInput Dbg1", "send SceneMaker RegistUser");
		System.Console.WriteLine(PlayerManager.GetInst().m_strServerIp + " port " + Game.Server.Store.WebPort); Game.Frames(3); Program.Execute("show"); for (int i = 0; i < 3; i++) { Game.Frames(1); System.Console.WriteLine(i + " " + Application.loadedLevelName + " [" + Game.Scene<login_sceneMaker>().m_pProgressStateLabel.GetComponent<UILabel>().text + "] " + Game.Active("SceneMaker/m_pInputBg") + " " + Game.Scene<login_sceneMaker>().m_pIdInput.label.text + " " + UnityEngine.Internal.Engine.Errors.Count + " users " + Game.Server.Store.ToString()); }
	}
}
