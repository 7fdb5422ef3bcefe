/*
 * Shows a banner when a skill fires. It fills the label from the localized
 * SKILL_<id>_INGAME_MESSAGE text with the skill's value, condition check count and action count,
 * and sets the image and comment sprites. It then slides in with TweenPosition, holds, slides
 * back, removes itself from the scene's skill message list and destroys its object.
 */
using UnityEngine;
using System.Collections;

public class game_charSkillMessage : MonoBehaviour
{
   public game_sceneMaker m_pGameScene;

   void Awake()
   {
      
   }

   /// <summary>
   /// The object must already be active here, since Unity does not start coroutines on inactive
   /// objects.
   /// </summary>
   public void StartShow(Unit pUnit, int skillId)
   {
      StartCoroutine(StartShowKillMessage(pUnit, skillId));
   }


   public IEnumerator StartShowKillMessage(Unit pUnit, int skillId)
   {
      Skill skill = SkillManager.GetInst().GetSkill(skillId);
      transform.Find("Skill").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SKILL_" + skillId + "_INGAME_MESSAGE", skill.GetValue().ToString(), skill.GetConditionCheckCount().ToString(), skill.GetActionCount().ToString());
      transform.Find("Image").GetComponent<UISprite>().spriteName = SkillManager.GetInst().GetSkill(skillId).GetResImgName();
      transform.Find("Image").Find("Comment").GetComponent<UISprite>().spriteName = SkillManager.GetInst().GetSkill(skillId).GetResCommentName();

      transform.Find("Image").localScale = new Vector3(0.8f, 0.8f, 0.8f);

      gameObject.SetActive(true);
      GetComponent<TweenPosition>().PlayForward();
      // Total time on screen is two tween durations plus 2 seconds; with a 0.3 s tween that is 2.6
      // s.
      yield return new WaitForSeconds(GetComponent<TweenPosition>().duration + 2.0f);
      GetComponent<TweenPosition>().PlayReverse();
      yield return new WaitForSeconds(GetComponent<TweenPosition>().duration);
      m_pGameScene.m_lCharSkillMessageList.Remove(gameObject);
      Destroy(gameObject);
   }
}
