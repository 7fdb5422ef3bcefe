// Stands in for Unity's engine: GameObject (activation, components, SendMessage, Find with the placeholders of DESIGN.md).
using System;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_bActive = true, m_bPlaceholder, m_bAsset, m_bDontDestroy;
		public int layer;

		public GameObject(string name)
		{
			m_strName = name;
			Transform t = new Transform();
			t.gameObject = this;
			m_components.Add(t);
			Engine.Register(this);
		}

		public Transform transform => (Transform)m_components[0];
		public GameObject gameObject => this;
		public bool activeSelf => m_bActive;
		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return m_bActive && (p == null ? !m_bAsset : p.gameObject.activeInHierarchy);
			}
		}
		public void SetActive(bool value)
		{
			if (m_bActive == value) return;
			bool was = activeInHierarchy;
			m_bActive = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			return Engine.Add(this, type);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
			// Unity gives null for a missing component, but a placeholder that lacks the type gets
			// one added through Engine.AddToPlaceholder; that still gives null for abstract,
			// generic, Transform or non-component types, and for another game script type when the
			// placeholder already holds one.
			return m_bPlaceholder && !m_bDestroyed ? Engine.AddToPlaceholder(this, type) : null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T), false, false).ConvertAll(c => (T)(object)c).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponents(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray();
		internal List<Component> GetComponents(Type type, bool children, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			Collect(type, children, includeInactive, l);
			return l;
		}
		void Collect(Type type, bool children, bool includeInactive, List<Component> l)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_bDestroyed) l.Add(c);
			if (children)
				foreach (Transform t in transform.m_children) t.gameObject.Collect(type, true, includeInactive, l);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool bReceived = false;
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_bDestroyed) bReceived |= Engine.Call(mb, methodName, value);
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		/// <summary>
		/// Unity's Find returns only active objects and null when none matches; here an inactive
		/// match is returned when no active one exists, and a path that is not found is built from
		/// placeholders instead of giving null.
		/// </summary>
		public static GameObject Find(string name) => Engine.Find(name);
	}
}
