using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class J13Scratch
{
	[Fact]
	public void Deny()
	{
		Game.Lobby("ScrA");
		var S = Game.Server.Store;
		lock (S.Lock) { var o = S.NewUser("ScrB", 0, null, null); S.Board.Add(new GameServer.Post { Srl = S.NextSrl++, UserSrl = o.Srl, Memo = "p1", RegDate = Store.Now() - 60 }); S.Board.Add(new GameServer.Post { Srl = S.NextSrl++, UserSrl = o.Srl, Memo = "p2", RegDate = Store.Now() }); }
		string bar = "\"UI Root/TopPanel/TopBar1(Clone)\"";
		Game.Run("send " + bar + " OpenAllMessageBoard", "wait 1");
		Program.Execute("show \"UI Root/TopPanel/TopBar1(Clone)/AllMessageBoardPanel\"");
		Game.Run("send \"UI Root/TopPanel/TopBar1(Clone)/AllMessageBoardPanel/MessageBoardReuseList/Row0\" DenyBtn", "send \"UI Root/OkCancelPanel(Clone)\" OKBtn", "wait 1");
		Console.WriteLine("srl " + PlayerManager.GetInst().m_iMessageBoardSrl + " list " + string.Join(",", PlayerManager.GetInst().GetMessageBoardList().Select(m => m.m_iMessageSrl + ":" + m.m_isDeny)));
		Program.Execute("show \"UI Root/TopPanel/TopBar1(Clone)/AllMessageBoardPanel\"");
	}
}
