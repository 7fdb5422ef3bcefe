using UnityEngine;

/// <summary>
/// 2D helpers for the map plane.
/// </summary>
public class AABB
{
	/// <summary>
	/// Drops z.
	/// </summary>
	public static Vector2 V2(Vector3 kPos)
	{
		return new Vector2(kPos.x, kPos.y);
	}
}
