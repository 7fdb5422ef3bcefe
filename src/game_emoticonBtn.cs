/*
 * A single emoticon cell. InitContent sets its sprite by id and, if the player does not own it,
 * greys it out and disables its button. OnClick has the local unit use the emoticon only when it
 * is active, and always tells the toggle button to flip the panel.
 */
using UnityEngine;

public class game_emoticonBtn : MonoBehaviour
{
   private int m_iId;
   private bool m_bActive;
   private game_emoticonToggleBtn m_pToggleBtn;

   public void InitContent(int id, bool bActive)
   {
      m_iId = id;
      GetComponent<UISprite>().spriteName = "market_emoticon_" + id;
      m_bActive = bActive;
      // Expects a game_emoticonToggleBtn on the transform three parents up; if there is none,
      // m_pToggleBtn is null.
      m_pToggleBtn = transform.parent.parent.parent.GetComponent<game_emoticonToggleBtn>();
      if (!bActive)
      {
         GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
         GetComponent<UIButton>().enabled = false;
      }
   }

   public void OnClick()
   {
      if (m_bActive)
      {
         GameObject.Find("SceneMaker").GetComponent<game_sceneMaker>().m_pMe.UseEmoticon(m_iId);
      }
      m_pToggleBtn.OnClick();
   }
}
