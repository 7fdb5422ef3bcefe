/*
 * Exposes one public UILabel field for the scene; it has no behavior.
 */
using UnityEngine;

public class SvnManager : MonoBehaviour {

	public UILabel revision;
}
