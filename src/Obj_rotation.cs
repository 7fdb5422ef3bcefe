/*
 * Spins the object around z by -25 degrees every rendered frame, so the spin speed depends on
 * frame rate.
 */
using UnityEngine;

public class Obj_rotation : MonoBehaviour {
	
	float m_fRotationSpeed = -25f;

	
	void Update () {
		
		Quaternion shellQuaterion = Quaternion.Euler(0f, 0f, m_fRotationSpeed);
		transform.localRotation = transform.localRotation * shellQuaterion;
		
	}
	
}
