// Stands in for Unity's engine: the player loop (life cycle by reflection, coroutines, Invoke, Destroy, scenes,
// Instantiate, the placeholders of DESIGN.md). Engine is the driver that the start and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// what the assets would tell (filled by the start): the components that a placeholder named N carries (e.g. the row
	// component of a list's cell prefab); for a null array or list field named N, its elements' types; for
	// Resources.Load(path) without a type, a non-component type is the type of the asset at a path ending in N
	public static class Placeholder
	{
		public static Dictionary<string, Type[]> Components = new Dictionary<string, Type[]>();
		// the placeholders named N that the scene or prefab holds inactive until the scripts show them (panels, popups)
		public static HashSet<string> Hidden = new HashSet<string>();
		// the name of the object that a field named N holds, where the scripts find it by name (e.g. "FriendsPanel");
		// keyed "<script>.<field>": the path below the script's object where the object that the field holds sits ("/A/B": from a root)
		public static Dictionary<string, string> Names = new Dictionary<string, string>();
		// the number of fixed slots (children "Child<i>") that a placeholder named N ("P/N": under one named P) holds, e.g. the rows laid out in a scene
		public static Dictionary<string, int> Slots = new Dictionary<string, int>();
		// told of each placeholder that fills a script's field (the script, the field's name, the object), to wire it as the asset does
		public static Action<Component, string, Object> Filled;
	}
}

namespace UnityEngine.Internal
{
	public static class Engine
	{
		public const int FrameRate = 30;
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, float time)> s_invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static List<Component> s_pending = new List<Component>();
		static int s_iBatch, s_iFillDepth;
		static string s_strNextScene;

