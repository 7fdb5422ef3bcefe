/*
 * Schedules and cancels local notifications, with one slot per NotificationType, through a lazily
 * created object that survives scene loads. SetNotification posts a notification with vibration
 * and sound unless the player's nation code is "TH"; for "TH" it cancels that type's slot instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalPushManager : MonoBehaviour
{
    #region Singleton
    private static LocalPushManager m_Instance = null;

    public static LocalPushManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
				// AddComponent runs Awake at once, and Awake assigns m_Instance and marks the
				// object to persist.
				m_Instance	= new GameObject("LocalPushManager").AddComponent<LocalPushManager>();
			}
            return m_Instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        m_Instance = this;
    }
    #endregion

    public List< IosNotification > m_lIosNotificationList;

    public enum NotificationType
    {
        TimeReward = 0,         // 시간 보상
        LastConnect1,
        LastConnect2,
        LastConnect3,
        LastConnect4,
        LastConnect5,
        ChampionLeagueStart,    // 챔피언 리그 시작
        ChampionLeagueReward,   // 챔피언 리그 보상
        ChampionLeagueEnd,      // 챔피언 리그 종료
        FriendRequest,          // 친구 요청이 옴
    };

    public class IosNotification
    {
        public NotificationType m_eType;
    }

    public LocalPushManager()
    {
	    m_lIosNotificationList = new List<IosNotification>();
    }

    public void InitLocalPush()
    {
    }

    public void SetNotification(NotificationType type, string title, string text, long time)
    {
        if ( !PlayerManager.GetInst().m_strNationCode.Equals("TH") )
        {
            Notification builder = new Notification(title, text);
            builder.SetVibrate(new long[] { 200, 100, 100, 200, 200, 100 }); //진동 설정
            builder.EnableSound(true); // 사운드 설정
            // The enum value is the notification id, so a new call for the same type reuses its
            // slot.
            NotificationManager.ShowNotification((int)type, builder, time, -1);
        }
        else
            DeleteNotification(type);
    }

    public void DeleteNotification(NotificationType type)
    {
        // Cancels by the same enum-value id that SetNotification uses.
        NotificationManager.Cancel((int)type);
    }
}
