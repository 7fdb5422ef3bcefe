// Stands in for Unity's engine: Transform (hierarchy, local and world position/rotation/scale with real maths).
using System;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActivationChanged(gameObject, was);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => m_children.Count;
		// under a placeholder, missing children up to the index become placeholders too
		public Transform GetChild(int index)
		{
			while (gameObject.m_bPlaceholder && m_children.Count <= index) Engine.MakePlaceholder("Child" + m_children.Count, this);
			return m_children[index];
		}

		// a relative path of child names; under a placeholder a missing child becomes a placeholder
		public Transform Find(string n)
		{
			Transform t = this;
			string[] parts = n.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				Transform c = t.m_children.Find(x => x.gameObject.m_strName == parts[i] && !x.m_bDestroyed);
				if (c == null)
				{
					if (!t.gameObject.m_bPlaceholder) return null;
					c = Engine.MakePlaceholder(parts[i], t).transform;
				}
				t = c;
			}
			return t;
		}
		[Obsolete("FindChild has been deprecated. Use Find instead")]
		public Transform FindChild(string n) => Find(n);

		public Vector3 position
		{
			get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
			set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
			set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		/// <summary>
		/// The stub multiplies the scales component by component. Unity's lossyScale also reflects
		/// parent rotations, so the two differ when a parent is rotated and scaled unevenly.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
	}
}
