/*
 * Pressing J asks the local unit to use its held item by setting m_bItemUsePress. This happens
 * only when there is a unit, it holds an item, it is not stunned and the game is not over.
 */
using UnityEngine;

public class game_itemUseBtn : MonoBehaviour
{
   public game_sceneMaker m_pGameScene;

#region mb func
   void Update()
   {
      if (Input.GetKeyDown(KeyCode.J))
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
         if (me.GetOwnItem() != null)
         {
            if (!me.IsStun())
            {
               if (!m_pGameScene.m_isGameOver)
               {
                  me.m_bItemUsePress = true;
               }
            }
         }
      }
   }
}
