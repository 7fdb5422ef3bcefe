/*
 * Shows the attached button as pressed while K is held and normal otherwise, skipping frames where
 * the left mouse button is down.
 */
using UnityEngine;

public class NormalSkillBtn : MonoBehaviour
{
	public UIButton normalSkillBtn;

	void Awake()
	{
		normalSkillBtn = this.GetComponent<UIButton>();
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButton(0) == true)
		{
			return;
		}

		if (Input.GetKey(KeyCode.K) == true)
		{
			normalSkillBtn.state = UIButtonColor.State.Pressed;
		}
		else
		{
			normalSkillBtn.state = UIButtonColor.State.Normal;
		}
	}
}
