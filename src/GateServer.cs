/*
 * Maintains one TCP connection to a gate server for room joining and matchmaking. Messages are
 * framed as a two-byte length written by BitConverter, then a two-byte command, then a UTF-8 JSON
 * body. Connect starts an asynchronous connect, and OnConnected starts a receive loop and flags a
 * ping round. OnReceived appends bytes to a buffer it shares with Update, which advances its
 * timers by Time.deltaTime, sends heartbeats and pings, and cuts whole frames out of that buffer
 * under a lock for RecvPacket to dispatch. Failures close the socket and are reported by setting
 * an error flag and type on whichever lobby or ready scene maker is registered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using ChemiJson;


public class GateServer
{
    /// <summary>
    /// Codes written into the two-byte command field by SendPacket; each Send* method below uses
    /// one of them.
    /// </summary>
    public enum CommandList
    {
	    HEARTBEAT = 1,
	    PING = 2,
	    BC = 3,
	    USER_HASH_SET = 4,
	    USER_HASH_DEL = 5,
	    ROOM_HASH_SET = 6,
	    ROOM_HASH_DEL = 7,
	    QUICK_MATCH = 8,
	    ROOM_JOIN = 9,
	    ROOM_MATCH = 10,
    }
    
    /// <summary>
    /// Codes read from the command field of received frames: responses are numbered 101 to 106,
    /// errors 201 to 207 and events 301 to 310. RecvPacket switches on these values.
    /// </summary>
    public enum RecvCommandList
    {
	    RES_PING = 101,
	    RES_ROOM_HASH_DEL = 102,
	    RES_ROOM_HASH_SET = 103,
	    RES_USER_HASH_DEL = 104,
	    RES_USER_HASH_SET = 105,
	    RES_ROOM_JOIN = 106,
	    ERR_ROOM_HASH_DEL = 201,
	    ERR_ROOM_HASH_SET = 202,
	    ERR_USER_HASH_DEL = 203,
	    ERR_USER_HASH_SET = 204,
	    ERR_QUICK_MATCH = 205,
	    ERR_ROOM_JOIN = 206,
	    ERR_ROOM_MATCH = 207,
	    EVT_BC = 301,
	    EVT_ROOM_HASH_DEL = 302,
	    EVT_ROOM_HASH_SET = 303,
	    EVT_USER_HASH_DEL = 304,
	    EVT_USER_HASH_SET = 305,
	    EVT_MATCH_START = 306,
	    EVT_MATCH_FAIL = 307,
	    EVT_MATCH_END = 308,
	    EVT_ROOM_JOIN = 309,
	    EVT_ROOM_OUT = 310,
	}
    
    /// <summary>
    /// Values passed to GateServerErrorCheck, which copies the chosen one onto the registered scene
    /// makers.
    /// </summary>
    public enum GateServerError
    {
    	CONNECT_ALLREADY = 0,
        CONNECT_EXCEPTION = 1,
        CONNECTED_EXCEPTION = 2,
        CONNECT_TIMEOUT = 3,
        SEND_EXCEPTION = 4,
        SENDED_EXCEPTION = 5,
        RECV_EXCEPTION = 6,
        RECV_ZERO = 7,
        RECVED_EXCEPTION = 8,
        ROOM_FULL = 9,
        ROOM_VER_DIFFERENT = 10,
        PACKET = 11,
        MATCH_TIMEOUT = 12,
        CONNECT_IP_ERROR = 13,
    };

	public class UserInfo
	{
	    
		private string m_strRoomName;
		private int    m_iTeam;
		private string m_strSrl;
	}
    
    /// <summary>
    /// A new client is created on each Connect. Its underlying Socket is what SendPacket writes to
    /// and what CloseSocket shuts down.
    /// </summary>
    private TcpClient m_kTcpClient = null;
    /// <summary>
    /// A 20480-byte (1024*20) scratch buffer that every BeginReceive fills. OnReceived copies the
    /// bytes out before it posts the next receive into the same buffer.
    /// </summary>
    private byte[]    m_pRecvData = null;
    /// <summary>
    /// Received bytes that no frame has consumed yet. OnReceived appends to it on a socket callback
    /// thread, and Update removes whole frames from the front; both do so while holding the lock on
    /// this object. It stays null until OnConnected allocates it.
    /// </summary>
    private byte[]    m_pRecvCompleteData = null;
    /// <summary>
    /// Set by OnConnected on the callback thread. Update sees it and sends the first ping from the
    /// main thread.
    /// </summary>
    private bool      m_isPingCheck = false;
    /// <summary>
    /// The number of ping replies still expected in the current round.
    /// </summary>
    private int       m_iPingCheckCount = 0;
    /// <summary>
    /// While a round runs, this holds the summed round-trip milliseconds. After the last reply it
    /// holds their average.
    /// </summary>
    private int       m_iPing = 0;
    /// <summary>
    /// The Time.time at which the last ping was queued.
    /// </summary>
    private float     m_fPingTimer = 0;
    /// <summary>
    /// Seconds since the last heartbeat. SendHeartBeatPacket resets it.
    /// </summary>
    private float     m_fHearBeatTimer = 0;
    private string    m_strRecvMsg = string.Empty;
    /// <summary>
    /// Chosen at the end of each ping round and sent as isSoloMatch in the quick-match request.
    /// </summary>
    private bool      m_isSoloMatch = false;
    /// <summary>
    /// MatchStartPacketCheck sets this, and MatchPacketCheck clears it when the match result
    /// arrives.
    /// </summary>
    private bool      m_isStandBy = false;
    private static GateServer m_pInst = null;
    /// <summary>
    /// True from a successful OnConnected until CloseSocket. It gates sending, the frame slicing in
    /// Update and the handling in OnReceived.
    /// </summary>
    public bool       m_isConnect = false;
    /// <summary>
    /// True while a BeginConnect is pending. Update uses it to time out the attempt.
    /// </summary>
    public bool       m_isConnectStart = false;
    /// <summary>
    /// An average ping in milliseconds at or above this value makes the next quick match a solo
    /// match.
    /// </summary>
    private const int PING_VALUE = 160;
	public string     m_strGateServerDns;
    /// <summary>
    /// Parsed with int.Parse inside Connect's try block. A non-numeric value is therefore reported
    /// as CONNECT_EXCEPTION.
    /// </summary>
    public string     m_strGateServerPort;
    /// <summary>
    /// Seconds since Connect started. Update aborts the attempt once this exceeds 5.
    /// </summary>
    public float      m_isConnectStartTimer = 0;
    /// <summary>
    /// Error targets for GateServerErrorCheck. Connect points the lobby one at the current scene
    /// and clears the ready one.
    /// </summary>
    public slobby_sceneMaker m_pLobbySceneMaker = null;
    public sready_sceneMaker m_pReadySceneMaker = null;
    /// <summary>
    /// Decides which error OnConnected reports for socket error code 10013: CONNECT_IP_ERROR when
    /// true, CONNECTED_EXCEPTION otherwise.
    /// </summary>
    public bool       m_isFirstConnect = false;
    
    //맨처음 실행
    public GateServer()
    {
		m_isConnect = false;
    }
    
    //객체 얻어옴
	public static GateServer GetInst()
	{
		// Creates the instance on the first call. Every later call returns the same object until
		// Destroy clears it.
		if(m_pInst == null)
		{
			m_pInst = new GateServer();
		}
				
		return m_pInst;
	}
	
	//객체 삭제
	public static void Destroy()
	{
		// Only drops the static reference and does not call CloseSocket. The next GetInst builds a
		// fresh instance with default state.
		m_pInst = null;
	}
    
    //반복처리
    public void Update()
    {
    	// The timer only runs while a connect is pending. OnConnected clears the flag, so the
    	// timer stops whether the connect succeeded or failed.
    	if(m_isConnectStart)
    	{
    		m_isConnectStartTimer += Time.deltaTime;

    		if(m_isConnectStartTimer > 5)
    		{
    			SubUtil.ShowLog("gate server connect time over");
    			m_isConnectStart = false;
            	CloseSocket();
            	// CloseSocket does nothing while m_isConnect is false, which is the case during a
            	// pending connect. The TcpClient is therefore closed directly here to abandon the
            	// attempt.
            	m_kTcpClient.Close();
            	
            	GateServerErrorCheck(GateServerError.CONNECT_TIMEOUT);
    		}
    	}
    
    	//연결 되었을경우 계속 체크하면서 보냄
    	if(m_isConnect == true)
    	{
    		//멈추지 않도록 보내고 받고 하는것을 체크
    		m_fHearBeatTimer += Time.deltaTime;

            // SendHeartBeatPacket resets the timer, so this sends one heartbeat per HEARTBEAT_TIME
            // interval.
            if(m_fHearBeatTimer >= Globals.HEARTBEAT_TIME)
            {
    			SendHeartBeatPacket();
    		}
             
            // The flag is consumed once. SendPingPacket records the send time that PingPacketCheck
            // later subtracts.
            if(m_isPingCheck == true)
            {
            	m_isPingCheck = false;
            	SendPingPacket();
			}
			
			//패킷 처리 체크
			while(m_pRecvCompleteData.Length >= 2)
			{
				
				// The lock is taken for each frame and released before RecvPacket runs. The
				// handler therefore works without holding it, and OnReceived can keep appending in
				// the meantime.
				System.Threading.Monitor.Enter(this);
				
				byte[] dataSizebyte = new byte[2];
				Array.Copy(m_pRecvCompleteData, 0, dataSizebyte, 0, 2);
				// The frame size is the 2 prefix bytes plus the value they hold. On a
				// little-endian machine, the prefix bytes 06 00 give 6, so the frame is 8 bytes: a
				// command and a 4-byte body.
				int dataSize = 2 + BitConverter.ToUInt16(dataSizebyte, 0);
   				
   				// If the whole frame has not arrived yet, the loop stops and waits for more bytes
   				// on a later Update.
   				if(dataSize <= m_pRecvCompleteData.Length)
   				{
   					byte[] readData = new byte[dataSize];
	   				
	   				Array.Copy(m_pRecvCompleteData, 0, readData, 0, dataSize);
	   				
	   				int reLength = m_pRecvCompleteData.Length - dataSize;
	   				
	   				// Moves the unread bytes to the front of the same array and then shrinks it.
	   				// For example, a 20-byte buffer holding one 8-byte frame leaves 12 bytes at
	   				// indexes 0 to 11, and the array is resized to 12.
	   				Array.Copy(m_pRecvCompleteData, dataSize, m_pRecvCompleteData, 0, reLength); 
		   			m_pRecvCompleteData = SubUtil.ResizeArray(m_pRecvCompleteData, reLength);
		   				
		   			System.Threading.Monitor.Exit(this);
		   				
	   				RecvPacket(readData);
	   			}
	   			else
	   			{
	   				System.Threading.Monitor.Exit(this);
	   				break;
	   			}
			}
    	}
     }
	
	/// <summary>
	/// Only records the error. The flag and type are set on each scene maker that is registered,
	/// possibly both, and those objects decide what to show.
	/// </summary>
	void GateServerErrorCheck(GateServerError error)
	{
		if(m_pLobbySceneMaker != null)
    	{
    		m_pLobbySceneMaker.m_isGateServerError = true;
    		m_pLobbySceneMaker.m_eGateServerErrorType = error;
    	}
    	
    	if(m_pReadySceneMaker != null)
    	{
    		m_pReadySceneMaker.m_isGateServerError = true;
    		m_pReadySceneMaker.m_eGateServerErrorType = error;
    	}
	}
    
    //TCP연결
    public void Connect()
    {
    	// Logs the target host and port.
    	SubUtil.ShowLog("gate server connect start : " + m_strGateServerDns + ":" + m_strGateServerPort);
    	
    	// The timer and flag are set before BeginConnect, so Update can abort the attempt if no
    	// callback arrives within 5 seconds.
    	m_isConnectStartTimer = 0;
    	m_isConnectStart = true;
    	
    	// Only the lobby scene maker receives errors that happen during connect. It is looked up
    	// on the GameObject named "SceneMaker".
    	m_pReadySceneMaker = null;
    	
    	m_pLobbySceneMaker = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
    	
        try
        {
        	// A new IPv4 client is made for each attempt. BeginConnect passes that client as its
        	// state, so OnConnected ends the connect on the same object. When already connected,
        	// the existing socket is closed and CONNECT_ALLREADY is reported instead of
        	// reconnecting.
        	if(m_isConnect == false)
	        {
				m_kTcpClient = new TcpClient(AddressFamily.InterNetwork);
	            
	            //받아오기위한 작업
	            m_kTcpClient.ReceiveTimeout = 0;
	            // A timeout of 0 means no timeout. These properties affect blocking calls, while
	            // this class uses the Begin/End methods.
	            m_kTcpClient.SendTimeout = 0;
	            
	            //연결
	            m_kTcpClient.BeginConnect(m_strGateServerDns, int.Parse(m_strGateServerPort), new AsyncCallback(OnConnected) , m_kTcpClient );
	        }
	        else
	        {
	        	SubUtil.ShowLog("gate server allready connect");
	        	CloseSocket();
	        	
	        	GateServerErrorCheck(GateServerError.CONNECT_ALLREADY);  	
	        }
		}
		catch ( Exception e )
		{
		    // Catches errors from creating the client or starting the connect, including int.Parse
		    // on the port. CloseSocket has no effect here unless a connection already exists.
		    SubUtil.ShowLog("gate server connect exception : " + e.ToString());
			CloseSocket();
			
			GateServerErrorCheck(GateServerError.CONNECT_EXCEPTION);
		}
    }
    
    //TCP 연결 완료
    private void OnConnected(IAsyncResult ar)
	{
		// Runs on a callback thread. The start flag is cleared first so that Update's 5-second
		// timeout stops whatever the outcome is.
		m_isConnectStart = false;
		try
		{
		    TcpClient client = (TcpClient)ar.AsyncState;
			client.EndConnect( ar );
			
			// Both buffers are allocated before m_isConnect becomes true, so Update never reads a
			// null m_pRecvCompleteData.
			m_pRecvData = new byte[1024*20];
			m_pRecvCompleteData = new byte[0];
			
            //연결
            m_iPingCheckCount = Globals.PING_CHECK_COUNT;
            // The reply counter is reset on the line above and the sum is cleared here, so a round
            // averages only this connection's replies.
            m_iPing = 0;
			m_isPingCheck = true;

			// This must be set before the first receive, because OnReceived ignores completions
			// while m_isConnect is false.
			m_isConnect = true;
	     	Receive(client.Client, this.m_pRecvData);
        }
        catch(SocketException e)
        {
            SubUtil.ShowLog("gate server connected socket exception : " + e.ToString() + "\n" + e.ErrorCode);
            CloseSocket();
            
            // Socket error code 10013 is split by m_isFirstConnect. Every other socket error is
            // reported as CONNECTED_EXCEPTION.
            if(e.ErrorCode == 10013)
            {
            	if(m_isFirstConnect == true)
            	{
            		GateServerErrorCheck(GateServerError.CONNECT_IP_ERROR);
            	}
            	else
            	{
            		GateServerErrorCheck(GateServerError.CONNECTED_EXCEPTION);
            	}
            }
            else
            {
            	GateServerErrorCheck(GateServerError.CONNECTED_EXCEPTION);
            }
        }
        catch(Exception e)
        {
            // Any other failure, including one from EndConnect after the timeout closed the
            // client, is reported as CONNECTED_EXCEPTION.
            SubUtil.ShowLog("gate server connected exception : " + e.ToString());
            CloseSocket();
            
            GateServerErrorCheck(GateServerError.CONNECTED_EXCEPTION);
        }
	}
    
    //Send를 할때 넘어옴
    public void Send(Socket client, byte[] data)
    {   
    	// Only errors raised while starting the send are caught here and reported as
    	// SEND_EXCEPTION. The completion is handled in OnSended. This method does not check
    	// m_isConnect; SendPacket does.
    	try
        {
            client.BeginSend(data, 0, data.Length, SocketFlags.None,new AsyncCallback(OnSended), client);
        }
        catch (Exception e)
        {
            SubUtil.ShowLog("gate server send exception : " + e.ToString());
            CloseSocket();
            
            GateServerErrorCheck(GateServerError.SEND_EXCEPTION);
        }
    }
    
    //보낸후 처리
    private void OnSended(IAsyncResult ar)
    {
        try
        {
            Socket client = (Socket)ar.AsyncState;
            // Completes the send. A failure reported by EndSend closes the connection and is
            // reported as SENDED_EXCEPTION.
            client.EndSend(ar);
        }
        catch (Exception e)
        {
            SubUtil.ShowLog("gate server sended exception : " + e.ToString());
            CloseSocket();
            
            GateServerErrorCheck(GateServerError.SENDED_EXCEPTION);
        }
    }
    
    //Recv를 할때 넘어옴
    public void Receive(Socket client, Byte[] buffer)
    {   
    	// Posts the first receive. OnReceived always copies from m_pRecvData, so the buffer passed
    	// in must be m_pRecvData, as OnConnected does.
    	try
        {
            client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None,new AsyncCallback(OnReceived), client);
        }
        catch (Exception e)
        {
            SubUtil.ShowLog("gate server recv exception : " + e.ToString());
            CloseSocket();
            
            GateServerErrorCheck(GateServerError.RECV_EXCEPTION);
        }
    }
    
    //받은후 처리
    private void OnReceived(IAsyncResult ar)
    {
        try
        {
        	// The lock is held for the whole callback, including the next BeginReceive and any
        	// error report. It is the same lock Update takes when slicing frames.
        	System.Threading.Monitor.Enter(this);
        	
        	// After CloseSocket, a late completion does nothing and posts no further receive,
        	// which ends the receive loop.
        	if(m_isConnect == true)
        	{
        		Socket client = (Socket)ar.AsyncState;
	            int recvSize = client.EndReceive(ar);
				
				// EndReceive returning 0 means the peer closed the connection. This is reported as
				// RECV_ZERO.
				if(recvSize > 0)
				{
					//기존 버퍼 크기 구함
					int beforeSize = m_pRecvCompleteData.Length;
					
					//버퍼에 데이타 추가
					m_pRecvCompleteData = SubUtil.ResizeArray(m_pRecvCompleteData, m_pRecvCompleteData.Length + recvSize);
					// Appends the new bytes after the leftovers. With 3 leftover bytes and 10
					// received, the array grows to 13 and the new bytes fill indexes 3 to 12. The
					// next receive reuses m_pRecvData only after this copy.
					Array.Copy(m_pRecvData, 0, m_pRecvCompleteData, beforeSize, recvSize);
					
					//게이트 서버로부터 계속 받기
		     		client.BeginReceive(m_pRecvData, 0, m_pRecvData.Length, SocketFlags.None, new AsyncCallback(OnReceived), client);	   			
				}
				else
				{
					SubUtil.ShowLog("gate server recved size 0");
	            	CloseSocket();
	            	
	            	GateServerErrorCheck(GateServerError.RECV_ZERO);
	            	
	            	return;
				}       		
        	}
        }
        catch (Exception e)
        {
            // Any exception in the callback, whether from EndReceive or from posting the next
            // receive, closes the connection and is reported as RECVED_EXCEPTION.
            SubUtil.ShowLog("gate server recved exception : " + e.ToString());
            CloseSocket();
            
            GateServerErrorCheck(GateServerError.RECVED_EXCEPTION);
            
            return;
        }
        finally
        {
        	// Releases the lock on every path, including both early returns.
        	System.Threading.Monitor.Exit(this);
        }
    }
    
    //상대와 연결을 끊음
    public void CloseSocket()
	{
		// Does work only while connected. The flag is cleared before the shutdown, so a receive
		// that completes because of the close finds it false and returns quietly.
		if(m_isConnect == true)
		{
			m_isConnect = false;
			// Shuts down and closes the underlying Socket. The TcpClient object itself is closed
			// only on Update's timeout path.
			m_kTcpClient.Client.Shutdown(SocketShutdown.Both);
			m_kTcpClient.Client.Close();
			
			SubUtil.ShowLog("close gate server socket");
		}
	}
	

    //패킷 보냄
    public void SendPacket(CommandList command, byte[] data)
    {
    	// Builds the frame as [length:2][command:2][body]. The length counts the command and body
    	// but not itself, and Update and RecvPacket add those 2 bytes back. A PING with no body
    	// has length 2 and a 4-byte frame; a 10-byte body gives length 12 and a 14-byte frame.
    	byte[] dataSizeByte = new byte[2];
    	byte[] commandByte = new byte[2];
    	
    	commandByte = BitConverter.GetBytes((ushort)command);
    	
    	byte[] sendData;
    	
		if(data != null)
		{
			// The length is cast to ushort, so it can only describe a command plus body totalling
			// up to 65535 bytes.
			dataSizeByte = BitConverter.GetBytes((ushort)(commandByte.Length + data.Length));
			
			sendData = SubUtil.CombineByte(dataSizeByte, commandByte);
			
			sendData = SubUtil.CombineByte(sendData, data);
		}
		else
		{
			dataSizeByte = BitConverter.GetBytes((ushort)commandByte.Length);
			
			sendData = SubUtil.CombineByte(dataSizeByte, commandByte);
		}
    	
    	// The frame is always built, but it is sent and logged only while connected. Otherwise it
    	// is dropped without an error.
    	if(m_isConnect == true)
    	{
    		Send(m_kTcpClient.Client, sendData);
    		
    		if(data != null)
    		{
   				SubUtil.ShowLog("Gate Server Send Data (" + command + ")\n" + System.Text.Encoding.UTF8.GetString(data , 0 , data.Length) );
    		}
    		else
    		{
   				SubUtil.ShowLog("Gate Server Send Data (" + command + ")\nnull");
    		}
		}
    }
    
    //패킷 받음
    private void RecvPacket(byte[] data)
    {
		// Receives one complete frame that Update has already cut out of the buffer.
		byte[] dataSizeByte = new byte[2];
		byte[] commandByte = new byte[2];
		
		Array.Copy(data, 0, dataSizeByte, 0, 2);
		
		int dataSize = BitConverter.ToUInt16(dataSizeByte, 0);
		
		// A length under 2 cannot hold a command, and an array shorter than the declared length
		// cannot hold the body. Either case closes the connection and is reported as PACKET.
		if(dataSize < 2 || data.Length < dataSize + 2)
		{
			SubUtil.ShowLog("gate server packet size error : " + dataSize);
			CloseSocket();
			
			GateServerErrorCheck(GateServerError.PACKET);
			return;
		}
		
		Array.Copy(data, 2, commandByte, 0, 2);
		int command = BitConverter.ToUInt16(commandByte, 0);

		// The body is the declared length minus the command bytes. A declared length of 2 gives an
		// empty body, which is logged as "null".
		byte[] readData = new byte[dataSize - 2];

		Array.Copy(data, 4, readData, 0, dataSize - 2);
		
		if(readData.Length != 0)
		{
    		SubUtil.ShowLog("Gate Server Recv Data (" + (RecvCommandList)command + ")\n" + System.Text.Encoding.UTF8.GetString(readData , 0 , readData.Length) );	
		}
		else
		{
			SubUtil.ShowLog("Gate Server Recv Data (" + (RecvCommandList)command + ")\nnull");	
		}
		
		// Codes whose case is empty, and codes outside the enum, are logged and otherwise ignored.
		switch((RecvCommandList)command)
		{
			case RecvCommandList.RES_PING            : PingPacketCheck();                                                      break;
			case RecvCommandList.RES_ROOM_HASH_DEL   :                                                                         break;
			case RecvCommandList.RES_ROOM_HASH_SET   : RefreshReadyScene(null);                                                      break;
			case RecvCommandList.RES_USER_HASH_DEL   :                                                                         break;
			case RecvCommandList.RES_USER_HASH_SET   : RefreshReadyScene(null);                                                      break;
			case RecvCommandList.RES_ROOM_JOIN       : MyRoomJoinPacketCheck(readData);                                        break;
			case RecvCommandList.ERR_ROOM_HASH_DEL   : ErrorPacketCheck(RecvCommandList.ERR_ROOM_HASH_DEL, readData);          break;
			case RecvCommandList.ERR_ROOM_HASH_SET   : ErrorPacketCheck(RecvCommandList.ERR_ROOM_HASH_SET, readData);          break;
			case RecvCommandList.ERR_USER_HASH_DEL   : ErrorPacketCheck(RecvCommandList.ERR_USER_HASH_DEL, readData);			break;
			case RecvCommandList.ERR_USER_HASH_SET   : ErrorPacketCheck(RecvCommandList.ERR_USER_HASH_SET, readData);          break;
			case RecvCommandList.ERR_QUICK_MATCH     : ErrorPacketCheck(RecvCommandList.ERR_QUICK_MATCH, readData);            break;
			case RecvCommandList.ERR_ROOM_JOIN       : ErrorPacketCheck(RecvCommandList.ERR_ROOM_JOIN, readData);              break;
			case RecvCommandList.ERR_ROOM_MATCH      : ErrorPacketCheck(RecvCommandList.ERR_ROOM_MATCH, readData);             break;
			case RecvCommandList.EVT_BC              : BCCheck(readData);                                                      break;
			case RecvCommandList.EVT_ROOM_HASH_DEL   :                                                                           break; 
			case RecvCommandList.EVT_ROOM_HASH_SET   : RoomHashSetCheck(readData);                                               break;
			case RecvCommandList.EVT_USER_HASH_DEL   :                                                                           break;
			case RecvCommandList.EVT_USER_HASH_SET   : UserHashSetCheck(readData);                                               break;
			case RecvCommandList.EVT_MATCH_START     : MatchStartPacketCheck();                                                  break;
			case RecvCommandList.EVT_MATCH_FAIL      :                                                                           break;
			case RecvCommandList.EVT_MATCH_END       : MatchPacketCheck(readData);                                             break;
			case RecvCommandList.EVT_ROOM_JOIN       : OtherRoomJoinPacketCheck(readData);                                     break;
			case RecvCommandList.EVT_ROOM_OUT        : OtherRoomOutPacketCheck(readData);                                      break;
		}
    }
    
    public void SendPingPacket()
    {
		// The time is stamped after the send is queued. Because both the stamp and the reading in
		// PingPacketCheck come from Time.time on the main thread, the measured round trip is the
		// gap between the frames that sent the ping and handled its reply.
		SendPacket(CommandList.PING, null);
		
		m_fPingTimer = Time.time;
    }
    
    public void SendHeartBeatPacket()
    {
    	SendPacket(CommandList.HEARTBEAT, null);
    	
    	// Resets the interval even when SendPacket dropped the heartbeat because the connection
    	// was down.
    	m_fHearBeatTimer = 0;	
    }
    
    public void SendBcPacket(byte[] data)
    {
    	// The body bytes are sent unchanged. The HASH_SET wrappers below do the same, and the
    	// HASH_DEL ones send no body.
    	SendPacket(CommandList.BC, data);
    }
    
    public void SendUserHashSet(byte[] userHash)
    {
    	SendPacket(CommandList.USER_HASH_SET, userHash);	
    }
    
    public void SendUserHashDel()
    {
    	SendPacket(CommandList.USER_HASH_DEL, null);
    }
    
    public void SendRoomHashSet(byte[] roomHash)
	{
		SendPacket(CommandList.ROOM_HASH_SET, roomHash);
	}
	
	public void SendRoomHashDel()
	{
    	SendPacket(CommandList.ROOM_HASH_DEL, null);	
	}
	
	public void SendRoomMatchPacket()
	{
		// Builds the room-match request: a "where" object with an optional roomMap and a level,
		// then mode, isTeam, and a teams array of user-id arrays.
		JsonObjectCollection collection = new JsonObjectCollection();
		
		//원하는 방
		JsonObjectCollection where = new JsonObjectCollection("where");
		string roomMap = UserManager.GetInst().m_strMapName;
		// "RANDOM" leaves roomMap out of "where", so no map is requested.
		if(roomMap.Equals("RANDOM") == false)	where.Add(new JsonStringValue("roomMap", roomMap));
		
		// Sums every room user's grade badge for the current mode, and the next condition averages
		// it with integer division. Badges 3, 4 and 6 over 3 users give 13 / 3 = 4, which goes to
		// GetIsHardMatch: true gives level 2, false gives level 1. With no users the division
		// throws DivideByZeroException.
		int userTotalScore = 0;
		for(int i = 0; i < UserManager.GetInst().GetUserCount(); i++)
		{
			userTotalScore += UserManager.GetInst().GetUser(i).m_kGradeBadgeList[UserManager.GetInst().m_iGameMode];	
		}
		
		if(ExpTable.GetInst().GetIsHardMatch(userTotalScore / UserManager.GetInst().GetUserCount()) == true)
		{
			where.Add(new JsonNumericValue("level", 2));	
		}
		else
		{
			where.Add(new JsonNumericValue("level", 1));
		}
		
		collection.Add(where);
		
		collection.Add(new JsonNumericValue("mode", UserManager.GetInst().m_iGameMode));
		
		collection.Add(new JsonBooleanValue("isTeam", GameInfoManager.GetInst().m_pModeInfo[UserManager.GetInst().m_iGameMode].m_isTeam));
		
		JsonArrayCollection teams = new JsonArrayCollection("teams");
		// In mode 1, users are grouped into two arrays by m_iTeam 0 and 1, so users with any other
		// team value are left out. In every other mode, each user gets an array of their own.
		if(UserManager.GetInst().m_iGameMode == 1)
		{
			for(int i = 0; i < 2; i++)
			{
				JsonArrayCollection team = new JsonArrayCollection();
				for(int j = 0; j < UserManager.GetInst().GetUserCount(); j++)
				{
					if(i == UserManager.GetInst().GetUser(j).m_iTeam)
					{
						// The unique id string is parsed with int.Parse, so a non-numeric id
						// throws here.
						team.Add(new JsonNumericValue(int.Parse(UserManager.GetInst().GetUser(j).m_strUniqueId)));	
					}
				}

				teams.Add(team);			
			}
			
			for(int i = 0; i < teams.Count; i++)
			{
				// When exactly one of the two arrays is empty, it is removed. For example, if
				// every user is on team 0, the teams are [[ids],[]] and the second array is
				// removed at i = 1.
				if(((JsonArrayCollection)teams[i]).Count == 0)
				{
					teams.RemoveAt(i);
				}
			}
		}
		else
		{
			for(int i = 0; i < UserManager.GetInst().GetUserCount(); i++)
			{
				JsonArrayCollection team = new JsonArrayCollection();
				team.Add(new JsonNumericValue(int.Parse(UserManager.GetInst().GetUser(i).m_strUniqueId)));
				
				teams.Add(team);	
			}
		}
		
		collection.Add(teams);
		
		// The JSON text is encoded as UTF-8 and sent as the body.
		SendPacket(CommandList.ROOM_MATCH, System.Text.Encoding.UTF8.GetBytes(collection.ToString()) );
		
	}
	
	public void SendRoomMyInfoPacket()
	{
		// Builds the room-join request. userSrl, ver, roomName and isCreate sit at the top level,
		// hopeRoomHash holds the map, the user order, the mode and a seed, and userHash holds this
		// player's profile, character and optional pet.
		JsonObjectCollection collection = new JsonObjectCollection();
		collection.Add(new JsonNumericValue("userSrl", int.Parse(PlayerManager.GetInst().GetId()) ) );
		// The version is ROOM_VERSION, a dot, then the CSV pack version. ErrorPacketCheck maps
		// ERR_ROOM_JOIN code 3 to ROOM_VER_DIFFERENT.
		collection.Add(new JsonStringValue("ver", Globals.ROOM_VERSION + "." + UpdateManager.GetInst().GetCsvFilePackVer()) );
		
		JsonObjectCollection hopeRoomHash = new JsonObjectCollection("hopeRoomHash");
		collection.Add(new JsonStringValue("roomName", UserManager.GetInst().m_strRoomName) );
		collection.Add(new JsonBooleanValue("isCreate", UserManager.GetInst().m_isRoomCreate) );
		
		// Uses the stored LastMap preference, defaulting to "RANDOM". The mode below likewise
		// comes from the LastMode preference, defaulting to 0.
		string map = PlayerPrefs.GetString("LastMap", "RANDOM");
		hopeRoomHash.Add(new JsonStringValue("roomMap", map));
		
		//랜덤한 유저 순서 결정을 위한 리스트
		JsonArrayCollection normalCount = new JsonArrayCollection();
		// Draws from the pool without replacement to make a permutation of 0 to MAX_ROOM_USER-1.
		// With 4 slots and a pool of [0,1,2,3], drawing index 2 yields 2 and leaves [0,1,3], and
		// so on until the pool is empty.
		JsonArrayCollection userSequence = new JsonArrayCollection();
		for(int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			normalCount.Add(new JsonNumericValue(i));	
		}
		
		for(int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			int index = new System.Random().Next(normalCount.Count);
			
			userSequence.Add(new JsonNumericValue(int.Parse(normalCount[index].GetValue().ToString())));
			
			normalCount.RemoveAt(index);
		}
		
		// The shuffled values are copied into an array created with the key "userSequence",
		// because the working list was built without a name.
		JsonArrayCollection userSeq = new JsonArrayCollection("userSequence");
		for(int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			userSeq.Add(new JsonNumericValue(int.Parse(userSequence[i].GetValue().ToString())));						
		}
		
		hopeRoomHash.Add(userSeq);
		
		hopeRoomHash.Add(new JsonNumericValue("mode", PlayerPrefs.GetInt("LastMode", 0)));
		
		// Next(9999999) returns a value from 0 to 9999998.
		hopeRoomHash.Add(new JsonNumericValue("seed", new System.Random().Next(9999999)));
		
		collection.Add(hopeRoomHash);
		
		JsonObjectCollection userHash = new JsonObjectCollection("userHash");
		
		User me = UserManager.GetInst().m_pMe;
		
		// The pet is optional, and petInfo is added below only when one is selected.
		CharacterOwn charOwn = CharManager.GetInst().GetCurCharacter();
		PetOwn petOwn = PetManager.GetInst().GetCurPet();
		
		userHash.Add(new JsonStringValue("userName", me.m_strName));
		// A new room member starts with winRate 0, not ready, and on team 0.
		userHash.Add(new JsonNumericValue("winRate", 0));
		userHash.Add(new JsonBooleanValue("isReady", false));
		userHash.Add(new JsonNumericValue("team", 0));
		// The preference defaults to 1, which is sent as true.
		userHash.Add(new JsonBooleanValue("isNoticeGateRoom", PlayerPrefs.GetInt("isNoticeGateRoom", 1) == 1 ? true : false));
		userHash.Add(new JsonNumericValue("prevSeasonRank", SeasonManager.GetInst().m_iMyPastSeasonRank));
		
		JsonArrayCollection badgeList = new JsonArrayCollection("badgeList");
		
		for(int i = 0; i < Globals.GAME_MODE_COUNT; i++)
		{
			// Each mode's badge is the grade for the player's total rank points in that mode.
			badgeList.Add(new JsonNumericValue(ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(i))));
		}
		
		userHash.Add(badgeList);
		userHash.Add(new JsonStringValue("country", PlayerManager.GetInst().m_strNationCode));
		
		JsonObjectCollection charInfo = new JsonObjectCollection("charInfo");
		
		charInfo.Add(new JsonNumericValue("charSrl", charOwn.GetChar().GetId()));
		// Slots 0 to 2 are indexed directly, so the slot list must hold at least three entries. An
		// empty slot is sent as skill id 0.
		charInfo.Add(new JsonNumericValue("skill1Slot", charOwn.GetSkillSlotList()[0].m_pSkill != null ? charOwn.GetSkillSlotList()[0].m_pSkill.GetSkill().GetId() : 0));
		charInfo.Add(new JsonNumericValue("skill2Slot", charOwn.GetSkillSlotList()[1].m_pSkill != null ? charOwn.GetSkillSlotList()[1].m_pSkill.GetSkill().GetId() : 0));
		charInfo.Add(new JsonNumericValue("skill3Slot", charOwn.GetSkillSlotList()[2].m_pSkill != null ? charOwn.GetSkillSlotList()[2].m_pSkill.GetSkill().GetId() : 0));
		
		int openSlotCount = 0;
		// Counts the slots flagged m_isOpne across the whole list, not only the first three.
		for(int i = 0; i < charOwn.GetSkillSlotList().Count; i++)
		{
			if(charOwn.GetSkillSlotList()[i].m_isOpne == true)
			{
				openSlotCount += 1;
			}
		}
		
		charInfo.Add(new JsonNumericValue("openSkillSlot", openSlotCount));
		charInfo.Add(new JsonBooleanValue("isRandomChar", CharManager.GetInst().GetIsRandomChar()));

		userHash.Add(charInfo);
		
		if(petOwn != null)
		{
			JsonObjectCollection petInfo = new JsonObjectCollection("petInfo");
			petInfo.Add(new JsonNumericValue("petSrl", petOwn.GetPet().GetId()));
			petInfo.Add(new JsonNumericValue("petLevel", petOwn.GetLevel()));
			
			userHash.Add(petInfo);
		}
		
		collection.Add(userHash);
		
		SendPacket(CommandList.ROOM_JOIN, System.Text.Encoding.UTF8.GetBytes(collection.ToString()));
	}
	
	public void SendQuickMyInfoPacket()
	{
		// Builds the quick-match request. The mode, a smoothed win rate and isSoloMatch go at the
		// top level, "where" carries a level, and hopeRoomHash carries a RANDOM map, a shuffled
		// user order and a seed.
		User me = UserManager.GetInst().m_pMe;
		
		JsonObjectCollection collection = new JsonObjectCollection();
		collection.Add(new JsonNumericValue("userSrl", int.Parse(PlayerManager.GetInst().GetId()) ) );
		collection.Add(new JsonStringValue("ver", Globals.ROOM_VERSION + "." + UpdateManager.GetInst().GetCsvFilePackVer()) );
		collection.Add(new JsonNumericValue("mode", UserManager.GetInst().m_iGameMode) );
		collection.Add(new JsonBooleanValue("isTeam", GameInfoManager.GetInst().m_pModeInfo[UserManager.GetInst().m_iGameMode].m_isTeam) );
		
		int loadMode = UserManager.GetInst().m_iGameMode;
		
		// The win rate is smoothed as (wins + 2) / (games + 10) and truncated to a percentage. 8
		// wins and 2 losses give 10 / 20 = 50; a new player with no games gives 2 / 10 = 20.
		int totalCount = PlayerManager.GetInst().GetModeData(loadMode).m_iLoseCount + PlayerManager.GetInst().GetModeData(loadMode).m_iWinCount + 10;
		int winCount = PlayerManager.GetInst().GetModeData(loadMode).m_iWinCount + 2;
		
		float ratio;
		if(totalCount != 0)
		{
			ratio = (float)winCount/(float)totalCount;	
		}
		else
		{
			ratio = 0f;
		}
		
		collection.Add(new JsonNumericValue("winRate", (int)(ratio * 100f)));
		
		JsonObjectCollection where = new JsonObjectCollection("where");
		
		// The level comes from this player's own grade for the mode, whereas the room match
		// averages the badges of all room users.
		if(ExpTable.GetInst().GetIsHardMatch(ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(UserManager.GetInst().m_iGameMode))) == true)
		{
			where.Add(new JsonNumericValue("level", 2));
		}
		else
		{
			where.Add(new JsonNumericValue("level", 1));
		}
		
		collection.Add(where);
		
		JsonObjectCollection hopeRoomHash = new JsonObjectCollection("hopeRoomHash");
		// Quick matches always ask for a random map.
		hopeRoomHash.Add(new JsonStringValue("roomMap", "RANDOM"));
		// Carries the decision made at the end of the last ping round.
		collection.Add(new JsonBooleanValue("isSoloMatch", m_isSoloMatch));
		
		//랜덤한 유저 순서 결정을 위한 리스트
		JsonArrayCollection normalCount = new JsonArrayCollection();
		JsonArrayCollection userSequence = new JsonArrayCollection();
		for(int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			normalCount.Add(new JsonNumericValue(i));	
		}
		
		for(int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			int index = new System.Random().Next(normalCount.Count);
			
			userSequence.Add(new JsonNumericValue(int.Parse(normalCount[index].GetValue().ToString())));
			
			normalCount.RemoveAt(index);
		}
		
		JsonArrayCollection userSeq = new JsonArrayCollection("userSequence");
		for(int i = 0; i < Globals.MAX_ROOM_USER; i++)
		{
			userSeq.Add(new JsonNumericValue(int.Parse(userSequence[i].GetValue().ToString())));						
		}
		
		hopeRoomHash.Add(userSeq);
		
		hopeRoomHash.Add(new JsonNumericValue("seed", new System.Random().Next(9999999)));
		
		collection.Add(hopeRoomHash);
		
		SendPacket(CommandList.QUICK_MATCH, System.Text.Encoding.UTF8.GetBytes(collection.ToString()) );
	}
	
	void ErrorPacketCheck(RecvCommandList errorType, byte[] data)
	{
		// Any ERR command closes the gate connection before the error is classified.
		SubUtil.ShowLog("gate server packet error");
		
		CloseSocket();
		
		if(errorType != RecvCommandList.ERR_ROOM_JOIN)
		{
			GateServerErrorCheck(GateServerError.PACKET);
		}
		else
		{
			// For ERR_ROOM_JOIN, the first body byte is the code: 2 reports ROOM_FULL and 3
			// reports ROOM_VER_DIFFERENT. An empty body becomes 0, and 0 or any other code reports
			// nothing.
			int errorCode = data.Length > 0 ? int.Parse(data[0].ToString()) : 0;
			
			if(errorCode == 2)
			{
				GateServerErrorCheck(GateServerError.ROOM_FULL);							
			}
			else if(errorCode == 3)
			{
				GateServerErrorCheck(GateServerError.ROOM_VER_DIFFERENT);	
			}
		}
	}
	
	void OtherRoomOutPacketCheck(byte[] data)
    {
    	// Acts only when the SceneMaker object has a ready-scene component. The parsed JSON body
    	// is passed to UserManager.RemoveUserOut.
    	if(GameObject.Find("SceneMaker").GetComponent<sready_sceneMaker>() != null)
		{
	        string jsonText = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
	        JsonTextParser parser = new JsonTextParser();
	        JsonObjectCollection members = (JsonObjectCollection)parser.Parse(jsonText);
			
			UserManager.GetInst().RemoveUserOut(members);
		    	
  		  	RefreshReadyScene(null);
		}	
    }
	
	void OtherRoomJoinPacketCheck(byte[] data)
    {
        // A join event is applied to UserManager in any scene. Only the refresh that follows
        // depends on the ready scene.
        string jsonText = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        JsonTextParser parser = new JsonTextParser();
        JsonObjectCollection members = (JsonObjectCollection)parser.Parse(jsonText);
		
		UserManager.GetInst().AddUserJoin(members);
    	
    	RefreshReadyScene(null);
    }
    
    void RoomHashSetCheck(byte[] data)
    {
		// The raw body is handed to the ready scene without parsing. The user-hash and broadcast
		// handlers below do the same.
		RefreshReadyScene(data);
    }
    
    void UserHashSetCheck(byte[] data)
    {
		RefreshReadyScene(data);
    }
    
    void BCCheck(byte[] data)
    {
    	RefreshReadyScene(data);	
    }
    
    void MatchStartPacketCheck()
    {
    	// Marks standby and tells whichever of the ready or lobby scene components is present on
    	// SceneMaker.
    	m_isStandBy = true;
    	
    	sready_sceneMaker readyScene = GameObject.Find("SceneMaker").GetComponent<sready_sceneMaker>();
    	slobby_sceneMaker lobbyScene = GameObject.Find("SceneMaker").GetComponent<slobby_sceneMaker>();
    	
		if(readyScene != null)
		{
			readyScene.StandbyStart();
		}
		
		if(lobbyScene != null)
		{
			lobbyScene.StandbyStart();
		}
    }
    
    void MyRoomJoinPacketCheck(byte[] data)
    {
        // Expects {room:{masterUserSrl, hash:{roomMap, mode}}, users:[...]}. It copies the map and
        // mode into UserManager, rebuilds the user list, sets the master, and then fades to the
        // SReady scene.
        string jsonText = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        JsonTextParser parser = new JsonTextParser();
        JsonObjectCollection members = (JsonObjectCollection)parser.Parse(jsonText);
		
		JsonObjectCollection roomInfo = (JsonObjectCollection)members["room"];
		
		int masterUserSrl = int.Parse(roomInfo["masterUserSrl"].GetValue().ToString());
		
		JsonObjectCollection hashInfo = (JsonObjectCollection)roomInfo["hash"];
		UserManager.GetInst().m_strMapName = hashInfo["roomMap"].GetValue().ToString();
		UserManager.GetInst().m_iGameMode = int.Parse(hashInfo["mode"].GetValue().ToString());
		
		JsonArrayCollection userList = (JsonArrayCollection)members["users"];
		
		UserManager.GetInst().InitUserList(userList);
		
		UserManager.GetInst().SetMasterUser(masterUserSrl);
		
		AutoFade.LoadLevel("SReady", 0.3f, 0.3f, Color.black);	
    }
    
    //패킷 매칭일때가 왔음
    public void MatchPacketCheck(byte[] data)
    {
    	// Standby ends here because this handler receives the match result.
    	m_isStandBy = false;
    	
        string jsonText = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        JsonTextParser parser = new JsonTextParser();
        JsonObjectCollection members = (JsonObjectCollection)parser.Parse(jsonText);

		string gameSrl = members["gameSrl"].GetValue().ToString();
		string relayServer;
		
		// relayServer may be missing in the JSON value. It is then kept as null.
		if(members["relayServer"].GetValue() != null)
		{
			relayServer = members["relayServer"].GetValue().ToString();	
		}
		else
		{
			relayServer = null;	
		}
		
		JsonObjectCollection room = (JsonObjectCollection)members["room"];
		int masterUserSrl = int.Parse(room["masterUserSrl"].GetValue().ToString());
		string ver = room["ver"].GetValue().ToString();
		
		JsonObjectCollection hash = (JsonObjectCollection)room["hash"];
		
		string mapName = hash["roomMap"].GetValue().ToString();
		UserManager.GetInst().m_iSeed = int.Parse(hash["seed"].GetValue().ToString());
		
		UserManager.GetInst().m_strGameSrl = gameSrl;
		
		// The server seed is given to MapManager before ChoiceMap, so a RANDOM map is chosen after
		// seeding with that value.
		MapManager.GetInst().SetRandomSeed(UserManager.GetInst().m_iSeed);
		
		string loadMapName;
		if(mapName.Equals("RANDOM") == true)
		{
			loadMapName = MapManager.GetInst().ChoiceMap(UserManager.GetInst().m_iGameMode);
		}
		else
		{
			// A named map is loaded as "map_" plus the lowercased name, so "Desert" becomes
			// "map_desert".
			loadMapName = "map_" + mapName.ToLower();
		}
		
		MapManager.GetInst().LoadMap(loadMapName);
		
		JsonArrayCollection teams = (JsonArrayCollection)members["teams"];
		
		UserManager.GetInst().m_pTeams = teams;
		
		UserManager.GetInst().m_pUserSequence = (JsonArrayCollection)hash["userSequence"];
		
		RelayServer.GetInst().m_iMatchUserCount = 0;
		
		// Counts the ids across all team arrays. For example, [[11,12],[13]] gives 3.
		for(int i = 0; i < UserManager.GetInst().m_pTeams.Count; i++)
		{
			JsonArrayCollection team = (JsonArrayCollection)UserManager.GetInst().m_pTeams[i];
			
			for(int j = 0; j < team.Count; j++)
			{
				RelayServer.GetInst().m_iMatchUserCount++;
			}
		}
			
		// With exactly one matched user, the game is built locally. The user list holds only this
		// player, teams come from the server arrays, computer users are added from the seed,
		// sequences are assigned, and the gate socket is closed.
		if(RelayServer.GetInst().m_iMatchUserCount == 1)
		{
			PlayerManager.GetInst().SingleGame = true;
			
			JsonArrayCollection userList = new JsonArrayCollection();
			userList.Add(GetMyJsonInfo());	
			
			UserManager.GetInst().InitUserList(userList);
			
			int[,] teamInfos;
			// Mode 1 allows two ids per team and other modes allow one. Ids beyond that are
			// skipped, so teams [[11],[21]] in mode 1 give rows [11,0] and [21,0].
			if(UserManager.GetInst().m_iGameMode == 1)
			{
				teamInfos = new int[UserManager.GetInst().m_pTeams.Count, 2];	
			}
			else
			{
				teamInfos = new int[UserManager.GetInst().m_pTeams.Count, 1];
			}
			
			for(int i = 0; i < UserManager.GetInst().m_pTeams.Count; i++)
			{
				JsonArrayCollection teamInfo = (JsonArrayCollection)UserManager.GetInst().m_pTeams[i];
				for(int j = 0; j < teamInfo.Count && j < teamInfos.GetLength(1); j++)
				{
					teamInfos[i, j] = int.Parse(teamInfo[j].GetValue().ToString());	
				}
			}
			
			UserManager.GetInst().TeamSetting(teamInfos);	
			
			UserManager.GetInst().AddCom(UserManager.GetInst().m_iSeed);
			
			for(int i = 0; i < UserManager.GetInst().m_pUserSequence.Count; i++)
			{
				// Assigns the user at index i the i-th value of the server's userSequence.
				UserManager.GetInst().GetUser(i).m_iSequence = int.Parse(UserManager.GetInst().m_pUserSequence[i].GetValue().ToString());	
			}
			
			CloseSocket();
		}
		else
		{
			PlayerManager.GetInst().SingleGame = false;	
		}
		
		if(PlayerManager.GetInst().SingleGame == false)
		{
			// relayServer is expected as "host:port". The first two parts become the relay host
			// and port.
			string[] server = relayServer.Split(':');
			
			RelayServer.GetInst().m_strRelayServerDns = server[0];
			RelayServer.GetInst().m_strRelayServerPort = server[1];
		}
		
		PlayerManager.GetInst().LogIsSingleGame = PlayerManager.GetInst().SingleGame;
		// The analytics tag is S for a single game and M otherwise, and F replaces either when a
		// room name is set.
		string multi = PlayerManager.GetInst().LogIsSingleGame ? "S" : "M";
		if( UserManager.GetInst().m_strRoomName != string.Empty )
		{
			multi = "F";
		}
		
		UnityEngine.Analytics.Analytics.CustomEvent("StartGame" + multi,
			new Dictionary<string, object>{
				{ "userCnt", PlayerManager.GetInst().LogGameUserCnt },
				{ "charId", "charId:" + CharManager.GetInst().GetCurCharacter().GetChar().GetId() },
				{ "nation", PlayerManager.GetInst().m_strNationCode },
				
				{ "gameMode", "mode:" + UserManager.GetInst().m_iGameMode },
			});
		
		// Fades to the Game scene on every path, for both single and relay games.
		AutoFade.LoadLevel("Game", 0.3f, 0.3f, Color.black);
    }
    
    public JsonObjectCollection GetMyJsonInfo()
    {
    	// Builds one user-list entry {srl, hash{...}}. MatchPacketCheck uses it as the only entry
    	// of a single-game user list. The shown name comes from GetShowName, and isReady is true.
    	JsonObjectCollection userInfo = new JsonObjectCollection();
		userInfo.Add(new JsonNumericValue("srl", int.Parse(PlayerManager.GetInst().GetId())));
		
		JsonObjectCollection userHash = new JsonObjectCollection("hash");
		userHash.Add(new JsonStringValue("userName", PlayerManager.GetInst().GetShowName()));
		
		int loadMode = UserManager.GetInst().m_iGameMode;
		
		// Uses the same smoothing as the quick-match request: (wins + 2) / (games + 10).
		int totalCount = PlayerManager.GetInst().GetModeData(loadMode).m_iLoseCount + PlayerManager.GetInst().GetModeData(loadMode).m_iWinCount + 10;
		int winCount = PlayerManager.GetInst().GetModeData(loadMode).m_iWinCount + 2;
		
		float ratio;
		if(totalCount != 0)
		{
			ratio = (float)winCount/(float)totalCount;	
		}
		else
		{
			ratio = 0f;
		}
		
		userHash.Add(new JsonNumericValue("winRate", (int)(ratio * 100f)));
		
		userHash.Add(new JsonBooleanValue("isReady", true));
		
		userHash.Add(new JsonNumericValue("team", 0));
		userHash.Add(new JsonBooleanValue("isNoticeGateRoom", PlayerPrefs.GetInt("isNoticeGateRoom", 1) == 1 ? true : false));
		
		JsonArrayCollection badgeList = new JsonArrayCollection("badgeList");
		
		for(int i = 0; i < Globals.GAME_MODE_COUNT; i++)
		{
			badgeList.Add(new JsonNumericValue(ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(i))));
		}
		
		userHash.Add(badgeList);
		userHash.Add(new JsonStringValue("country", PlayerManager.GetInst().m_strNationCode));
		
		userHash.Add(new JsonNumericValue("prevSeasonRank", SeasonManager.GetInst().m_iMyPastSeasonRank));
		
		JsonObjectCollection charInfo = new JsonObjectCollection("charInfo");
		
		CharacterOwn charOwn = CharManager.GetInst().GetCurCharacter();
		
		charInfo.Add(new JsonNumericValue("charSrl", charOwn.GetChar().GetId()));
		charInfo.Add(new JsonNumericValue("skill1Slot", charOwn.GetSkillSlotList()[0].m_pSkill != null ? charOwn.GetSkillSlotList()[0].m_pSkill.GetSkill().GetId() : 0));
		charInfo.Add(new JsonNumericValue("skill2Slot", charOwn.GetSkillSlotList()[1].m_pSkill != null ? charOwn.GetSkillSlotList()[1].m_pSkill.GetSkill().GetId() : 0));
		charInfo.Add(new JsonNumericValue("skill3Slot", charOwn.GetSkillSlotList()[2].m_pSkill != null ? charOwn.GetSkillSlotList()[2].m_pSkill.GetSkill().GetId() : 0));
		
		int openSlotCount = 0;
		for(int i = 0; i < charOwn.GetSkillSlotList().Count; i++)
		{
			if(charOwn.GetSkillSlotList()[i].m_isOpne == true)
			{
				openSlotCount += 1;
			}
		}
		
		charInfo.Add(new JsonNumericValue("openSkillSlot", openSlotCount));
		charInfo.Add(new JsonBooleanValue("isRandomChar", CharManager.GetInst().GetIsRandomChar()));

		userHash.Add(charInfo);
		
		if(PetManager.GetInst().GetCurPet() != null)
		{
			JsonObjectCollection petInfo = new JsonObjectCollection("petInfo");
			petInfo.Add(new JsonNumericValue("petSrl", PetManager.GetInst().GetCurPet().GetPet().GetId()));
			petInfo.Add(new JsonNumericValue("petLevel", PetManager.GetInst().GetCurPet().GetLevel()));
			
			userHash.Add(petInfo);
		}
		
		userInfo.Add(userHash);
		
		return userInfo;
    }
    
    /// <summary>
    /// Each round gathers five ping replies. OnConnected sets the counter to 5 and clears the sum,
    /// each reply sends the next ping, and the fifth reply divides the summed times by 5. Replies
    /// of 100, 120, 140, 160 and 180 ms give 700 / 5 = 140, which is below PING_VALUE.
    /// </summary>
    void PingPacketCheck()
    {
    	// Counts down once per reply, and the branches below split on whether more replies are
    	// due.
    	m_iPingCheckCount--;
    	
    	if(m_iPingCheckCount > 0)
    	{
    		// Milliseconds since the matching send. They are truncated to an int when added to the
    		// sum.
    		float pingTime = (Time.time - m_fPingTimer) * 1000f;	
    		m_iPing += (int)pingTime;
    		
    		// The next ping is sent straight from this handler, so pings go one at a time.
    		SendPingPacket();
    	}
    	else
    	{
    		float pingTime = (Time.time - m_fPingTimer) * 1000f;	
    		m_iPing += (int)pingTime;
    		// Converts the sum into an average and resets the counter, so m_iPing holds the
    		// average until another round starts.
    		m_iPing /= Globals.PING_CHECK_COUNT;
    		
    		m_iPingCheckCount = Globals.PING_CHECK_COUNT;
    		
    		SubUtil.ShowLog("Gate Server Ping (" + m_iPing + ")");	
    		
			// A player with fewer than 3 total games gets a solo match whatever the ping is.
			if(PlayerManager.GetInst().GetTotalGameCount() < 3)
    		{
    			m_isSoloMatch = true;
    		}
    		else if(m_iPing >= PING_VALUE)
    		{
    			m_isSoloMatch = true;	
    		}
    		else
    		{
    			m_isSoloMatch = false;	
    		}
    		
    		// A completed round sends the room-join request when a room name is set, and the
    		// quick-match request otherwise.
    		if(UserManager.GetInst().m_strRoomName.Equals(string.Empty) == false)
			{
    			SendRoomMyInfoPacket();	
			}
			else
			{
				SendQuickMyInfoPacket();	
			}
    	}
    }
    
    void RefreshReadyScene(byte[] data)
    {
    	// Looks up SceneMaker on every call and forwards only when it has a ready-scene component.
    	sready_sceneMaker readyScene = GameObject.Find("SceneMaker").GetComponent<sready_sceneMaker>();
   	 	
   	 	if(readyScene != null)
   	 	{
   	 		readyScene.RefreshReadyScene(data);
   	 	}
    }
    
    public bool GetMatchingStandBy()
    {
    	return m_isStandBy;	
    }
    
    /// <summary>
    /// Lets scenes set or clear the flag that match start and match end also change.
    /// </summary>
    public void SetMatchingStandBy(bool standby)
    {
    	m_isStandBy = standby;
    }
}
