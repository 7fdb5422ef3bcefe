/*
 * Each frame, copies the K key onto the button's look: pressed while K is held, normal otherwise.
 */
using UnityEngine;

public class game_normalSkillBtn : MonoBehaviour
{
   public UIButton normalSkillBtn;

   void Awake()
   {
      normalSkillBtn = GetComponent<UIButton>();
   }

   void Update()
   {
      // While the left mouse button or a touch is down, the state is left alone so a real press is
      // not overwritten.
      if(Input.GetMouseButton(0))
      {
         return;
      }

      if (Input.GetKey(KeyCode.K))
      {
         normalSkillBtn.state = UIButtonColor.State.Pressed;
      }
      else
      {
         normalSkillBtn.state = UIButtonColor.State.Normal;
      }
   }
}
