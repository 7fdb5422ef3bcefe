// Stands in for CN Controls' CNJoystick: holds the stick's direction (set by the start's `joystick x y`) and raises its events.
using UnityEngine;

public enum PlacementSnap { leftTop, leftBottom, rightTop, rightBottom }

public class CNJoystick : MonoBehaviour
{
	public enum JoystickType { Joystick, FixedJoystick }

	public delegate void JoystickMoveEventHandler(Vector3 relativeVector);
	public delegate void FingerLiftedEventHandler();

	// Every frame while the stick is held: its direction (length at most 1).
	public event JoystickMoveEventHandler JoystickMovedEvent;
	// Once when the stick is let go.
	public event FingerLiftedEventHandler FingerLiftedEvent;

	public PlacementSnap placementSnap;
	public bool isFixedControl;

	JoystickType m_eType;
	Vector3 m_kDirection;
	bool m_bHeld;

	// The stick's place on the screen is layout, which nothing here draws.
	public void InitialCalculations()
	{
	}

	public void SetJoystickType(JoystickType type)
	{
		m_eType = type;
	}

	// (0, 0) lets the stick go.
	public void SetDirection(float x, float y)
	{
		Vector3 v = new Vector3(x, y, 0f);
		m_kDirection = v.magnitude > 1f ? v.normalized : v;
	}

	// A disabled stick (before the countdown ends) raises nothing, as its touch handling doesn't run.
	void Update()
	{
		if (m_kDirection != Vector3.zero)
		{
			m_bHeld = true;
			if (JoystickMovedEvent != null) JoystickMovedEvent(m_kDirection);
		}
		else if (m_bHeld)
		{
			m_bHeld = false;
			if (FingerLiftedEvent != null) FingerLiftedEvent();
		}
	}
}
