/*
 * On Start, gathers all child tabs, numbers them in order, wires each button's click to
 * char_sceneMaker.OnTabBtn with its index, and highlights tab 0. SelectTab records the current tab
 * and turns on only the matching one. ScrollTab and GetLastIndexInTab store and read the selected
 * index of the current tab.
 */
using UnityEngine;

public class char_tabGrid : MonoBehaviour {

   private char_tab[] m_aTabs;

   private char_sceneMaker m_pSceneMaker;

   private int m_iNowTab;

	void Start () 
   {
      m_aTabs = GetComponentsInChildren<char_tab>();
      m_iNowTab = 0;
      m_pSceneMaker = GameObject.Find("SceneMaker").GetComponent<char_sceneMaker>();
      for (int i = 0; i < m_aTabs.Length; i++)
      {
         m_aTabs[i].Init(i);
         UIButton btn = m_aTabs[i].GetComponent<UIButton>();
         btn.onClick.Add(new EventDelegate(m_pSceneMaker, "OnTabBtn"));
         // This sets the first parameter of the first click delegate, so it needs the delegate
         // added just above to be first in onClick.
         btn.onClick[0].parameters[0].value = i;
         btn.tweenTarget = null;
      }
      SelectTab(0);
	}

   public void SelectTab(int iIndex)
   {
      m_iNowTab = iIndex;

      for (int i = 0; i < m_aTabs.Length; i++)
      {
         m_aTabs[i].SetOn(m_iNowTab == m_aTabs[i].GetIndex());
      }
   }	

   public void ScrollTab(int iIndexInTab)
   {
      m_aTabs[m_iNowTab].SetSelectedIndex(iIndexInTab);
   }

   public int GetNowTab()
   {
      return m_iNowTab;
   }

   public int GetLastIndexInTab(int iIndex)
   {
      return m_aTabs[m_iNowTab].GetSelectedIndex();
   }
}
