/*
 * Drives arrow shots from the L key with press-and-hold aiming. OnPressBtn starts a push only if
 * the local AUnit has arrows or is the tagger, is not stunned, dead or already pressing, its arrow
 * delay has passed, and the game is not over. With no joystick input it aims at once as a stopped
 * shot; otherwise Update counts hold time up to the ArrowAimTime setting and then marks a moving
 * shot if the joystick is still tilted. OnReleaseBtn then sets m_bArrowUsePress on the unit while
 * a push is active.
 */
using UnityEngine;

public class game_arrowUseBtn : MonoBehaviour
{
   public game_sceneMaker m_pGameScene;
   public UIButton arrowSkillBtn;
   public bool m_isMoveArrow;
   public bool m_isStopArrow;
   public bool m_isPush;
   /// <summary>
   /// Seconds held since the press; once it reaches m_fPushLimit the aim triggers, so with a limit
   /// of 0.5 at 60 fps that happens after about 30 frames.
   /// </summary>
   private float m_fPushTimer;
   private float m_fPushLimit;

   /// <summary>
   /// Makes sure the aim sound and the shot flags are set only once per push.
   /// </summary>
   private bool m_isPushCheck;

#region mb func
   void Awake()
   {
      arrowSkillBtn = GetComponent<UIButton>();
      m_fPushLimit = GameInfoManager.GetInst().m_pArrowBasicGameSetting.m_fArrowAimTime;
      m_isMoveArrow = false;
      m_isStopArrow = false;
      m_isPush = false;
   }

   void Update()
   {
      if (Input.GetKeyDown(KeyCode.L))
      {
         OnPressBtn();
      }

      if(Input.GetKeyUp(KeyCode.L))
      {
         OnReleaseBtn();
      }

      if (m_isPush)
      {
         m_fPushTimer += Time.deltaTime;

         if((m_fPushTimer >= m_fPushLimit) && (!m_isPushCheck))
         {
            SoundManager.Instance.PlayShot("snd_arrow_aim");
            if (m_pGameScene.m_pMe.m_kJoyStickVec != Vector3.zero)
            {
               m_isMoveArrow = true;
               m_isStopArrow = false;
            }
            m_isPushCheck = true;
         }
      }
   }
#endregion

   public void OnPressBtn()
   {
      AUnit me = (AUnit)m_pGameScene.m_pMe;

      if ((me.GetOwnArrow().Count != 0) || me.m_isTagger == true)
      {
         if (!me.IsStun())
         {
            if (!me.m_bArrowUsePress)
            {
               // The delay timer must be strictly greater than the delay time before a new push
               // can start.
               if (me.m_fArrowDelayTimer > me.m_fArrowDelayTime)
               {
                  if (!me.m_isDie)
                  {
                     if (!m_pGameScene.m_isGameOver)
                     {
                        if (me.m_kJoyStickVec != Vector3.zero)
                        {
                           // Resetting these starts the hold-to-aim countdown that Update checks.
                           m_isPushCheck = false;
                           m_fPushTimer = 0;
                        }
                        else
                        {
                           SoundManager.Instance.PlayShot("snd_arrow_aim");
                           m_isMoveArrow = false;
                           m_isStopArrow = true;
                           // Marked as done so Update does not play the aim sound a second time
                           // for this push.
                           m_isPushCheck = true;
                        }
                        m_isPush = true;
                     }
                  }
               }
            }
         }
      }
   }

   public void OnReleaseBtn()
   {
      AUnit me = (AUnit)m_pGameScene.m_pMe;


      if ((me.GetOwnArrow().Count != 0) || me.m_isTagger == true)
      {
         if (!me.IsStun())
         {
            if (m_isPush == true)
            {
               if (!me.m_isDie)
               {
                  if (!m_pGameScene.m_isGameOver)
                  {
                     me.m_bArrowUsePress = true;
                  }
               }
            }
         }
      }
   }
}
