/*
 * Shows a kill notice. It fills the From and To labels, scales in with TweenScale, holds, scales
 * out, then removes itself from the scene's kill message list and destroys its object.
 */
using UnityEngine;
using System.Collections;

public class game_killMessage : MonoBehaviour
{
   public game_sceneMaker m_pGameScene;
   
   void Awake()
   {
      
   }

   public void StartShow(string from, string to)
   {
      StartCoroutine(StartShowKillMessage(from, to));
   }


   public IEnumerator StartShowKillMessage(string from, string to)
   {
      Transform pFrom = gameObject.transform.Find("From");
      pFrom.GetComponent<UILabel>().text = from;
      Transform pTo = gameObject.transform.Find("To");
      pTo.GetComponent<UILabel>().text = to;
      
      gameObject.SetActive(true);
      GetComponent<TweenScale>().PlayForward();
      // Time on screen is two tween durations plus 2 seconds; with a 0.25 s tween that is 2.5 s.
      yield return new WaitForSeconds(GetComponent<TweenScale>().duration + 2.0f);
      GetComponent<TweenScale>().PlayReverse();
      yield return new WaitForSeconds(GetComponent<TweenScale>().duration);
      m_pGameScene.m_lKillMessageList.Remove(gameObject);
      Destroy(gameObject);
   }
}
