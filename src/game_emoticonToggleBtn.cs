/*
 * A button that shows and hides the emoticon panel. Start copies EmoticonManager's list and fills
 * the table from a fixed two-row id order in runs of three, switching rows after each run. For
 * each id it creates a game_emoticonBtn and removes that id from the working copy, until the copy
 * is empty. A click only sets a flag; Update flips the panel and swaps the button sprite on the
 * next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class game_emoticonToggleBtn : MonoBehaviour
{
    const string SpritePanelOn = "game_emoticonx_btn";
    const string SpritePanelOff = "game_emoticon_btn";

    [SerializeField] GameObject m_pChildPanel;
    [SerializeField] UITable m_pTable;
    [SerializeField] GameObject m_pTableContent;
    
    private bool m_bPressed;

    List<EmoticonManager.Emoticon> m_lEmoticonList;
    void Start()
    {
        m_bPressed = false;

        m_lEmoticonList = new List<EmoticonManager.Emoticon>();

        for (int i = 0; i < EmoticonManager.GetInst().m_lEmoticonList.Count; i++)
        {
           m_lEmoticonList.Add(EmoticonManager.GetInst().m_lEmoticonList[i]);
        }
        
        int count = 0;
        int row = 0;
        // Row 0 counts down from 24 to 13 and row 1 from 12 to 1; runs of three switch rows, so
        // cells are added as 24, 23, 22, 12, 11, 10, 21, 20, 19, 9 and so on.
        int[,] index = new int[2, 12]
        {
            {24,23,22,21,20,19,18,17,16,15,14,13},
            {12,11,10,9,8,7,6,5,4,3,2,1}
        };
        int[] indexArr = new int[2] { 0, 0 };
        // The loop stops only when the working list is empty, so the list's ids must match the
        // table. A table id missing from the list makes GetEmoticon return null and the next step
        // throw, and an extra id pushes a row position past 11.
        while (m_lEmoticonList.Count >0)
        {
            if (count < 3)
            {
               GameObject pContent = NGUITools.AddChild(m_pTable.gameObject, m_pTableContent);
               pContent.GetComponent<UISprite>().depth = 130;
               EmoticonManager.Emoticon pEmoticon = GetEmoticon(index[row, indexArr[row]]);
               pContent.GetComponent<game_emoticonBtn>().InitContent(pEmoticon.m_iId, PlayerManager.GetInst().HasEmoticon(pEmoticon.m_iId));
               
               // The post-increment moves that row's position forward after its id is removed.
               RemoveEmoticon(index[row, indexArr[row]++]);
               count++;
            }
            else
            {
                // This branch adds no cell; it only resets the run count and switches to the other
                // row.
                count = 0;
                if (row == 0)
                {
                    row = 1;
                }
                else if(row == 1)
                {
                    row = 0;
                }
            }
        }
        m_pTable.Reposition();
    }
   public EmoticonManager.Emoticon GetEmoticon(int id)
   {
      for (int i = 0; i < m_lEmoticonList.Count; i++)
      {
         if (m_lEmoticonList[i].m_iId == id)
         {
            return m_lEmoticonList[i];
         }
      }

      return null;
   }

   public void RemoveEmoticon(int id)
   {
      for (int i = 0; i < m_lEmoticonList.Count; i++)
      {
         if (m_lEmoticonList[i].m_iId == id)
         {
            m_lEmoticonList.RemoveAt(i);
            break;
         }
      }
   }

    void Update()
    {
        if (m_bPressed)
        {
            ActiveChange();
            m_bPressed = false;
        }
    }

    /// <summary>
    /// Several calls in the same frame still flip the panel only once.
    /// </summary>
    public void OnClick()
    {
        m_bPressed = true;
    }

    public void ActiveChange()
    {
        m_pChildPanel.SetActive(!m_pChildPanel.activeSelf);
        // Checks the new state after the flip, so the sprite always matches whether the panel is
        // showing.
        if (m_pChildPanel.activeSelf)
        {
            GetComponent<UISprite>().spriteName = SpritePanelOn;
            GetComponent<UIButton>().normalSprite = SpritePanelOn;
        }
        else
        {
            GetComponent<UISprite>().spriteName = SpritePanelOff;
            GetComponent<UIButton>().normalSprite = SpritePanelOff;
        }
    }
}
