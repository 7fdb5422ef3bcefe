/*
 * Pressing K asks for a tagger change: it sets the local AUnit's m_bTaggerChangeUse only when
 * there is a unit, its SP is full, and it is not stunned, not already the tagger and the game is
 * not over.
 */
using UnityEngine;

public class game_arrowTaggerChangeBtn : MonoBehaviour
{
   public game_sceneMaker m_pGameScene;

#region mb func
   void Update()
   {
      if (Input.GetKeyDown(KeyCode.K))
      {
         OnClick();
      }
   }
#endregion

   private void OnClick()
   {
      Unit me = m_pGameScene.m_pMe;

      if (me != null)
      {
         if (me.GetSp() == me.GetMaxSp())
         {
            if (!me.IsStun())
            {
               if (!me.m_isTagger)
               {
                  if (!m_pGameScene.m_isGameOver)
                  {
                     // The cast needs m_pMe to be an AUnit; any other unit type throws
                     // InvalidCastException.
                     AUnit pAMe = (AUnit)me;

                     pAMe.m_bTaggerChangeUse = true;
                  }
               }
            }
         }
      }
   }
}
