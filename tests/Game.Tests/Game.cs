// Runs the game as the start does (player/), with the server stand-in in the test's process.
using System;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static ServerHost s_server;
	public static ServerHost Server => s_server;

	// a fresh device (new data folder) unless one is given, the server running, the Login scene loaded
	public static string Start(string dataDir = null)
	{
		if (s_server == null)
		{
			string dir = Source();
			while (!Directory.Exists(Path.Combine(dir, "data", "CsvFiles"))) dir = Path.GetDirectoryName(dir);
			s_server = ServerHost.Start(0, 0, 0, Path.Combine(dir, "data", "CsvFiles"));
			Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + s_server.Store.WebPort);
			Program.Setup();
		}
		dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Engine.Reset(dataDir);
		Engine.LoadLevel("Login");
		return dataDir;
	}

	// a new player who has done the tutorial on this device, registered under the name and standing in the lobby
	// (loginType "GUEST": a device that logs in as a guest)
	public static string Lobby(string name, string loginType = null)
	{
		string dir = Start();
		PlayerPrefs.SetInt("tutorial", 1);
		if (loginType != null) PlayerPrefs.SetString("LoginType", loginType);
		Until(() => Active("SceneMaker/m_pInputBg"), 60, "the nickname panel");
		Run("input SceneMaker/m_pIdInput " + name, "send SceneMaker RegistUser");
		TouchToStart();
		return dir;
	}

	// from the login's "touch the screen" into the lobby (image notices closed)
	public static void TouchToStart()
	{
		Until(() => Scene<login_sceneMaker>().m_pProgressStateLabel.GetComponent<UILabel>().text.Trim('.') != "", 60, "touch to start");
		Run("send SceneMaker NextSceneGo");
		Until(() =>
		{
			if (Application.loadedLevelName == "Login" && Active("SceneMaker/m_pImageNoticePanel")) Run("send SceneMaker OnImageNoticePanelOkBtn");
			return Application.loadedLevelName == "SLobby";
		}, 60, "the lobby");
		Frames(2);
	}

	// the player of this device starts the game again (it logs in anew) and goes to the lobby
	public static void Relogin(string dir)
	{
		Start(dir);
		TouchToStart();
	}

	// a new server stand-in (no players) on new ports, reading its settings from the environment
	public static void NewServer()
	{
		s_server = null;
		Start();
	}

	static string Source([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

	// typed commands as the start takes them; `wait` steps the frames
	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			float wait = Program.Execute(line);
			if (wait > 0) Frames(wait);
		}
	}

	// steps frames for the given game seconds, letting the network answer in between
	public static void Frames(float seconds)
	{
		for (int i = 0; i < seconds * Engine.FrameRate; i++) { Engine.Step(); Thread.Sleep(1); }
	}

	// steps frames until the condition holds; fails after the given game seconds
	public static void Until(Func<bool> condition, float seconds = 20, string what = "condition")
	{
		for (int i = 0; i < seconds * Engine.FrameRate; i++)
		{
			if (condition()) return;
			Engine.Step();
			Thread.Sleep(2);
		}
		Assert.True(condition(), what + " within " + seconds + " s; errors: " + string.Join(" | ", Engine.Errors));
	}

	// as Until, with the frames at their real rate: for waits on the network while the game counts its time (matchmaking)
	public static void UntilLive(Func<bool> condition, float seconds, string what)
	{
		for (int i = 0; i < seconds * Engine.FrameRate && !condition(); i++) { Engine.Step(); Thread.Sleep(1000 / Engine.FrameRate); }
		Assert.True(condition(), what + " within " + seconds + " s; errors: " + string.Join(" | ", Engine.Errors));
	}

	public static T Scene<T>() where T : Component => GameObject.Find("SceneMaker").GetComponent<T>();
	public static bool Active(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy; }
}
