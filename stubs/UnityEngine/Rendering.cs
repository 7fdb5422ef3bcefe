// Stands in for Unity's engine: rendering, sound, physics and device types that only hold their values.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// reads the size from a PNG or JPEG header; the pixels are not kept
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			for (int i = 2; i + 8 < data.Length && data[0] == 0xFF && data[1] == 0xD8; )
			{
				if (data[i] != 0xFF) return false;
				if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; return true; }
				i += 2 + (data[i + 2] << 8 | data[i + 3]);
			}
			return false;
		}
	}

	public class Font : Object
	{
		/// <summary>
		/// Adding and removing handlers does nothing here, so they are never called, whereas Unity
		/// raises this event when a font texture is rebuilt.
		/// </summary>
		public static event Action<Font> textureRebuilt { add { } remove { } }
		public Material material = new Material { mainTexture = new Texture2D(256, 256) };
		public void RequestCharactersInTexture(string characters) { }
		/// <summary>
		/// This returns true with an empty info for every character, while Unity returns false for
		/// a character that has not yet been put in the font texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info) { info = new CharacterInfo(); return true; }
	}
	public struct CharacterInfo { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class Collider2D : Behaviour
	{
		/// <summary>
		/// The base class always answers false here, whereas Unity tests the point against the
		/// collider's shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) => false;
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 l = transform.InverseTransformPoint(point);
			return Math.Abs(l.x) <= size.x / 2 && Math.Abs(l.y) <= size.y / 2;
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public void Play() { }
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public AnimationClip clip;
		string m_strPlaying;
		/// <summary>
		/// This always returns true, and IsPlaying stays true until another name is played, whereas
		/// in Unity Play fails for an unknown clip and playback ends with the clip.
		/// </summary>
		public bool Play(string animation) { m_strPlaying = animation; return true; }
		public bool IsPlaying(string animation) => m_strPlaying == animation;
	}
	public class AnimationClip : Object { }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public static class Handheld
	{
		public static void Vibrate() => Debug.Log("Vibrate");
	}
	public class TouchScreenKeyboard
	{
		public string text;
		public bool done;
		internal static TouchScreenKeyboard s_pOpen;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => s_pOpen = new TouchScreenKeyboard { text = text };
	}
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}
