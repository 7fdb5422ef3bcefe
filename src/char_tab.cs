/*
 * A single tab button that stores its own position and a per-tab selected index, and switches its
 * UISprite between the on and off sprite names.
 */
using UnityEngine;

public class char_tab : MonoBehaviour
{
   private UISprite m_pSprite;

   /// <summary>
   /// Last value passed to SetSelectedIndex; it is 0 until that is first called.
   /// </summary>
   private int m_iSelectedIndex;

   private int m_iIndex;

   void Start()
   {
      m_pSprite = GetComponent<UISprite>();
   }

   public void Init(int iIndex)
   {
      m_iIndex = iIndex;
   }

   public int GetSelectedIndex()
   {
      return m_iSelectedIndex;
   }

   public void SetSelectedIndex(int iSIndex)
   {
      m_iSelectedIndex = iSIndex;
   }

   public int GetIndex()
   {
      return m_iIndex;
   }

   public string m_strOnSpriteName;
   public string m_strOffSpriteName;
   /// <summary>
   /// Looks up the sprite again in case Start has not run yet, and does nothing if the object has
   /// no UISprite.
   /// </summary>
   public void SetOn(bool isOn)
   {
      if (m_pSprite == null)
      {
         m_pSprite = GetComponent<UISprite>();
      }

      if (m_pSprite == null)
      {
         return;
      }

      if (isOn == true)
      {
         m_pSprite.spriteName = m_strOnSpriteName;
      }
      else
      {
         m_pSprite.spriteName = m_strOffSpriteName;
      }
   }
}
