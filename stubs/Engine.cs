// Stand-in for the Unity engine's objects, components, life cycle, coroutines and frame loop; the host steps frames with Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return o is Object b ? this == b : o == null && !this; }
		public override int GetHashCode () { return base.GetHashCode(); }

		public static void Destroy (Object o) { if (o) Engine.destroyQueue.Add(o); }

		public static Object[] FindObjectsOfType (Type type)
		{
			return Engine.Components().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate((Object)original); }

		// Clones the hierarchy with its components; references inside it point at the clones.
		public static Object Instantiate (Object original)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is Component comp) Remap(comp, map);
			copy.Activate();
			return map[original];
		}

		static GameObject Copy (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) go.transform.SetParent(parent);
			foreach (var comp in source.components.Skip(1)) {
				// MemberwiseClone copies every field, private ones too, and leaves plain reference
				// objects shared between original and clone; Unity's Instantiate copies serialized
				// fields only and gives the others their initial values.
				var clone = (Component)comp.MemberwiseClone();
				clone.gameObject = go;
				clone.ResetState();
				go.components.Add(clone);
				map[comp] = clone;
			}
			foreach (Transform child in source.transform) Copy(child.gameObject, go.transform, map);
			return go;
		}

		static void Remap (Component comp, Dictionary<Object, Object> map)
		{
			for (var t = comp.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(comp);
					if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(comp, m);
					else if (v is IList list && !(v is Array && ((Array)v).Rank > 1)) {
						var copy = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), list);
						for (int i = 0; i < copy.Count; i++)
							if (copy[i] is Object e && map.TryGetValue(e, out var me)) copy[i] = me;
						f.SetValue(comp, copy);
					}
				}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public GameObject () : this("New Game Object") { }
		public GameObject (string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Activate();
			if (was && !value) foreach (var mb in GetComponentsInChildren<MonoBehaviour>()) mb.StopAllCoroutines();
		}

		// Awakes every component of the hierarchy that is now active and has not awoken yet.
		internal void Activate ()
		{
			if (!activeInHierarchy) return;
			foreach (var comp in components.ToArray()) comp.Wake();
			foreach (Transform child in transform) child.gameObject.Activate();
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var comp = (Component)Activator.CreateInstance(type);
			comp.gameObject = this;
			comp.name = name;
			// What the serializer gives a scene object: empty arrays and lists, "" for strings.
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (f.GetValue(comp) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(comp, "");
				else if (f.FieldType.IsArray) f.SetValue(comp, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(comp, Activator.CreateInstance(f.FieldType));
			}
			components.Add(comp);
			// Only Awake is sent: this stub never sends OnEnable or OnDisable, which Unity sends
			// when a component or its object is enabled, activated, disabled or destroyed.
			if (activeInHierarchy) comp.Wake();
			return comp;
		}

		public Component GetComponent (Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T GetComponent<T> () { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T> ()
		{
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform) {
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		public T GetComponentInParent<T> ()
		{
			for (var t = transform; t != null; t = t.parent) {
				var found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T> ()
		{
			var list = components.OfType<T>().ToList();
			foreach (Transform child in transform) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}

		public static GameObject Find (string name)
		{
			// Matches the whole name only; Unity's Find also takes a slash-separated path through
			// the hierarchy.
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		// Calls the method on every script of the object, with the argument or without one.
		public void SendMessage (string methodName, object value = null)
		{
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) {
				if (!mb) continue;
				var m = Engine.FindMethod(mb.GetType(), methodName);
				// A message that nothing receives passes silently here, while Unity's SendMessage
				// by default logs an error when no receiver is found.
				if (m != null) Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal bool awoken;

		internal virtual void ResetState () { awoken = false; destroyed = false; }
		internal void Wake ()
		{
			if (awoken) return;
			awoken = true;
			if (this is MonoBehaviour mb) Engine.Message(mb, "Awake");
		}

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T> () { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage (string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform mParent;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return mParent; } set { SetParent(value); } }
		public void SetParent (Transform p)
		{
			if (mParent != null) mParent.children.Remove(this);
			// The local position is kept, so the world position moves with the new parent; Unity's
			// SetParent keeps the world position unless told otherwise.
			mParent = p;
			if (p != null) p.children.Add(this);
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }
		public IEnumerator GetEnumerator () { return children.ToList().GetEnumerator(); }
		public Vector3 position {
			// The world position is only the sum of local positions; unlike Unity, the parents'
			// rotation and scale are ignored.
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal Coroutine waitFor;
		internal float wakeTime;
		internal int frame = -1;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();
		internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		internal override void ResetState ()
		{
			base.ResetState();
			started = false;
			routines = new List<Coroutine>();
			invokes = new List<KeyValuePair<string, float>>();
		}

		public void Invoke (string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
		public void CancelInvoke () { invokes.Clear(); }
		public void CancelInvoke (string methodName) { invokes.RemoveAll(i => i.Key == methodName); }

		// Runs the routine to its first yield at once, like Unity.
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = this };
			routines.Add(co);
			Engine.Resume(co);
			return co;
		}
		public void StopCoroutine (IEnumerator routine) { foreach (var co in routines.Where(c => c.routine == routine)) co.done = true; }
		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines () { foreach (var co in routines) co.done = true; }
	}

	// The host's side of the engine: builds nothing itself, steps frames and loads levels.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Action> posted = new List<Action>();
		static object pendingLevel;
		public static string[] levels = new string[0];
		public static bool quitRequested;

		internal static IEnumerable<Component> Components ()
		{
			return objects.Where(o => !o.asset && !o.destroyed).SelectMany(o => o.components).Where(c => !c.destroyed).ToList();
		}

		// Makes the object an asset: it takes no part in frames until it is instantiated.
		public static GameObject Prefab (GameObject go) { go.asset = true; return go; }

		internal static void Post (Action action) { posted.Add(action); }
		internal static void LoadLevel (object level) { pendingLevel = level; }

		public static void Step (float deltaTime = 1f / 60f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			foreach (var action in posted.ToArray()) { posted.Remove(action); action(); }
			AudioSource.Advance(deltaTime);
			var live = Behaviours();
			foreach (var mb in live)
				if (!mb.started && Runs(mb)) { mb.started = true; Message(mb, "Start"); }
			foreach (var mb in live) if (mb.started && Runs(mb)) Message(mb, "Update");
			foreach (var mb in live) {
				foreach (var inv in mb.invokes.Where(i => i.Value <= Time.time + 1e-5f).ToList()) {
					mb.invokes.Remove(inv);
					if (!mb) continue;
					var m = FindMethod(mb.GetType(), inv.Key);
					if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.Key + " couldn't be called.");
					else Call(mb, m, null);
				}
				foreach (var co in mb.routines.ToList()) if (mb.gameObject.activeInHierarchy) Resume(co);
			}
			foreach (var mb in live) if (Runs(mb)) Message(mb, "LateUpdate");
			// OnGUI is sent once a frame here; Unity may send it several times a frame, once for
			// each GUI event.
			foreach (var mb in live) if (Runs(mb)) Message(mb, "OnGUI");
			EndOfFrame();
			Input.EndFrame();
		}

		static List<MonoBehaviour> Behaviours () { return Components().OfType<MonoBehaviour>().ToList(); }
		static bool Runs (MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void EndOfFrame ()
		{
			while (destroyQueue.Count > 0) {
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o) DestroyNow(o);
			}
			if (pendingLevel != null) {
				var level = pendingLevel;
				pendingLevel = null;
				// A level load only empties the scene and records the index and name, with -1 for
				// an unknown name; Unity would also build the loaded scene's objects.
				Clear();
				Application.loadedLevel = level is int i ? i : Array.IndexOf(levels, (string)level);
				Application.loadedLevelName = level is string s ? s : (Application.loadedLevel >= 0 && Application.loadedLevel < levels.Length ? levels[Application.loadedLevel] : "");
			}
		}

		static void DestroyNow (Object o)
		{
			if (o is GameObject go) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				go.transform.SetParent(null);
				objects.Remove(go);
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) {
					mb.StopAllCoroutines();
					if (mb.awoken) Message(mb, "OnDestroy");
				}
				c.destroyed = true;
			}
		}

		// Destroys every object of the scene, as a level load does.
		public static void Clear ()
		{
			foreach (var go in objects.Where(o => !o.asset && o.transform.parent == null).ToList()) DestroyNow(go);
			destroyQueue.Clear();
		}

		// Starts a fresh run: no objects, preferences or pending work.
		public static void Reset ()
		{
			Clear();
			objects.Clear();
			posted.Clear();
			pendingLevel = null;
			quitRequested = false;
			Application.loadedLevel = 0;
			PlayerPrefs.DeleteAll();
			Input.Clear();
			Time.time = 0;
		}

		internal static void Resume (Coroutine co)
		{
			if (co.done || co.frame == Time.frameCount) return;
			co.frame = Time.frameCount;
			if (co.waitFor != null && !co.waitFor.done) return;
			if (Time.time + 1e-5f < co.wakeTime) return;
			co.waitFor = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.done) {
				co.done = true;
				co.owner.routines.Remove(co);
				// A routine waiting for this one goes on at once.
				foreach (var waiter in co.owner.routines.Where(w => w.waitFor == co).ToList()) { waiter.frame = -1; Resume(waiter); }
				return;
			}
			object y = co.routine.Current;
			if (y is WaitForSeconds w) co.wakeTime = Time.time + w.seconds;
			else if (y is Coroutine inner) co.waitFor = inner;
			else if (y is IEnumerator nested) co.waitFor = co.owner.StartCoroutine(nested);
			// null, a number or a finished WWW: resume in the next frame.
		}

		internal static MethodInfo FindMethod (Type type, string name)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) return m;
			}
			return null;
		}

		internal static void Message (MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
		}

		// Script errors are logged and the frame goes on, as in the engine.
		internal static void Call (MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try {
				var result = m.Invoke(mb, args);
				if (result is IEnumerator routine) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}
