/*
 * Runs a TCP client for the game's relay server as a lazily created singleton. Connect starts an
 * asynchronous connect, and OnConnected then starts a receive loop. That loop runs on socket
 * callback threads and appends raw bytes to m_pRecvCompleteData while holding a Monitor lock on
 * the instance. Update is meant to run once per frame on the main thread: it times out a pending
 * connect, sends the first ping and idle heartbeats, and cuts the buffered bytes into frames that
 * RecvPacket dispatches by command code. After connecting, several ping round trips are averaged;
 * a slow average triggers a reconnect with a looser threshold, otherwise a JOIN is sent, and every
 * failure is reported by flagging the game_sceneMaker found in the scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using ChemiJson;

public class RelayServer
{
    /// <summary>
    /// Created on the first GetInst call and dropped by Destroy.
    /// </summary>
    private static RelayServer m_pInst = null;

    /// <summary>
    /// Values written into the 2-byte command field of outgoing frames, so they must match the
    /// numbers the server expects.
    /// </summary>
    public enum CommandList
    {
        HEARTBEAT = 1,      //연결 유지 확인
        JOIN = 2,           //게임 참가
        SHARE = 3,          //데이터 다른사람에게 릴레이
        PING = 5,           //Ping 체크
        LOAD_COMPLET = 6,   //로딩완료
    }

    /// <summary>
    /// Command codes read from incoming frames; RecvPacket handles only these seven values and
    /// ignores any other code.
    /// </summary>
    public enum RecvCommandList
    {
        RES_JOIN = 101,         //게임 참가 요청의 응답
        RES_PING = 102,         //클라이언트 Ping 체크의 응답
        ERR_JOIN = 201,         //게임 참가 요청의 에러 응답
        EVT_STAND_BY_READY = 301,   //게임 시작의 이벤트 전송
        EVT_RELAY_SHARE = 302,      //릴레이 데이터 이벤트 전송
        EVT_OUT = 303,              //이탈 이벤트 전송
        EVT_RELAY_START = 304,      //로딩완료 이벤트 전송
    }

    /// <summary>
    /// Error kinds handed to the scene object through RelayServerErrorCheck.
    /// </summary>
    public enum RelayServerError
    {
        CONNECT_ALLREADY,       //이미 연결되어 있음
        CONNECT_EXCEPTION,      //릴레이 서버 연결 오류
        CONNECTED_EXCEPTION,    //릴레이 서버 연결 후 오류
        CONNECT_TIMEOUT,        //릴레이 서버 연결 시도 시간 초과
        SEND_EXCEPTION,         //데이터 Send 오류
        SENDED_EXCEPTION,       //데이터 Send 완료 후 오류
        RECV_EXCEPTION,         //데이터 Receive 오류
        RECV_ZERO,              //데이터 Receive 받은 사이즈 0
        RECVED_EXCEPTION,       //데이터 Receive 완료 후 오류
        ALLREADY_IN_USER,       //이미 들어있는 유저
        FULL_GAME,              //풀방
        ALLREADY_START,         //처리내용 확인 필요
        NOT_VALID_GAME,         //처리내용 확인 필요
        CONNECT_IP_ERROR,       //릴레이 서버 IP가 잘못됨
    }

    private TcpClient m_kTcpClient = null;
    /// <summary>
    /// Scratch buffer of 20480 bytes, reused by every BeginReceive, so one read returns at most
    /// that many bytes.
    /// </summary>
    private byte[] m_pRecvData = null;
    /// <summary>
    /// Bytes received but not yet parsed into frames; the receive callback thread and Update both
    /// touch it, always under Monitor on this.
    /// </summary>
    private byte[] m_pRecvCompleteData = null;
    /// <summary>
    /// Accumulates only while m_fSendTimer is at least 1 second, so heartbeats start after a second
    /// of idle sending.
    /// </summary>
    private float m_fHearBeatTimer = 0f;
    private game_sceneMaker m_pGameSceneMaker = null;
    private float m_TestTime = 0f;
    /// <summary>
    /// Set by OnConnected and consumed by Update, so the first PING is sent from the main thread
    /// rather than from the socket callback.
    /// </summary>
    private bool m_isPingCheck = false;
    /// <summary>
    /// Countdown of ping round trips still to measure; m_iPing sums their times in milliseconds.
    /// </summary>
    private int m_iPingCount = 0;
    /// <summary>
    /// Number of reconnects caused by a slow average ping; once it reaches PING_CHECK_MAX_COUNT,
    /// the next RES_PING goes straight to JOIN.
    /// </summary>
    public int m_iPingCheckCount = 0;
    private int m_iPing = 0;
    private float m_fPingTimer = 0f;
    /// <summary>
    /// True from a successful EndConnect until CloseSocket; it gates sending, the receive callback
    /// and the per-frame work in Update.
    /// </summary>
    private bool m_isConnect = false;
    /// <summary>
    /// Marks a connect still in progress, timed against 10 seconds in Update.
    /// </summary>
    private bool m_isConnectStart = false;
    private float m_fConnectStartTimer = 0f;
    /// <summary>
    /// Threshold in milliseconds for the average ping; raised by 20 after each reconnect it
    /// triggers.
    /// </summary>
    public float m_fPingValue = 0;
    /// <summary>
    /// Seconds since the last send of anything but HEARTBEAT.
    /// </summary>
    private float m_fSendTimer = 0f;

    /// <summary>
    /// Set when EVT_RELAY_START arrives and cleared by CloseSocket.
    /// </summary>
    public bool m_isSharePacketStart = false;
    /// <summary>
    /// Expected player count, sent in JOIN and compared with the size of the EVT_STAND_BY_READY
    /// user list.
    /// </summary>
    public int m_iMatchUserCount = 0;
    /// <summary>
    /// Selects CONNECT_IP_ERROR instead of CONNECTED_EXCEPTION for socket error code 10013.
    /// </summary>
    public bool m_isFirstConnect = false;

    /// <summary>
    /// The port string goes through int.Parse inside Connect's try block, so a non-numeric value
    /// ends as CONNECT_EXCEPTION.
    /// </summary>
    public string m_strRelayServerDns = "";
    public string m_strRelayServerPort = "";

    public RelayServer()
    {
        m_isConnect = false;
    }

    public static RelayServer GetInst()
    {
        if (m_pInst == null)
        {
            m_pInst = new RelayServer();
        }

        return m_pInst;
    }

    /// <summary>
    /// Only drops the static reference and leaves any open socket alone; the next GetInst builds a
    /// fresh instance.
    /// </summary>
    public static void Destroy()
    {
        m_pInst = null;
    }

    #region RelayServerErrorCheck
    /// <summary>
    /// Only records the error on the scene object, and does nothing if Connect has not yet found
    /// it.
    /// </summary>
    private void RelayServerErrorCheck(RelayServerError error)
    {
        if (m_pGameSceneMaker != null)
        {
            m_pGameSceneMaker.m_isRelayServerError = true;
            m_pGameSceneMaker.m_eRelayServerErrorType = error;
        }
    }
    #endregion

    #region Connect
    /// <summary>
    /// Starts the 10-second timeout before the attempt. If a connection is already open, it closes
    /// it and reports CONNECT_ALLREADY instead of reconnecting, so callers that want a reconnect
    /// must call CloseSocket first, as PingPacketCheck does.
    /// </summary>
    public void Connect()
    {
        SubUtil.ShowLog("relay server connect start : " + m_strRelayServerDns + ":" + m_strRelayServerPort);
        m_pGameSceneMaker = GameObject.Find("SceneMaker").GetComponent<game_sceneMaker>();
        m_fConnectStartTimer = 0f;
        m_isConnectStart = true;

        try
        {
            if (m_isConnect == false)
            {
                m_kTcpClient = new TcpClient(AddressFamily.InterNetwork);
                // A value of 0 means no timeout for synchronous socket calls.
                m_kTcpClient.ReceiveTimeout = 0;
                m_kTcpClient.SendTimeout = 0;
                // Returns at once; OnConnected runs later on a callback thread and gets the client
                // back through the state argument.
                m_kTcpClient.BeginConnect(m_strRelayServerDns, int.Parse(m_strRelayServerPort), new AsyncCallback(OnConnected), m_kTcpClient);
            }
            else
            {
                SubUtil.ShowLog("relay server allready connect");

                CloseSocket();
                RelayServerErrorCheck(RelayServerError.CONNECT_ALLREADY);
            }
        }
        catch (Exception ex)
        {
            SubUtil.ShowLog("relay server connect exception : " + ex.ToString());

            CloseSocket();
            RelayServerErrorCheck(RelayServerError.CONNECT_EXCEPTION);
        }
    }
    
    private void OnConnected(IAsyncResult ar)
    {
        // Cleared before EndConnect so Update's timeout stops whether the connect succeeded or
        // threw.
        m_isConnectStart = false;

        try
        {
            TcpClient client = (TcpClient)ar.AsyncState;

            client.EndConnect(ar);
            m_isConnect = true;

            m_pRecvData = new byte[20480];
            // Restarts the ping countdown and sum, so the average covers only this connection.
            m_iPingCount = Globals.PING_CHECK_COUNT;
            m_iPing = 0;
            // Starts with an empty parse buffer, so bytes left from an earlier connection are
            // discarded.
            m_pRecvCompleteData = new byte[0];

            m_isPingCheck = true;

            Receive(client.Client, m_pRecvData);
        }
        catch (SocketException ex)
        {
            SubUtil.ShowLog("relay server connected socket exception : " + ex.ToString() +  "\n" + ex.ErrorCode);
                
            CloseSocket();

            // Only error code 10013 on the very first connect is reported as an address problem;
            // every other failure is CONNECTED_EXCEPTION.
            if (ex.ErrorCode == 10013)
            {
                if (m_isFirstConnect == true)
                {
                    RelayServerErrorCheck(RelayServerError.CONNECT_IP_ERROR);
                }
                else
                {
                    RelayServerErrorCheck(RelayServerError.CONNECTED_EXCEPTION);
                }
            }
            else
            {
                RelayServerErrorCheck(RelayServerError.CONNECTED_EXCEPTION);
            }
        }
        catch (Exception ex)
        {
            SubUtil.ShowLog("relay server connected exception : " + ex.ToString());
                
            CloseSocket();
            RelayServerErrorCheck(RelayServerError.CONNECTED_EXCEPTION);
        }
    }
    #endregion

    #region Send
    /// <summary>
    /// Failures thrown by BeginSend are reported here; failures at completion are reported in
    /// OnSended.
    /// </summary>
    private void Send(Socket client, byte[] data)
    {
        try
        {
            client.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(OnSended), client);
        }
        catch (Exception ex)
        {
            SubUtil.ShowLog("relay server send exception : " + ex.ToString());
                
            CloseSocket();
            RelayServerErrorCheck(RelayServerError.SEND_EXCEPTION);
        }
    }

    /// <summary>
    /// Completes the asynchronous send; if EndSend throws, the socket is closed and an error is
    /// flagged on the scene.
    /// </summary>
    private void OnSended(IAsyncResult ar)
    {
        try
        {
            Socket client = (Socket)ar.AsyncState;

            client.EndSend(ar);
        }
        catch (Exception ex)
        {
            SubUtil.ShowLog("relay server sended exception : " + ex.ToString());
                
            CloseSocket();
            RelayServerErrorCheck(RelayServerError.RECV_EXCEPTION);
        }
    }

    /// <summary>
    /// Frame layout is [length u16][command u16][payload], in BitConverter's machine byte order,
    /// where length counts the command and payload but not itself. For example, PING with no data
    /// gives length 2 and 4 bytes in total, while a 100-byte JOIN body gives length 102 and 104
    /// bytes. The UInt16 cast is unchecked, so a payload over 65533 bytes wraps the length.
    /// </summary>
    private void SendPacket(CommandList command, byte[] data)
    {
        byte[] headerSize = new byte[2] { 0x00, 0x00 };
        byte[] commandNum = new byte[2] { 0x00, 0x00 };
        byte[] buf;
        
        if (data != null)
        {
            commandNum = BitConverter.GetBytes((UInt16)command);
            headerSize = BitConverter.GetBytes((UInt16)(commandNum.Length + data.Length));

            buf = SubUtil.CombineByte(headerSize, commandNum);
            buf = SubUtil.CombineByte(buf, data);
        }
        else
        {
            commandNum = BitConverter.GetBytes((UInt16)command);
            headerSize = BitConverter.GetBytes((UInt16)commandNum.Length);

            buf = SubUtil.CombineByte(headerSize, commandNum);
        }

        // When not connected, the frame is built and then dropped without error.
        if (m_isConnect == true)
        {
            Send(m_kTcpClient.Client, buf);

            // SHARE payloads are kept out of the log; every other command logs its payload decoded
            // as UTF-8.
            if (command != CommandList.SHARE)
            {
                if (data != null)
                {
                    SubUtil.ShowLog("Relay Server Send Data (" + command.ToString() + ")\n" + Encoding.UTF8.GetString(data, 0, data.Length));
                }
                else
                {
                    SubUtil.ShowLog("Relay Server Send Data (" + command.ToString() + ")\nnull");
                }
            }
        }

        // Heartbeats do not reset the idle timer, so they keep firing about once a second while
        // nothing else is sent.
        if (command != CommandList.HEARTBEAT)
        {
            m_fSendTimer = 0f;
        }
    }
    #endregion

    #region Receive
    /// <summary>
    /// Posts the first read; OnReceived re-arms every later one.
    /// </summary>
    private void Receive(Socket client, byte[] buffer)
    {
        try
        {
            client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(OnReceived), client);
        }
        catch (Exception ex)
        {
            SubUtil.ShowLog("relay server recv exception : " + ex.ToString());
                
            CloseSocket();
            RelayServerErrorCheck(RelayServerError.RECV_EXCEPTION);
        }
    }

    /// <summary>
    /// Holds the lock while growing the parse buffer, so Update never reads a half-copied array.
    /// For example, with 3 leftover bytes and 10 new ones, the buffer is resized to 13 and the new
    /// bytes are copied in at index 3.
    /// </summary>
    private void OnReceived(IAsyncResult ar)
    {
        try
        {
            Monitor.Enter(this);

            // After CloseSocket, a late completion is ignored and no new read is posted, which
            // ends the receive loop.
            if (m_isConnect == true)
            {
                Socket client = (Socket)ar.AsyncState;
                int recvSize = client.EndReceive(ar);

                // A read of zero bytes means the remote side closed the connection.
                if (recvSize > 0)
                {
                    int completeLen = m_pRecvCompleteData.Length;
                    m_pRecvCompleteData = SubUtil.ResizeArray(m_pRecvCompleteData, m_pRecvCompleteData.Length + recvSize);
                    Array.Copy(m_pRecvData, 0, m_pRecvCompleteData, completeLen, recvSize);

                    // Reusing m_pRecvData is possible because its bytes were already copied out
                    // above.
                    client.BeginReceive(m_pRecvData, 0, m_pRecvData.Length, SocketFlags.None, new AsyncCallback(OnReceived), client);
                }
                else
                {
                    SubUtil.ShowLog("relay server recved size 0");

                    CloseSocket();
                    RelayServerErrorCheck(RelayServerError.RECV_ZERO);
                    // The return still runs the finally block, so the lock is released.
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            SubUtil.ShowLog("relay server recved exception : " + ex.ToString());
                
            CloseSocket();
            RelayServerErrorCheck(RelayServerError.RECVED_EXCEPTION);
        }
        finally
        {
            Monitor.Exit(this);
        }
    }
    #endregion

    /// <summary>
    /// Acts only while connected, so a second call does nothing; it does not close the TcpClient
    /// object itself, which is why the timeout path in Update also calls m_kTcpClient.Close.
    /// </summary>
    public void CloseSocket()
    {
        if (m_isConnect == true)
        {
            m_isSharePacketStart = false;
            m_isConnect = false;

            m_kTcpClient.Client.Shutdown(SocketShutdown.Both);
            m_kTcpClient.Client.Close();
            SubUtil.ShowLog("close relay server socket");
        }
    }

    /// <summary>
    /// Reads Time.deltaTime, so it must be called once per frame from the main thread.
    /// </summary>
    public void Update()
    {
        if (m_isConnectStart == true)
        {
            m_fConnectStartTimer += Time.deltaTime;

            // During a pending connect m_isConnect is still false, so CloseSocket does nothing
            // here and TcpClient.Close is what aborts the attempt.
            if (m_fConnectStartTimer > 10f)
            {
                SubUtil.ShowLog("relay server connect time over");
                
                m_isConnectStart = false;
                CloseSocket();
                if (m_kTcpClient != null)
                {
                    m_kTcpClient.Close();
                }
                RelayServerErrorCheck(RelayServerError.CONNECT_TIMEOUT);
            }
        }

        if (m_isConnect == true)
        {
            if (m_isPingCheck == true)
            {
                m_isPingCheck = false;
                SendPingPacket();
            }

            m_fSendTimer += Time.deltaTime;
            
            // Trace with a send at t=0: m_fSendTimer reaches 1 at t=1, the heartbeat timer reaches
            // 1 at t=2 and sends, and because heartbeats never reset m_fSendTimer the next one
            // follows at t=3. A normal send pauses the heartbeat timer without clearing its
            // partial value.
            if (m_fSendTimer >= 1f)
            {
                m_fHearBeatTimer += Time.deltaTime;

                if (m_fHearBeatTimer >= 1f)
                {
                    SendHeartBeatPacket();
                    m_fHearBeatTimer = 0f;
                }
            }

            // Drains every complete frame this frame. The lock is taken for each iteration and
            // released before RecvPacket, so handlers run outside it while the receive thread
            // keeps appending.
            while (m_pRecvCompleteData.Length != 0)
            {
                Monitor.Enter(this);

                // With fewer than 2 bytes the frame length is not known yet, so the loop waits for
                // more data.
                if (m_pRecvCompleteData.Length < 2)
                {
                    Monitor.Exit(this);

                    break;
                }

                byte[] tempPacketSizeData = new byte[2];
                Array.Copy(m_pRecvCompleteData, 0, tempPacketSizeData, 0, 2);
                // For example, leading bytes 06 00 give a body of 6, so the whole frame is 8
                // bytes.
                int packetBodyLen = BitConverter.ToUInt16(tempPacketSizeData, 0);

                // A body must hold at least the 2-byte command; anything smaller is treated as a
                // broken stream and the connection is closed.
                if (packetBodyLen < 2)
                {
                    Monitor.Exit(this);

                    SubUtil.ShowLog("relay server recved invalid packet size : " + packetBodyLen);

                    CloseSocket();
                    RelayServerErrorCheck(RelayServerError.RECVED_EXCEPTION);
                    break;
                }

                int completeLen = 2 + packetBodyLen;

                // A partial frame stays buffered until later reads complete it.
                if (completeLen <= m_pRecvCompleteData.Length)
                {
                    byte[] tempCompleteData = new byte[completeLen];

                    Array.Copy(m_pRecvCompleteData, 0, tempCompleteData, 0, completeLen);

                    int tempSize = m_pRecvCompleteData.Length - completeLen;
                    // Moves the leftover bytes to the front, then shrinks the array; for example,
                    // 13 buffered bytes minus an 8-byte frame leaves 5 bytes starting at index 0.
                    Array.Copy(m_pRecvCompleteData, completeLen, m_pRecvCompleteData, 0, tempSize);
                    m_pRecvCompleteData = SubUtil.ResizeArray(m_pRecvCompleteData, tempSize);

                    Monitor.Exit(this);

                    RecvPacket(tempCompleteData);
                }
                else
                {
                    Monitor.Exit(this);

                    break;
                }
            }
        }
    }

    #region Packet
    /// <summary>
    /// Takes one complete frame and re-reads the length to size the payload; for example, a length
    /// of 6 gives a 4-byte payload copied from offset 4.
    /// </summary>
    private void RecvPacket(byte[] data)
    {
        byte[] packetSize = new byte[2];
        byte[] command = new byte[2];

        Array.Copy(data, 0, packetSize, 0, 2);
        Array.Copy(data, 2, command, 0, 2);

        int packetSizeInt = BitConverter.ToUInt16(packetSize, 0);
        int commandNum = BitConverter.ToUInt16(command, 0);

        byte[] recvData = new byte[packetSizeInt - 2];
        Array.Copy(data, 4, recvData, 0, packetSizeInt - 2);

        if (commandNum != (int)RecvCommandList.EVT_RELAY_SHARE)
        {
            if (recvData.Length != 0)
            {
                SubUtil.ShowLog("Relay Server Recv Data (" + ((RecvCommandList)commandNum).ToString() + ")\n" + Encoding.UTF8.GetString(recvData, 0, recvData.Length));
            }
            else
            {
                SubUtil.ShowLog("Relay Server Recv Data (" + ((RecvCommandList)commandNum).ToString() + ")\nnull");
            }
        }

        switch ((RecvCommandList)commandNum)
        {
            case RecvCommandList.RES_PING:
                PingPacketCheck();
                break;
            case RecvCommandList.RES_JOIN:
                JoinPacketCheck();
                break;
            case RecvCommandList.EVT_RELAY_START:
                LoadPacketCheck();
                break;
            case RecvCommandList.ERR_JOIN:
                ErrorPacketCheck(recvData);
                break;
            case RecvCommandList.EVT_STAND_BY_READY:
                StartPacketCheck(recvData);
                break;
            case RecvCommandList.EVT_RELAY_SHARE:
                SharePacketCheck(recvData);
                break;
            case RecvCommandList.EVT_OUT:
                OutPacketCheck(recvData);
                break;
        }
    }

    /// <summary>
    /// Runs when the server sends EVT_RELAY_START: it ends game setup on the scene and marks
    /// sharing as started.
    /// </summary>
    public void LoadPacketCheck()
    {
        m_pGameSceneMaker.GameSettingEnd();
        m_isSharePacketStart = true;
    }

    public void JoinPacketCheck()
    {
    }

    /// <summary>
    /// Stores the send time; the round trip is measured when RES_PING arrives, and only one ping is
    /// ever outstanding because the next is sent from the reply.
    /// </summary>
    public void SendPingPacket()
    {
        SendPacket(CommandList.PING, null);
        m_fPingTimer = Time.time;
    }

    /// <summary>
    /// If PING_CHECK_COUNT were 3 with round trips of 40, 60 and 50 ms, the first two replies add
    /// their times and resend, and the third adds its time and divides 150 by 3, giving 50. With a
    /// threshold of 50 that average reconnects and raises the threshold to 70; below the threshold
    /// the ping indicator is hidden and JOIN is sent.
    /// </summary>
    private void PingPacketCheck()
    {
        if (m_iPingCheckCount < Globals.PING_CHECK_MAX_COUNT)
        {
            --m_iPingCount;
            if (m_iPingCount > 0)
            {
                float serverTimer = (Time.time - m_fPingTimer) * 1000f;
                m_iPing += (int)serverTimer;

                SendPingPacket();
            }
            else
            {
                float serverTimer = (Time.time - m_fPingTimer) * 1000f;
                m_iPing += (int)serverTimer;

                m_iPing /= Globals.PING_CHECK_COUNT;
                m_iPingCount = Globals.PING_CHECK_COUNT;

                SubUtil.ShowLog("Relay Server Ping (" + m_iPing + ")");

                if (m_iPing >= m_fPingValue)
                {
                    SubUtil.ShowLog("Reconnect : " + m_iPing + " " + m_fPingValue);

                    m_iPing = 0;
                    m_fPingValue += 20f;
                    ++m_iPingCheckCount;

                    // Closing first matters, since Connect on a live connection would report
                    // CONNECT_ALLREADY instead of reconnecting.
                    CloseSocket();
                    Connect();
                }
                else
                {
                    m_pGameSceneMaker.m_pPingState.SetActive(false);
                    SendJoinPacket();
                }
            }
        }
        else
        {
            m_pGameSceneMaker.m_pPingState.SetActive(false);
            SendJoinPacket();
        }
    }

    /// <summary>
    /// The code is the numeric value of the first payload byte, so a byte of 2 gives FULL_GAME. An
    /// empty or null payload gives 0, and that or any value outside 1 to 4 is only logged, although
    /// the socket is still closed.
    /// </summary>
    public void ErrorPacketCheck(byte[] data)
    {
        int errorCode = (data != null && data.Length > 0) ? int.Parse(data[0].ToString()) : 0;

		CloseSocket();

        if (m_pGameSceneMaker != null)
        {
            SubUtil.ShowLog("ERR_JOIN : " + errorCode);
            //이미 들어있는 유저 1, 풀방 2, 처리확인필요 3, 처리내용확인필요 4
            
            if (errorCode == 1)
            {
                RelayServerErrorCheck(RelayServerError.ALLREADY_IN_USER);
            }
            else if (errorCode == 2)
            {
                RelayServerErrorCheck(RelayServerError.FULL_GAME);
            }
            else if (errorCode == 3)
            {
                RelayServerErrorCheck(RelayServerError.ALLREADY_START);
            }
            else if (errorCode == 4)
            {
                RelayServerErrorCheck(RelayServerError.NOT_VALID_GAME);
            }
        }
    }

    /// <summary>
    /// Parses the payload as a JSON array of users and lets UserManager build its user list, then
    /// copies its m_pTeams ids into a matrix with 2 slots per team in mode 1 and 1 slot otherwise.
    /// Ids that match no user's m_strUniqueId are set to 0; for example, a team [15,22] with only
    /// user 15 present becomes [15,0]. Any exception closes the socket and reports
    /// CONNECT_EXCEPTION.
    /// </summary>
    public void StartPacketCheck(byte[] data)
    {
        try
        {
            string temp = Encoding.UTF8.GetString(data, 0, data.Length);

            JsonTextParser jsonTextParser = new JsonTextParser();
            JsonArrayCollection dataList = (JsonArrayCollection)jsonTextParser.Parse(temp);
            UserManager.GetInst().InitUserList(dataList);

            int[,] teams;
            int[,] matchteams;
            int teamCount = UserManager.GetInst().m_pTeams.Count;
            //team setting
            if (UserManager.GetInst().m_iGameMode == 1)
            {
                teams = new int[teamCount, 2];
                matchteams = new int[teamCount, 2];
            }
            else
            {
                teams = new int[teamCount, 1];
                matchteams = new int[teamCount, 1];
            }

            for (int i = 0; i < UserManager.GetInst().m_pTeams.Count; ++i)
            {
                JsonArrayCollection teamUsers = (JsonArrayCollection)UserManager.GetInst().m_pTeams[i];
                for(int j = 0; j < teamUsers.Count; ++j)
                {
                    // A team with more ids than slots throws an index exception, which the catch
                    // below handles.
                    teams[i, j] = int.Parse(teamUsers[j].GetValue().ToString());
                }
            }

            //matchteam setting
            for (int count1 = 0; count1 < teams.GetLength(0); count1++ )
            {
                for (int count2 = 0; count2 < teams.GetLength(1); count2++)
                {
                    for (int count3 = 0; count3 < UserManager.GetInst().GetUserCount(); count3++)
                    {
                        if (teams[count1, count2].ToString().Equals(UserManager.GetInst().GetUser(count3).m_strUniqueId))
                        {
                            matchteams[count1, count2] = 1;
                        }
                    }
                }
            }

            for (int count1 = 0; count1 < teams.GetLength(0); count1++)
            {
                for (int count2 = 0; count2 < teams.GetLength(1); count2++)
                {
                    if(matchteams[count1, count2] != 1)
                    {
                        teams[count1, count2] = 0;
                    }
                }
            }

            UserManager.GetInst().TeamSetting(teams);

            // A count mismatch only shows a localized label; setup continues.
            if (m_iMatchUserCount != dataList.Count)
            {
                m_pGameSceneMaker.m_pJangMak.transform.Find("Label").gameObject.SetActive(true);
                m_pGameSceneMaker.m_pJangMak.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MATH_USER_COUNT_WRONG");
            }

            UserManager.GetInst().AddCom(UserManager.GetInst().m_iSeed);

            // Sequence values are assigned to users by index, so each entry of m_pUserSequence
            // needs a user at the same position.
            for (int i = 0; i < UserManager.GetInst().m_pUserSequence.Count; ++i)
            {
                UserManager.GetInst().GetUser(i).m_iSequence = int.Parse(UserManager.GetInst().m_pUserSequence[i].GetValue().ToString());
            }
            
            // With one entry in the list, the relay connection is closed and the game switches to
            // single mode before units and UI are set up.
            if (dataList.Count == 1)
            {
                CloseSocket();
                PlayerManager.GetInst().SingleGame = true;
            }

            m_pGameSceneMaker.UnitSetting();
            m_pGameSceneMaker.GameUISetting();
            GateServer.GetInst().CloseSocket();
        }
        catch (Exception)
        {
            CloseSocket();
            RelayServerErrorCheck(RelayServerError.CONNECT_EXCEPTION);
        }
    }

    public void SharePacketCheck(byte[] data)
    {
        m_pGameSceneMaker.UserShareData(data);
    }

    /// <summary>
    /// Linear search for the id in a JSON array; an empty array gives false, and a non-numeric
    /// element makes int.Parse throw.
    /// </summary>
    public bool GameStartUsersCheck(int userSrl, JsonArrayCollection usersInfo)
    {
        bool isGameStartUser = false;

        for (int i = 0; i < usersInfo.Count; ++i)
        {
            if (userSrl == int.Parse(usersInfo[i].GetValue().ToString()))
            {
                isGameStartUser = true;
                break;
            }
        }

        return isGameStartUser;
    }

    /// <summary>
    /// Counts human users whose unit is not out; exactly one left switches to single mode, while
    /// zero leaves the mode unchanged.
    /// </summary>
    public void UserCountCheck()
    {
        int userCount = 0;

        for (int i = 0; i < UserManager.GetInst().GetUserCount(); i++)
        {
            if (UserManager.GetInst().GetUser(i).m_isCom == false && UserManager.GetInst().GetUser(i).m_pUnit.m_isOut == false)
            {
                ++userCount;
            }
        }

        if (userCount == 1)
        {
            SubUtil.ShowLog("Single Game Change");
            CloseSocket();
            PlayerManager.GetInst().SingleGame = true;
        }
    }

    /// <summary>
    /// Expects a JSON object whose userSrl field holds the leaving user's numeric id, then rechecks
    /// whether only one human remains.
    /// </summary>
    public void OutPacketCheck(byte[] data)
    {
        string temp = Encoding.UTF8.GetString(data, 0, data.Length);

        JsonTextParser jsonTextParser = new JsonTextParser();
        JsonObjectCollection dataList = (JsonObjectCollection)jsonTextParser.Parse(temp);
        
        UserManager.GetInst().InGameOutUser(int.Parse(dataList["userSrl"].GetValue().ToString()));

        UserCountCheck();
    }

    private void SendHeartBeatPacket()
    {
        SendPacket(CommandList.HEARTBEAT, null);
    }

    /// <summary>
    /// Builds the JOIN body: gameSrl, userSrl and matchUserCnt at the top level, plus a userHash
    /// object with profile, badges, character and, if one is selected, pet data.
    /// </summary>
    private void SendJoinPacket()
    {
        JsonObjectCollection allPackets = new JsonObjectCollection();

        allPackets.Add(new JsonStringValue("gameSrl", UserManager.GetInst().m_strGameSrl));
        // Int32.Parse on the unique id means a non-numeric id throws here.
        allPackets.Add(new JsonNumericValue("userSrl", Int32.Parse(UserManager.GetInst().m_pMe.m_strUniqueId)));
        allPackets.Add(new JsonNumericValue("matchUserCnt", m_iMatchUserCount));

        JsonObjectCollection userPacket = new JsonObjectCollection("userHash");

        userPacket.Add(new JsonStringValue("userName", UserManager.GetInst().m_pMe.m_strName));

        
        int mode = UserManager.GetInst().m_iGameMode;
        // Trace with 3 losses and 5 wins: totalCount is 8 + 10 = 18 and winCount is 5 + 2 = 7, so
        // winRate is 7 * 0.5 / 18 ≈ 0.194, sent as 19.
        int totalCount = PlayerManager.GetInst().GetModeData(mode).m_iLoseCount + PlayerManager.GetInst().GetModeData(mode).m_iWinCount;
        totalCount += 10;
        int winCount = PlayerManager.GetInst().GetModeData(mode).m_iWinCount + 2;
        float winRate;
        if (totalCount != 0)
        {
            winRate = winCount * 0.5f / totalCount;
        }
        else
        {
            winRate = 0f;
        }
        userPacket.Add(new JsonNumericValue("winRate", (int)(winRate * 100f)));
        userPacket.Add(new JsonBooleanValue("isReady", false));
        userPacket.Add(new JsonNumericValue("team", 0));
        userPacket.Add(new JsonNumericValue("prevSeasonRank", SeasonManager.GetInst().m_iMyPastSeasonRank));

        JsonArrayCollection badgeList = new JsonArrayCollection("badgeList");
        // One badge per game mode index from 0 to GAME_MODE_COUNT - 1, each taken from that mode's
        // total score.
        for(int i = 0; i < Globals.GAME_MODE_COUNT; ++i)
        {
            badgeList.Add(new JsonNumericValue(ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(i))));
        }
        userPacket.Add(badgeList);

        userPacket.Add(new JsonStringValue("country", PlayerManager.GetInst().m_strNationCode));

        JsonObjectCollection charInfoPacket = new JsonObjectCollection("charInfo");
        
        CharacterOwn charOwn = CharManager.GetInst().GetCurCharacter();

        charInfoPacket.Add(new JsonNumericValue("charSrl", charOwn.GetChar().GetId()));
        // The first three skill slots are read directly, so the list needs at least three entries;
        // an empty slot is sent as 0.
        charInfoPacket.Add(new JsonNumericValue("skill1Slot", charOwn.GetSkillSlotList()[0].m_pSkill != null ? charOwn.GetSkillSlotList()[0].m_pSkill.GetSkill().GetId() : 0));
        charInfoPacket.Add(new JsonNumericValue("skill2Slot", charOwn.GetSkillSlotList()[1].m_pSkill != null ? charOwn.GetSkillSlotList()[1].m_pSkill.GetSkill().GetId() : 0));
        charInfoPacket.Add(new JsonNumericValue("skill3Slot", charOwn.GetSkillSlotList()[2].m_pSkill != null ? charOwn.GetSkillSlotList()[2].m_pSkill.GetSkill().GetId() : 0));
        int openSkillSlotCount = 0;
        // Counts open slots across the whole list, not only the first three.
        for (int i = 0; i < charOwn.GetSkillSlotList().Count; ++i)
        {
            if (charOwn.GetSkillSlotList()[i].m_isOpne)
            {
                ++openSkillSlotCount;
            }
        }
        charInfoPacket.Add(new JsonNumericValue("openSkillSlot", openSkillSlotCount));
        charInfoPacket.Add(new JsonBooleanValue("isRandomChar", CharManager.GetInst().GetIsRandomChar()));

        userPacket.Add(charInfoPacket);

        if (PetManager.GetInst().GetCurPet() != null)
        {
            JsonObjectCollection petInfoPacket = new JsonObjectCollection("petInfo");

            petInfoPacket.Add(new JsonNumericValue("petSrl", PetManager.GetInst().GetCurPet().GetPet().GetId()));
            petInfoPacket.Add(new JsonNumericValue("petLevel", PetManager.GetInst().GetCurPet().GetLevel()));

            userPacket.Add(petInfoPacket);
        }

        allPackets.Add(userPacket);

        // The serialized JSON text is sent as UTF-8 bytes.
        SendPacket(CommandList.JOIN, Encoding.UTF8.GetBytes(allPackets.ToString()));
    }

    public void SendLoadCompletePacket()
    {
        SendPacket(CommandList.LOAD_COMPLET, null);
    }

    /// <summary>
    /// Forwards the caller's bytes unchanged as the SHARE payload, and SendPacket leaves them out
    /// of the log.
    /// </summary>
    public void SendSharePacket(byte[] shareData)
    {
        SendPacket(CommandList.SHARE, shareData);
    }
    #endregion
}
