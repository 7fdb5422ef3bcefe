// Stand-in for the game's servers: the socket framing the gate and relay servers share, [u16 length][u16 command][payload], little-endian.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Conn
	{
		readonly TcpClient m_kClient;
		readonly NetworkStream m_kStream;
		readonly object m_kWrite = new object();

		public Conn(TcpClient c)
		{
			m_kClient = c;
			c.NoDelay = true;
			m_kStream = c.GetStream();
		}

		/// <summary>The length field counts the command and the payload, not itself (GateServer/RelayServer.SendPacket).</summary>
		public void Send(int cmd, byte[] payload)
		{
			payload = payload ?? new byte[0];
			var buf = new byte[4 + payload.Length];
			BitConverter.GetBytes((ushort)(2 + payload.Length)).CopyTo(buf, 0);
			BitConverter.GetBytes((ushort)cmd).CopyTo(buf, 2);
			payload.CopyTo(buf, 4);
			try { lock (m_kWrite) m_kStream.Write(buf, 0, buf.Length); }
			catch (Exception) { Close(); }
		}

		public void SendJson(int cmd, JsonNode json) { Send(cmd, Encoding.UTF8.GetBytes(json.ToJsonString())); }

		/// <summary>Reads one frame; false when the peer closed or sent a length under 2.</summary>
		public bool Read(out int cmd, out byte[] payload)
		{
			cmd = 0; payload = null;
			var head = new byte[2];
			if (!Fill(head)) return false;
			int len = BitConverter.ToUInt16(head, 0);
			if (len < 2) return false;
			var body = new byte[len];
			if (!Fill(body)) return false;
			cmd = BitConverter.ToUInt16(body, 0);
			payload = new byte[len - 2];
			Array.Copy(body, 2, payload, 0, len - 2);
			return true;
		}

		bool Fill(byte[] b)
		{
			int got = 0;
			try
			{
				while (got < b.Length)
				{
					int n = m_kStream.Read(b, got, b.Length - got);
					if (n <= 0) return false;
					got += n;
				}
			}
			catch (IOException) { return false; }
			catch (ObjectDisposedException) { return false; }
			return true;
		}

		/// <summary>Handles each frame under the server's lock until the peer closes; a bad packet is logged and skipped.</summary>
		public void Pump(object l, string who, Action<int, byte[]> handle)
		{
			int cmd; byte[] data;
			while (Read(out cmd, out data))
			{
				lock (l)
				{
					try { handle(cmd, data); }
					catch (Exception e) { Console.WriteLine(who + ": bad packet " + cmd + ": " + e.Message); }
				}
			}
		}

		public void Close() { try { m_kClient.Close(); } catch (Exception) { } }

		/// <summary>Accepts on 127.0.0.1:port (0 = any free port) and serves each client on its own thread; returns the port.</summary>
		public static int Listen(int port, Action<Conn> serve)
		{
			var l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			new Thread(() =>
			{
				while (true)
				{
					TcpClient c;
					try { c = l.AcceptTcpClient(); } catch (Exception) { return; }
					new Thread(() => { var conn = new Conn(c); try { serve(conn); } finally { conn.Close(); } }) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}
	}
}
