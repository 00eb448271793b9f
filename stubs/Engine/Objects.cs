// Stand-in for the Unity engine: Object, GameObject, Component, Transform, MonoBehaviour and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int ids;
		internal int id = ++ids;
		internal bool destroyed;
		string nm = "";
		public virtual string name { get => nm; set => nm = value; }
		internal static bool Dead(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o, float t = 0) => Engine.Doom(o, t);
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var l = new List<T>();
			foreach (var c in Engine.Comps()) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public static T Instantiate<T>(T o) where T : Object => (T)Clone(o, null, default);
		public static T Instantiate<T>(T o, Vector3 pos, Quaternion rot) where T : Object => (T)Clone(o, pos, rot);

		// deep copy of the object's tree; fields pointing inside the tree point at the copies
		static Object Clone(Object o, Vector3? pos, Quaternion rot)
		{
			if (Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = o as GameObject ?? (o as Component)?.go;
			if (src is null) { var a = (Object)o.MemberwiseClone(); a.id = ++ids; a.name = o.name + "(Clone)"; return a; }
			var map = new Dictionary<Object, Object>();
			foreach (var g in src.Tree())
			{
				var n = new GameObject(g == src ? g.name + "(Clone)" : g.name) { tag = g.tag, activeSelf = g.activeSelf };
				Transform s = g.transform, t = n.transform;
				t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
				if (g != src) { t.p = (Transform)map[s.p]; t.p.kids.Add(t); }
				map[g] = n; map[s] = t;
				foreach (var c in g.comps)
					if (!(c is Transform)) { var k = (Component)Activator.CreateInstance(c.GetType(), true); k.go = n; n.comps.Add(k); map[c] = k; }
			}
			foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
			var root = (GameObject)map[src];
			root.transform.localPosition = pos ?? src.transform.position;
			if (pos.HasValue) root.transform.localRotation = rot;
			if (!Engine.building && root.live && root.activeInHierarchy) Engine.Wake(root);
			return map[o];
		}
		static readonly object skip = new object();
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int d)
		{
			for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized)
					{
						var v = Dup(f.GetValue(from), map, d);
						if (v != skip) f.SetValue(to, v);
					}
		}
		static object Dup(object v, Dictionary<Object, Object> map, int d)
		{
			if (v is null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (d > 7) return skip;
			object x;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if ((x = Dup(a.GetValue(i), map, d + 1)) != skip) n.SetValue(x, i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) l.Add((x = Dup(e, map, d + 1)) == skip ? null : x);
				return l;
			}
			if (!t.IsSerializable || v is Delegate || t.Namespace != null && t.Namespace.StartsWith("System")) return skip;
			try { x = Activator.CreateInstance(t, true); } catch { return skip; }
			CopyFields(v, x, map, d + 1);
			return x;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool prefab;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			Engine.objs.Add(this);
		}
		public GameObject gameObject => this;
		internal GameObject Root => transform.root.go;
		internal bool live => !destroyed && !Root.prefab;
		public bool activeInHierarchy => activeSelf && (transform.p is null || transform.p.go.activeInHierarchy);
		public void SetActive(bool v)
		{
			if (activeSelf == v) return;
			bool was = live && activeInHierarchy;
			activeSelf = v;
			Engine.Changed(this, was);
		}
		internal List<GameObject> Tree(List<GameObject> l = null)
		{
			l = l ?? new List<GameObject>();
			l.Add(this);
			foreach (var k in transform.kids) k.go.Tree(l);
			return l;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var q in r.types) if (q != null && GetComponent(q) == null) AddComponent(q);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (!Engine.building && live && activeInHierarchy) Engine.WakeC(c);
			return c;
		}
		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponentsInChildren<T>(bool inactive = false)
		{
			var l = new List<T>();
			foreach (var g in Tree()) if (inactive || g.activeInHierarchy) foreach (var c in g.comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}
		// to the components of this object only
		public void SendMessage(string m, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			foreach (var c in comps.ToArray())
			{
				var mi = Engine.M(c.GetType(), m, false);
				if (mi != null) { got = true; Engine.Call(c, mi, null); }
			}
			if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
		}
		/// <summary>
		/// A name containing '/' is compared whole here, whereas Unity reads it as a path down the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string n) { foreach (var g in Engine.Active()) if (g.name == n) return g; return null; }
		public static GameObject[] FindGameObjectsWithTag(string t) => Engine.Active().FindAll(g => g.tag == t).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, onEnabled;
		internal virtual bool Enabled => true;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool inactive = false) => go.GetComponentsInChildren<T>(inactive);
		public void SendMessage(string m, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(m, o);
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		// world position = parent position + local position (no rotation or scale composition)
		public Vector3 position { get => p is null ? localPosition : p.position + localPosition; set => localPosition = p is null ? value : value - p.position; }
		/// <summary>
		/// This returns the local rotation even under a rotated parent, whereas Unity combines the
		/// parents' rotations into a world rotation.
		/// </summary>
		public Quaternion rotation { get => localRotation; set => localRotation = value; }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Transform parent { get => p; set => SetParent(value, true); }
		internal Transform root => p is null ? this : p.root;
		public int childCount => kids.Count;
		public Transform GetChild(int i) => kids[i];
		public void SetParent(Transform t) => SetParent(t, true);
		public void SetParent(Transform t, bool worldStays)
		{
			bool was = go.live && go.activeInHierarchy;
			var w = position;
			p?.kids.Remove(this);
			p = t;
			t?.kids.Add(this);
			if (worldStays) position = w;
			Engine.Changed(go, was);
		}
		/// <summary>
		/// With Space.World the turn is applied to the local rotation, so a parent's rotation is
		/// not taken into account as it is in Unity.
		/// </summary>
		public void Rotate(Vector3 e, Space s = Space.Self) { var q = Quaternion.Euler(e); localRotation = s == Space.Self ? localRotation * q : q * localRotation; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			localRotation = q * localRotation;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool en = true;
		internal override bool Enabled => en;
		public bool enabled
		{
			get => en;
			set
			{
				if (en == value) return;
				en = value;
				if (!awoken || Engine.building || !go.live || !go.activeInHierarchy) return;
				if (value) Engine.WakeC(this);
				else if (onEnabled) { onEnabled = false; Engine.Msg(this, "OnDisable"); }
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator e) => Engine.StartCo(this, e);
		public Coroutine StartCoroutine(string n)
		{
			var m = Engine.M(GetType(), n, false);
			if (m == null) { Debug.LogError("Coroutine '" + n + "' couldn't be started!"); return null; }
			return Engine.StartCo(this, go.activeInHierarchy ? Engine.Call(this, m, null) as IEnumerator : null);
		}
		public void StopAllCoroutines() => Engine.routines.ForEach(c => { if (c.owner == this) c.done = true; });
		public void Invoke(string n, float t)
		{
			if (Engine.M(GetType(), n, false) == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + n + " couldn't be called."); return; }
			Engine.invokes.Add(new Engine.Inv { o = this, m = n, at = Engine.now + Math.Max(0, t), f = Engine.frame });
		}
	}
}