		// ---- driver API (the start and the tests) ----
		public static void AddScene(string name, Action build) => s_scenes[name] = build;
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_bDestroyed && go.transform.m_parent == null && !go.m_bAsset && !go.m_bDontDestroy) DestroyNow(go);
			Application.loadedLevelName = name;
			if (!s_scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			Batch(build);
		}
		public static void Step() => Step(1f / FrameRate);
		public static void Step(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			MonoBehaviour[] all = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (!mb.m_bStarted && mb.m_bAwoken && Live(mb)) { mb.m_bStarted = true; Message(mb, "Start"); }
			Time.s_bInFixed = true;
			for (int n = Time.FixedSteps(); n > 0; n--) Each(all, "FixedUpdate");
			Time.s_bInFixed = false;
			Each(all, "Update");
			RunInvokes();
			RunCoroutines(false);
			Each(all, "LateUpdate");
			RunCoroutines(true);
			foreach (var d in s_destroys.ToArray())
				if (d.time <= Time.time) { s_destroys.Remove(d); DestroyNow(d.obj); }
			if (s_strNextScene != null) { string s = s_strNextScene; s_strNextScene = null; LoadLevel(s); }
		}
		// runs frames for the given seconds at 30 frames a second in real time
		public static void Run(float seconds)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 1; i <= Math.Round(seconds * FrameRate) && !QuitRequested; i++)
			{
				Step();
				int ms = (int)(i * 1000L / FrameRate - sw.ElapsedMilliseconds);
				if (ms > 0) System.Threading.Thread.Sleep(ms);
			}
		}
		public static void PressKey(KeyCode key) => Input.s_queued.Add(key);
		// types the text into the on-screen keyboard that a script opened and closes it (done); false when none is open
		public static bool TypeOnKeyboard(string text)
		{
			TouchScreenKeyboard k = TouchScreenKeyboard.s_pOpen;
			TouchScreenKeyboard.s_pOpen = null;
			if (k == null) return false;
			k.text = text;
			k.done = true;
			return true;
		}
		public static GameObject[] Roots() => Objects.FindAll(g => g.transform.m_parent == null && !g.m_bAsset).ToArray();
		public static void Quit()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (Live(mb)) Message(mb, "OnApplicationQuit");
			QuitRequested = true;
		}
		// a fresh world and a fresh PlayerPrefs folder (a new temporary one when dataDir is null)
		public static void Reset(string dataDir = null)
		{
			foreach (GameObject go in Objects)
			{
				go.m_bDestroyed = true;
				foreach (Component c in go.m_components) c.m_bDestroyed = true;
			}
			Objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroys.Clear();
			s_pending.Clear(); s_iBatch = 0; s_strNextScene = Application.loadedLevelName = null; Errors.Clear(); QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.s_cache.Clear();
			Application.SetDataPath(dataDir ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")));
		}
		public static GameObject MakePlaceholder(string name, Transform parent) => MakePlaceholder(name, parent, false);

		// ---- objects and components ----
		internal static void Register(GameObject go) => Objects.Add(go);
		internal static Component Add(GameObject go, Type type)
		{
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { c = (Component)RuntimeHelpers.GetUninitializedObject(type); }
			c.gameObject = go;
			go.m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) s_behaviours.Add(mb);
			if (s_iBatch > 0) { s_pending.Add(c); if (mb != null) mb.m_bPending = true; }
			else if (mb != null && go.activeInHierarchy) Wake(mb);
			return c;
		}
		internal static Component AddToPlaceholder(GameObject go, Type type)
		{
			if (type.IsAbstract || type.ContainsGenericParameters || type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type)) return null;
			// an asset holds one script of the game: asking a placeholder that has one for another type is a type test
			if (!IsStandIn(type) && go.m_components.Exists(c => !IsStandIn(c.GetType()))) return null;
			Component c = null;
			Batch(() => c = go.AddComponent(type));
			return c;
		}
		static GameObject MakePlaceholder(string name, Transform parent, bool asset)
		{
			GameObject go = null;
			Batch(() =>
			{
				string shown = Placeholder.Names.TryGetValue(name, out string n) ? n : name;
				go = new GameObject(shown) { m_bPlaceholder = true, m_bAsset = asset, m_bActive = !Placeholder.Hidden.Contains(name) && !Placeholder.Hidden.Contains(shown) };
				if (parent != null) go.transform.SetParent(parent, false);
				if (Placeholder.Components.TryGetValue(name, out Type[] types))
					foreach (Type t in types) if (typeof(Component).IsAssignableFrom(t) && go.GetComponents(t, false, true).Count == 0) go.AddComponent(t);
				string slotKey = parent != null && Placeholder.Slots.ContainsKey(parent.name + "/" + name) ? parent.name + "/" + name : name;
				if (Placeholder.Slots.TryGetValue(slotKey, out int slots))
					for (int i = 0; i < slots; i++) MakePlaceholder("Child" + i, go.transform);
			});
			return go;
		}
		internal static GameObject MakeAsset(string name) => MakePlaceholder(name, null, true);

		// objects made inside a batch (a scene, a clone, a placeholder) get their serialized fields filled, then Awake/OnEnable
		static void Batch(Action build)
		{
			s_iBatch++;
			try { build(); }
			catch (Exception e) { Report(e); }
			finally
			{
				if (--s_iBatch == 0)
				{
					List<Component> l = s_pending;
					s_pending = new List<Component>();
					foreach (Component c in l) if (c is MonoBehaviour mb) mb.m_bPending = false;
					foreach (Component c in l) if (!c.m_bDestroyed) Fill(c);
					foreach (Component c in l)
						if (c is MonoBehaviour mb && !mb.m_bDestroyed && mb.gameObject.activeInHierarchy) Wake(mb);
				}
			}
		}

		static bool Live(MonoBehaviour mb) => !mb.m_bDestroyed && !mb.m_bPending && mb.enabled && mb.gameObject.activeInHierarchy;
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_bAwoken) { mb.m_bAwoken = true; Message(mb, "Awake"); }
			if (mb.enabled && !mb.m_bOnEnabled && !mb.m_bDestroyed && mb.gameObject.activeInHierarchy) { mb.m_bOnEnabled = true; Message(mb, "OnEnable"); }
		}
		static void Sleep(MonoBehaviour mb)
		{
			if (mb.m_bOnEnabled) { mb.m_bOnEnabled = false; Message(mb, "OnDisable"); }
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.m_bPending || !mb.m_bAwoken || mb.m_bDestroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) Wake(mb); else Sleep(mb);
		}
		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was != now) Propagate(go, now, true);
		}
		static void Propagate(GameObject go, bool now, bool check)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (check && go.activeInHierarchy != now) return;
				if (c is MonoBehaviour mb && !mb.m_bPending && !mb.m_bDestroyed)
				{
					if (now) Wake(mb);
					else { Sleep(mb); StopCoroutines(mb, x => true); }
				}
			}
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.m_bActive) Propagate(t.gameObject, now, check);
		}

		internal static void Destroy(Object o, float t)
		{
			if ((object)o != null) s_destroys.Add((o, Time.time + t));
		}
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_bDestroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Propagate(go, false, false);
				Kill(go);
				go.transform.m_parent?.m_children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c is MonoBehaviour mb) Forget(mb, true);
				c.gameObject.m_components.Remove(c);
				c.m_bDestroyed = true;
			}
			else o.m_bDestroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb) Forget(mb, false);
				c.m_bDestroyed = true;
			}
			foreach (Transform t in go.transform.m_children.ToArray()) Kill(t.gameObject);
			go.m_bDestroyed = true;
			Objects.Remove(go);
		}
		static void Forget(MonoBehaviour mb, bool disable)
		{
			if (disable) Sleep(mb);
			StopCoroutines(mb, x => true);
			CancelInvoke(mb);
			if (mb.m_bAwoken) Message(mb, "OnDestroy");
			s_behaviours.Remove(mb);
		}

		// ---- Find ----
		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			GameObject found = Match(parts, parts.Length, rooted);
			if (found != null) return found;
			Transform parent = null;
			int k = parts.Length - 1;
			for (; k > 0; k--)
			{
				GameObject p = Match(parts, k, rooted);
				if (p != null) { parent = p.transform; break; }
			}
			// a bare name found nowhere is a part of the scene's UI, which sits under "UI Root" (e.g. "/UI Root/TopPanel")
			if (parent == null && !rooted && path != "UI Root") parent = Match(new[] { "UI Root" }, 1, true)?.transform;
			// Where Unity's GameObject.Find would give null, the missing tail of the path is made
			// here as placeholder objects under the deepest leading part that exists; an unrooted
			// path with no existing leading part goes under a root named UI Root when one exists.
			for (; k < parts.Length; k++) parent = MakePlaceholder(parts[k], parent).transform;
			return parent.gameObject;
		}
		// the first active object whose path ends with parts[0..n) (from a root when rooted); else the first inactive one
		static GameObject Match(string[] parts, int n, bool rooted)
		{
			GameObject inactive = null;
			foreach (GameObject go in Objects)
			{
				Transform t = go.transform;
				int i = n - 1;
				for (; i >= 0 && t != null && t.gameObject.m_strName == parts[i]; i--) t = t.m_parent;
				if (i >= 0 || (rooted && t != null) || go.transform.root.gameObject.m_bAsset) continue;
				if (go.activeInHierarchy) return go;
				inactive ??= go;
			}
			return inactive;
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject root = null;
			Batch(() =>
			{
				var pairs = new List<(Component, Component)>();
				root = CloneObject(src, map, pairs);
				root.m_strName = src.m_strName + "(Clone)";
				foreach (var (a, b) in pairs) CopyFields(a, b, map);
				if (parent != null) root.transform.SetParent(parent, false);
				if (at != null) { root.transform.position = at.Value.pos; root.transform.rotation = at.Value.rot; }
			});
			return original is GameObject ? root : map[original];
		}
		static GameObject CloneObject(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject g = new GameObject(s.m_strName) { m_bActive = s.m_bActive, m_bPlaceholder = s.m_bPlaceholder, layer = s.layer };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (Component c in s.m_components)
			{
				if (c is Transform || c.m_bDestroyed) continue;
				Component n = Add(g, c.GetType());
				if (c is Behaviour b) ((Behaviour)n).m_bEnabled = b.enabled;
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform t in s.transform.m_children)
				if (!t.m_bDestroyed) CloneObject(t.gameObject, map, pairs).transform.SetParent(g.transform, false);
			return g;
		}
		// the stand-ins' own types copy all their fields; the game's scripts copy what Unity serializes
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType(), IsStandIn(from.GetType())))
			{
				object v = f.GetValue(from);
				if (TryCopy(v, map, out object r)) f.SetValue(to, r);
			}
		}
		static bool IsStandIn(Type t) => t.Assembly == typeof(Engine).Assembly || t.Assembly.GetName().Name == "Plugins";
		static bool TryCopy(object v, Dictionary<Object, Object> map, out object r)
		{
			r = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) r = m; return true; }
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, out object e)) n.SetValue(e, i);
				r = n;
				return true;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(TryCopy(x, map, out object e) ? e : null);
				r = n;
				return true;
			}
			// Unity copies a serializable class value in depth, but here it is a shallow
			// MemberwiseClone, so a list or Object reference held inside it stays shared with the
			// original and is not remapped into the clone.
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate)) { r = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null); return true; }
			return false;
		}
		static IEnumerable<FieldInfo> Fields(Type t, bool all)
		{
			for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != typeof(Object); c = c.BaseType)
				foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly))
						yield return f;
		}

		// null serialized Object fields become placeholders named after the field (two levels deep at most);
		// an array's elements each sit in a slot of their own
		static void Fill(Component c)
		{
			// Unity never fills an unassigned reference field, so it stays null there; here each
			// component not from this assembly gets placeholders for its null fields when its
			// batch ends, while components of this assembly are never filled.
			if (c.GetType().Assembly == typeof(Engine).Assembly || s_iFillDepth >= 2) return;
			s_iFillDepth++;
			try
			{
				foreach (FieldInfo f in Fields(c.GetType(), false))
				{
					if (f.IsDefined(typeof(HideInInspector))) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(c);
					if (typeof(Object).IsAssignableFrom(ft))
					{
						if (v == null && Placeholder.Names.TryGetValue(c.GetType().Name + "." + f.Name, out string at))
						{
							Transform to = at.StartsWith("/") ? GameObject.Find(at).transform : c.transform.Find(at);
							f.SetValue(c, ft == typeof(GameObject) ? to.gameObject : to.GetComponent(ft));
						}
						else if (v == null)
						{
							Object made = MakeFor(ft, f.Name, c.transform);
							f.SetValue(c, made);
							Placeholder.Filled?.Invoke(c, f.Name, made);
						}
					}
					else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
					{
						Placeholder.Components.TryGetValue(f.Name, out Type[] ts);
						Array a = (Array)v ?? Array.CreateInstance(ft.GetElementType(), ts?.Length ?? 0);
						// Unity keeps null elements null; here a null array is made with one
						// element per type listed under the field's name in
						// Placeholder.Components, or empty when none is listed, and each null
						// element is made under a new child named after the field and its index
						// (items0, items1 for a field items).
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(MakeFor(v == null ? ts[i] : ft.GetElementType(), f.Name, MakePlaceholder(f.Name + i, c.transform).transform), i);
						f.SetValue(c, a);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
					{
						Placeholder.Components.TryGetValue(f.Name, out Type[] ts);
						IList l = (IList)v ?? (IList)Activator.CreateInstance(ft);
						if (v == null && ts != null) foreach (Type t in ts) l.Add(null);
						for (int i = 0; i < l.Count; i++) if (l[i] == null) l[i] = MakeFor(v == null ? ts[i] : ft.GetGenericArguments()[0], f.Name, MakePlaceholder(f.Name + i, c.transform).transform);
						f.SetValue(c, l);
					}
				}
			}
			finally { s_iFillDepth--; }
		}
		static Object MakeFor(Type t, string name, Transform owner)
		{
			if (t == typeof(GameObject)) return MakePlaceholder(name, owner);
			if (typeof(Component).IsAssignableFrom(t))
				return t.IsAbstract || t.ContainsGenericParameters ? null : MakePlaceholder(name, owner).GetComponent(t);
			// An abstract non-component Object type, or one without a parameterless constructor,
			// stays null; any other gets a fresh instance named after the field, which Unity never
			// makes on its own.
			if (t.IsAbstract || t == typeof(Object) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		// ---- messages ----
		static MethodInfo FindMethod(Type t, string name, bool withArg)
		{
			if (s_methods.TryGetValue((t, name, withArg), out MethodInfo found)) return found;
			for (Type c = t; c != null && found == null && c != typeof(MonoBehaviour); c = c.BaseType)
				foreach (MethodInfo m in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && (found == null || (m.GetParameters().Length == 1) == withArg))
						found = m;
			return s_methods[(t, name, withArg)] = found;
		}
		static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null) return;
			object r = Run(mb, m, null);
			if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e);
		}
		static void Each(MonoBehaviour[] all, string name)
		{
			foreach (MonoBehaviour mb in all)
				if (mb.m_bStarted && Live(mb)) Message(mb, name);
		}
		// SendMessage: a method of that name with no or one argument, public or not
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value != null);
			if (m == null) return false;
			Run(mb, m, value);
			return true;
		}
		internal static object Invoke(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value != null);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return null; }
			return Run(mb, m, value);
		}
		static object Run(MonoBehaviour mb, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			// Unlike Unity's SendMessage, a string value is parsed here into a primitive or enum
			// parameter with the invariant culture, so sending "3" to a method taking an int
			// passes 3.
			if (value is string str && ps.Length == 1 && (ps[0].ParameterType.IsPrimitive || ps[0].ParameterType.IsEnum))
				value = ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, str) : Convert.ChangeType(str, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = mb };
			c.m_stack.Push(e);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines) if (c.m_owner == (object)mb && which(c)) c.m_bDone = true;
		}
		static void Advance(Coroutine c)
		{
			c.m_wait = null;
			while (c.m_stack.Count > 0)
			{
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.m_bDone = true; return; }
				if (c.m_bDone) return;
				if (!more) { c.m_stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator ie) { c.m_stack.Push(ie); continue; }
				if (cur is Coroutine co && co.m_bDone) continue;
				c.m_wait = cur;
				c.m_iFrame = Time.frameCount;
				if (cur is WaitForSeconds ws) c.m_fUntil = Time.time + ws.m_Seconds;
				return;
			}
			c.m_bDone = true;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_bDone) continue;
				if (c.m_owner.m_bDestroyed) { c.m_bDone = true; continue; }
				object w = c.m_wait;
				bool ready = endOfFrame ? w is WaitForEndOfFrame : w switch
				{
					WaitForEndOfFrame _ => false,
					WaitForSeconds _ => Time.time >= c.m_fUntil,
					Coroutine co => co.m_bDone,
					AsyncOperation op => op.isDone,
					_ => Time.frameCount > c.m_iFrame,
				};
				if (ready) Advance(c);
			}
			s_coroutines.RemoveAll(c => c.m_bDone);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time) => s_invokes.Add((mb, method, Time.time + time));
		internal static void CancelInvoke(MonoBehaviour mb) => s_invokes.RemoveAll(i => i.mb == (object)mb);
		static void RunInvokes()
		{
			foreach (var i in s_invokes.ToArray())
				if (i.time <= Time.time && s_invokes.Remove(i) && !i.mb.m_bDestroyed) Invoke(i.mb, i.method, null);
		}

		internal static void RequestLevel(string name) => s_strNextScene = name;
	}
}
