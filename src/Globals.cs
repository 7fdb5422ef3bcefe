using UnityEngine;

/// <summary>
/// Shared compile-time constants. Changing a value means the code that uses it must be rebuilt.
/// </summary>
public class Globals
{	
	public const int SCREEN_WIDTH = 1800;
	public const int SCREEN_HEIGHT = 1080;
	
    public const int MAX_ROOM_USER = 4;	//최대 방 수 4명  	

	public const int TILE_WIDTH = 82;
	public const int TILE_HEIGHT = 30;

    public const int MAP_CHECKPOINT_MAX = 10;    //맵 체크포인트 갯수
    public const int PING_CHECK_COUNT = 5;		//핑체크 회수

    public const int PING_CHECK_MAX_COUNT = 3;	//핑체크가 통과 되지 않았을 때 최대 하트비트 스킵 가능 횟수
    public const int NETWORK_MATCHING_SEC = 10;	//멀티 대기 시간 (초)

	public const int CHANNEL_NUMBER = 20; //채널 갯수

	/// <summary>
	/// The networked input delay of 0.1 is five times the single-player delay of 0.02.
	/// </summary>
	public const float NET_DELDU = 0.1f;//멀티(네트워크) 조작 입력시 딜레이
	public const float SINGLE_DELDU = 0.02f;//싱글 조작 입력시 딜레이

	public const int GAME_MODE_COUNT = 3;// 게임 모드 갯수(배틀끼리싸우기,2vs2,활쏘기)	
	public const int RECOM_CHANNEL_COUNT = 10;// 추천 방 갯수

	/// <summary>
	/// Mode ids run from 0 to GAME_MODE_COUNT - 1. A new mode needs both a new id and a higher
	/// count.
	/// </summary>
	public const int GAME_MODE_FFA 		= 0;	// 개인전
	public const int GAME_MODE_VSTEAM	= 1;	// 2vs2
	public const int GAME_MODE_ARROW	= 2;	// 활쏘기

	public const int REQUEST_STARTMATCH_COUNT = 3;	// 게임시작 리퀘스트 횟수. 게임시작 요청 실패시 3초간격으로 3번 시도함
	public const int ROOM_DELAY_WARNINGTIME = 10; // 방장 멀티딜레이로 보넉 게임 시작 전까지 남은 시간이 10초 미만일 때
	public const int ROOM_DELAY_KICKTIME = 20; // 방장 제외하고 멀티딜레이로 보넉 게임 시작 전까지 남은 시간이 20초 미만일 때

    /// <summary>
    /// An interval of 0.05 gives 20 state packets per second.
    /// </summary>
    public const float SHARE_PACKET_SEND_TIME = 0.05f; // 상태 패킷 보내는 간격

    public const int PUBLISHER_VERSION = 1; // 퍼블리셔 버젼 공지시 상승 체크
    public const int ROOM_VERSION = 32;
    public const string CLIENT_VERSION = "4.4.6";
    public const string BUILD_DATE = "180608";

    public const bool SHOW_LOG = false;
    public const bool CHECK_PERFORMANCE = false;

    public const float HEARTBEAT_TIME = 5.0f; // 5초마다 호출
    public const float WEBREQUEST_NUM = 10.0f; // 웹 리퀘스트 최대시간
    public const int WEBREQUEST_MAXCOUNT = 3; // 웹 리퀘스트에서 에러나면 3번 시도
}
