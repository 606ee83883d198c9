// Stand-in for Unity's object model and player loop (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines, Time, Debug): a plain engine that runs the game's scripts
// frame by frame as Unity would. Engine is the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) {
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : ReferenceEquals(o, null) && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		/// <summary>
		/// Only a GameObject original is cloned in this stub, whereas Unity's Instantiate also
		/// accepts a component, clones that component's GameObject and returns the matching
		/// component of the copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject clone = Engine.Clone(original as GameObject);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.AwakeTree(clone);
			return clone as T;
		}

		/// <summary>Takes effect at the end of the frame in which the delay runs out.</summary>
		public static void Destroy(Object obj, float t = 0f) {
			// Given a component, this stub queues its whole GameObject for removal, whereas
			// Unity's Destroy removes just that component.
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) Engine.destroys.Add((Engine.time + t, go));
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			go.persistent = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, persistent, isPrefab;
		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject", params Type[] components) {
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject => this;

		/// <summary>
		/// Only the exact name is compared, whereas Unity's GameObject.Find also accepts a
		/// slash-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			// Activating only wakes components that are not yet awake, and this stub never sends
			// OnEnable or OnDisable, whereas Unity sends them when an object or behaviour is
			// switched on or off.
			active = value;
			if (value) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!isPrefab) Engine.components.Add(c);
			if (c is MonoBehaviour && !Engine.building && !isPrefab && activeInHierarchy) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) return t;
			}
			return default;
		}

		/// <summary>Active objects only, this one first, then its children depth first.</summary>
		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			if (!activeInHierarchy) return found.ToArray();
			found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

		internal Component ShallowCopy() => (Component)MemberwiseClone();
		/// <summary>Called on a fresh clone after its fields were copied.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			// The routine runs at once even on an inactive object, where Unity refuses to start a
			// coroutine; here it is dropped only at the next frame's coroutine pass.
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void StopAllCoroutines() {
			foreach (Coroutine co in Engine.coroutines) if (ReferenceEquals(co.owner, this)) co.done = true;
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double resumeAt;
		internal int resumeFrame;
		internal Coroutine waitingFor;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 local;
		Vector3 scale = Vector3.one;
		/// <summary>
		/// A plain field that is never combined with the parent's rotation, whereas Unity's
		/// rotation is the world rotation through the whole hierarchy.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get => parentTransform;
			set {
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 localPosition { get => local; set => local = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public Vector3 lossyScale => parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale);

		public Vector3 position {
			// Parent rotation is left out of this position, unlike Unity, which also rotates the
			// local offset by the parent's world rotation.
			get => parentTransform == null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local);
			set {
				if (parentTransform == null) {
					local = value;
					return;
				}
				Vector3 d = value - parentTransform.position, s = parentTransform.lossyScale;
				local = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(x, y, z);

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		internal override void OnCloned() {
			parentTransform = null;
			children = new List<Transform>();
		}

		internal void SetParentKeepLocal(Transform p) {
			parentTransform = p;
			p.children.Add(this);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored here, whereas Unity adds the required component when the script is
		/// added to an object.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public static class Time {
		/// <summary>
		/// Fixed at 1/60 in this stub, whereas Unity reports the measured duration of the last
		/// frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float time => (float)Engine.time;
		/// <summary>The simulated frames' time plus the real time spent in their work, so a slow frame counts what it took.</summary>
		public static float realtimeSinceStartup => (float)(Engine.time + Engine.work.Elapsed.TotalSeconds);
	}

	public static class Debug {
		public static void Log(object message) => Engine.Output(message == null ? "Null" : message.ToString());
	}

	/// <summary>
	/// The player loop: scenes registered by build index, frames of 1/60 s, messages, coroutines,
	/// deferred destroys and scene loads.
	/// </summary>
	public static class Engine {
		public static Action<string> Output = Console.WriteLine;
		public static bool quit;
		public static int activeScene = -1;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(double at, GameObject go)> destroys = new List<(double, GameObject)>();
		internal static readonly Stopwatch work = new Stopwatch();
		internal static bool building;
		internal static double time;
		internal static int frameCount;

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int pendingScene = -1;

		public static IEnumerable<GameObject> Objects => objects.ToList();

		public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

		/// <summary>Inert objects that are only cloned: no messages, no taps, never found.</summary>
		public static GameObject MakePrefab(GameObject go) {
			go.isPrefab = true;
			objects.Remove(go);
			foreach (Component c in go.components) components.Remove(c);
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
			return go;
		}

		internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

		/// <summary>Destroys every object not kept, builds the scene, then wakes it.</summary>
		public static void LoadScene(int buildIndex) {
			pendingScene = -1;
			foreach (GameObject go in objects.ToList()) {
				if (go.transform.parent == null && !go.persistent) DestroyNow(go);
			}
			activeScene = buildIndex;
			building = true;
			try {
				scenes[buildIndex]();
			} finally {
				building = false;
			}
			foreach (Component c in components.ToList()) {
				if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy) Awake(c);
			}
		}

		public static void Frame() {
			work.Start();
			frameCount++;
			time = frameCount / 60.0;
			bool anyStarted = true;
			while (anyStarted) {
				anyStarted = false;
				foreach (Component c in components.ToList()) {
					if (Runs(c) && c.awoken && !c.started) {
						c.started = true;
						anyStarted = true;
						if (Send(c, "Start") is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
					}
				}
			}
			SendAll("Update");
			foreach (Coroutine co in coroutines.ToList()) {
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (frameCount >= co.resumeFrame && time + 1e-9 >= co.resumeAt && (co.waitingFor == null || co.waitingFor.done)) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
			SendAll("LateUpdate");
			foreach (var d in destroys.ToList()) {
				if (d.at <= time + 1e-9) {
					destroys.Remove(d);
					if (d.go) DestroyNow(d.go);
				}
			}
			Input.EndFrame();
			if (pendingScene >= 0) LoadScene(pendingScene);
			work.Stop();
		}

		/// <summary>Forgets every object and pending action, so a test starts from nothing.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToList()) {
				if (go && go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			destroys.Clear();
			pendingScene = -1;
			activeScene = -1;
			quit = false;
			Input.Clear();
		}

		static bool Runs(Component c) => !c.destroyed && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy && c is MonoBehaviour;

		static void SendAll(string message) {
			foreach (Component c in components.ToList()) {
				if (Runs(c) && c.started) Send(c, message);
			}
		}

		internal static void Awake(Component c) {
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void AwakeTree(GameObject root) {
			if (building || root.isPrefab || !root.activeInHierarchy) return;
			var tree = new HashSet<GameObject>();
			Collect(root, tree);
			foreach (Component c in components.ToList()) {
				if (!c.awoken && !c.destroyed && tree.Contains(c.gameObject) && c.gameObject.activeInHierarchy) Awake(c);
			}
		}

		static void Collect(GameObject go, HashSet<GameObject> into) {
			into.Add(go);
			foreach (Transform child in go.transform) Collect(child.gameObject, into);
		}

		/// <summary>Calls a message method if the component's class declares one; errors are printed.</summary>
		internal static object Send(Component c, string message) {
			if (!(c is MonoBehaviour)) return null;
			MethodInfo m = Find(c.GetType(), message);
			if (m == null) return null;
			try {
				return m.Invoke(c, null);
			} catch (TargetInvocationException e) {
				Output(e.InnerException.ToString());
				return null;
			}
		}

		static MethodInfo Find(Type type, string message) {
			if (methods.TryGetValue((type, message), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (found != null) break;
			}
			return methods[(type, message)] = found;
		}

		internal static void Step(Coroutine co) {
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Output(e.ToString());
					co.done = true;
					return;
				}
				if (!more) {
					co.stack.Pop();
					continue;
				}
				co.resumeFrame = frameCount + 1;
				co.resumeAt = 0;
				co.waitingFor = null;
				switch (top.Current) {
					case IEnumerator nested:
						co.stack.Push(nested);
						continue;
					case WaitForSeconds w:
						co.resumeAt = time + w.seconds;
						return;
					case Coroutine other:
						co.waitingFor = other;
						return;
					default:
						return;
				}
			}
			co.done = true;
		}

		static void DestroyNow(GameObject go) {
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			foreach (Component c in go.components) {
				if (c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
				components.Remove(c);
			}
			go.destroyed = true;
			go.transform.parent?.children.Remove(go.transform);
			objects.Remove(go);
		}

		/// <summary>
		/// Copies a whole hierarchy. References that point inside the original point at the copy's
		/// counterparts; lists and arrays are copied; other references are shared.
		/// </summary>
		internal static GameObject Clone(GameObject original) {
			var map = new Dictionary<object, object>();
			var copies = new List<Component>();
			GameObject root = CloneObject(original, null, map, copies);
			root.name = original.name + "(Clone)";
			foreach (Component copy in copies) {
				if (copy is Transform) continue;
				for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!f.FieldType.IsValueType) f.SetValue(copy, Remap(f.GetValue(copy), map));
					}
				}
				copy.OnCloned();
			}
			return root;
		}

		static GameObject CloneObject(GameObject original, Transform parent, Dictionary<object, object> map, List<Component> copies) {
			var go = new GameObject(original.name);
			go.active = original.active;
			map[original] = go;
			foreach (Component c in original.components) {
				if (c.destroyed) continue;
				Component copy;
				if (c is Transform ot) {
					copy = go.transform;
					go.transform.localPosition = ot.localPosition;
					go.transform.localScale = ot.localScale;
					go.transform.rotation = ot.rotation;
					if (parent != null) go.transform.SetParentKeepLocal(parent);
				} else {
					// MemberwiseClone copies every field, private or not, whereas Unity's
					// Instantiate carries over only serialized fields and leaves the others at
					// their initial values.
					copy = c.ShallowCopy();
					copy.gameObject = go;
					copy.awoken = copy.started = false;
					if (copy is Behaviour b) b.enabled = ((Behaviour)c).enabled;
					go.components.Add(copy);
					components.Add(copy);
				}
				map[c] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in original.transform) CloneObject(child.gameObject, go.transform, map, copies);
			return go;
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Array array && !(value is string)) {
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			return value;
		}
	}
}
