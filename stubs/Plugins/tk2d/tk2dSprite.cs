// Stands in for 2D Toolkit's sprites and camera: tk2dBaseSprite, tk2dSprite, tk2dClippedSprite, tk2dTextMesh, tk2dUIProgressBar, tk2dCamera, tk2dTileMapDemoFollowCam.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	string m_strSpriteName;

	public Color color = Color.white;

	public void SetSprite(string spriteName)
	{
		m_strSpriteName = spriteName;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float m_fValue;

	public tk2dClippedSprite clippedSpriteBar;

	public float Value
	{
		get { return m_fValue; }
		set { m_fValue = Mathf.Clamp01(value); }
	}
}

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1f;
}

// Keeps the camera over its target (x and y; the camera keeps its depth).
public class tk2dTileMapDemoFollowCam : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target == null) return;
		Vector3 p = target.position;
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}
}
