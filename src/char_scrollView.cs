/*
 * Builds the character entries shown in a reusable grid for one of two tabs. InitContent clears
 * both the cached info list and the grid, then walks every character in CharManager's map and
 * keeps those whose type fits the tab: types 1 and 2 for tab 1, type 3 for tab 2. For each kept
 * character it builds a CharInfo with its position, soul gem flag, owned flag and skill slots, and
 * adds it to the list and the grid in the same order. The grid is refreshed once after all items
 * are added.
 */
using UnityEngine;
using System.Collections.Generic;

public class char_scrollView : MonoBehaviour
{
   public UIReuseGrid grid;
   public UIReuseGrid Grid { get { return grid; } }

   /// <summary>
   /// Filled in the same order as the grid items, so each entry's list position equals its
   /// info.Index.
   /// </summary>
   public List<CharManager.CharInfo> m_lCharInfoList = new List<CharManager.CharInfo>();

   /// <summary>
   /// A charTapType other than 1 or 2 leaves the list and grid empty but still refreshes the grid.
   /// </summary>
   public void InitContent(int charTapType)
   {
      m_lCharInfoList.Clear();
      grid.ClearItem(false);
      if (charTapType == 1)
      {
         // Index advances only for characters that are actually added, so it stays dense: if the
         // third matching character has id 99, the fourth one gets Index 2.
         int index = 0;
         foreach (KeyValuePair<int, Character> kvp in CharManager.GetInst().GetCharMap())
         {
            if (kvp.Value.GetCharacterType() == 1 || kvp.Value.GetCharacterType() == 2)
            {
               CharManager.CharInfo info = new CharManager.CharInfo();
               // Characters with id 99 are skipped before index advances, so they never take a
               // slot.
               if (kvp.Value.GetId() == 99)
                  continue;

               info.Index = index;
               info.m_iCharType = kvp.Value.GetCharacterType();
               info.m_iSrl = kvp.Value.GetId();
               if (kvp.Value.GetMaxSoulGemCnt() != 0) { info.m_isSoulGem = true; } else { info.m_isSoulGem = false; }
               info.m_pSkillSlot = new List<CharacterOwn.SkillSlot>();
               // Owned characters take their current skill slots in order; unowned ones get
               // CHARACTER_MAX_SKILL_CNT closed slots with no skill.
               if (CharManager.GetInst().IsExistCharacter(kvp.Value.GetId()))
               {
                  info.m_isGet = true;
                  for (int i = 0; i < CharManager.GetInst().GetCharacterOwn(kvp.Value.GetId()).GetSkillSlotList().Count; i++)
                  {
                     info.m_pSkillSlot.Add(CharManager.GetInst().GetCharacterOwn(kvp.Value.GetId()).GetSkillSlotList()[i]);
                  }
               }
               else
               {
                  info.m_isGet = false;
                  // The constant is parsed on every pass of the loop, and a non-numeric value
                  // throws FormatException.
                  for (int i = 0; i < int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")); i++)
                  {
                     CharacterOwn.SkillSlot skill = new CharacterOwn.SkillSlot();
                     skill.m_isOpne = false;
                     skill.m_pSkill = null;
                     info.m_pSkillSlot.Add(skill);
                  }
               }
               m_lCharInfoList.Add(info);
               grid.AddItem(info, false);
               index++;
            }
         }
      }
      else if (charTapType == 2)
      {
         // Same build as tab 1, for type 3 characters only, with index starting again at 0.
         int index = 0;
         foreach (KeyValuePair<int, Character> kvp in CharManager.GetInst().GetCharMap())
         {
            if (kvp.Value.GetCharacterType() == 3)
            {
               CharManager.CharInfo info = new CharManager.CharInfo();
               if (kvp.Value.GetId() == 99)
                  continue;

               info.Index = index;
               info.m_iCharType = kvp.Value.GetCharacterType();
               info.m_iSrl = kvp.Value.GetId();
               if (kvp.Value.GetMaxSoulGemCnt() != 0) { info.m_isSoulGem = true; } else { info.m_isSoulGem = false; }
               info.m_pSkillSlot = new List<CharacterOwn.SkillSlot>();
               if (CharManager.GetInst().IsExistCharacter(kvp.Value.GetId()))
               {
                  info.m_isGet = true;
                  for (int i = 0; i < CharManager.GetInst().GetCharacterOwn(kvp.Value.GetId()).GetSkillSlotList().Count; i++)
                  {
                     info.m_pSkillSlot.Add(CharManager.GetInst().GetCharacterOwn(kvp.Value.GetId()).GetSkillSlotList()[i]);
                  }
               }
               else
               {
                  info.m_isGet = false;
                  for (int i = 0; i < int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")); i++)
                  {
                     CharacterOwn.SkillSlot skill = new CharacterOwn.SkillSlot();
                     skill.m_isOpne = false;
                     skill.m_pSkill = null;
                     info.m_pSkillSlot.Add(skill);
                  }
               }
               m_lCharInfoList.Add(info);
               grid.AddItem(info, false);
               index++;
            }
         }
      }
      grid.UpdateAllCellData();
   }
}
