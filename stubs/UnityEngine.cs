// Stand-in for the Unity engine core (UnityEngine), which can't be had here: a plain one-process scene
// with the lifecycle, coroutines, math, box raycasts and device state that the game's scripts call.
// Not Unity. Members marked "stand-in only" are for the start and tests that play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// ToString gives the bare name here, while Unity's Object.ToString adds the type in
		/// parentheses after the name.
		/// </summary>
		public override string ToString() { return name; }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, null, position, rotation); }
		/// <summary>
		/// A zero delay destroys at once here, and OnDestroy is never sent. Unity waits until the
		/// end of the current frame and sends OnDestroy. A positive delay waits in a list that
		/// Frame checks after SyncVars are delivered.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { (target is Component c ? c.gameObject : (GameObject)target).kept = true; }
		public static T FindObjectOfType<T>() where T : Object { return Engine.FindAll<T>().FirstOrDefault(); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		public GameObject gameObject { get { return this; } }
		internal bool asset, kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject") : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			transform = new Transform();
			Attach(transform);
			if (!asset)
				Engine.roots.Add(this);
		}

		/// <summary>Stand-in only: a prefab, an asset outside the scene.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			Engine.Changed(this, was);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null)
					AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			// While Load is running its build, Awake and OnEnable wait until the build ends, when
			// Load activates the new roots. Unity sends Awake from AddComponent itself.
			if (c is MonoBehaviour b && activeInHierarchy && !Engine.loading)
				Engine.Enable(b);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public bool CompareTag(string t) { return tag == t; }

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform t in transform.children.ToArray())
				foreach (GameObject g in t.gameObject.Tree())
					yield return g;
		}

		public T[] GetComponentsInChildren<T>() { return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>
		/// This looks through inactive parents as well. Unity's GetComponentInParent, without
		/// includeInactive, returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent(typeof(T)) != null)
					return t.gameObject.GetComponent<T>();
			return default(T);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that no project defines just gives null here. Unity throws for an undefined
			// tag.
			return Engine.All().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		internal virtual void Cloned() { }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return _parent; } set { SetParent(value); } }

		public void SetParent(Transform p)
		{
			bool was = gameObject.activeInHierarchy;
			if (_parent != null)
				_parent.children.Remove(this);
			Engine.roots.Remove(gameObject);
			_parent = p;
			if (p != null)
				p.children.Add(this);
			else if (!gameObject.asset)
				Engine.roots.Add(gameObject);
			Engine.Changed(gameObject, was);
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			// Transforms have no scale here, so world position uses only the parents' positions
			// and rotations. Unity also applies each parent's scale.
			set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform GetChild(int index) { return children[index]; }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour b && gameObject.activeInHierarchy && !Engine.loading)
				{
					if (value)
						Engine.Enable(b);
					else
						Engine.Send(b, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); return new Coroutine(); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Send(this, methodName)); }
		public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.calls.Add(new Engine.Call { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
		}
	}

	public class ScriptableObject : Object { }

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct AnimatorStateInfo { }

	public class Coroutine { }

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Stand-in only: the engine's loop, scene list and object store, driven by the start.</summary>
	public static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static bool loading;
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Call> calls = new List<Call>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Dictionary<Type, FieldInfo[]> refFields = new Dictionary<Type, FieldInfo[]>();
		const float Epsilon = 0.0001f;

		internal class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public float wake; public int frame; }
		internal class Call { public MonoBehaviour owner; public string method; public float at; public float rate; }

		/// <summary>Every object of the scene, inactive ones included, parents first.</summary>
		public static IEnumerable<GameObject> All() { return roots.ToArray().SelectMany(g => g.Tree()); }

		internal static IEnumerable<T> FindAll<T>()
		{
			return All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return FindAll<MonoBehaviour>().ToArray().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
		}

		/// <summary>Empties the world: scene, prefabs' clones, routines, devices and the network.</summary>
		public static void Reset()
		{
			foreach (GameObject g in roots.ToArray())
				Destroy(g, 0);
			routines.Clear();
			calls.Clear();
			doomed.Clear();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			ControlFreak2.CF2Input.Reset();
			Networking.NetworkServer.Reset();
			Networking.Match.NetworkMatch.matches.Clear();
		}

		/// <summary>Replaces the scene by what build makes, keeping the objects kept across loads.</summary>
		public static void Load(Action build)
		{
			foreach (GameObject g in roots.ToArray())
				if (!g.kept)
					Destroy(g, 0);
			List<GameObject> before = roots.ToList();
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject g in roots.Except(before).ToArray())
				if (g.activeSelf)
					Activate(g, true);
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - Epsilon; t += Time.deltaTime)
				Frame();
		}

		/// <summary>One frame: Start, Update, Invoke, coroutines, LateUpdate, IK, SyncVars, delayed Destroy.</summary>
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Time.frameCount++;
			foreach (MonoBehaviour b in Live().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in Live().Where(b => b.started))
				Send(b, "Update");
			foreach (Call c in calls.ToArray())
			{
				if (c.owner.destroyed)
					calls.Remove(c);
				else if (Time.time + Epsilon >= c.at && c.owner.gameObject.activeInHierarchy)
				{
					if (c.rate < 0)
						calls.Remove(c);
					c.at += c.rate;
					Send(c.owner, c.method);
				}
			}
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && r.frame < Time.frameCount && Time.time + Epsilon >= r.wake)
					Step(r);
			foreach (MonoBehaviour b in Live().Where(b => b.started))
				Send(b, "LateUpdate");
			// This is sent to every started behaviour on an object with an Animator, after
			// LateUpdate. Unity calls OnAnimatorIK in its animation pass before LateUpdate, and
			// only for layers with IK pass turned on.
			foreach (MonoBehaviour b in Live().Where(b => b.started && b.GetComponent<Animator>() != null))
				Send(b, "OnAnimatorIK");
			Networking.NetworkBehaviour.DeliverSyncVars();
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (Time.time + Epsilon >= d.Value)
				{
					doomed.Remove(d);
					Destroy(d.Key, 0);
				}
			ControlFreak2.CF2Input.EndFrame();
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator e)
		{
			Routine r = new Routine { owner = owner };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); more = false; r.stack.Clear(); }
				if (!more)
				{
					if (r.stack.Count > 0)
						r.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					r.stack.Push(nested);
					continue;
				}
				r.frame = Time.frameCount;
				r.wake = top.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
				return;
			}
			routines.Remove(r);
		}

		internal static void Changed(GameObject g, bool was)
		{
			if (was != g.activeInHierarchy && !loading)
				Activate(g, !was);
		}

		static void Activate(GameObject g, bool on)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
			{
				if (on)
					Enable(b);
				else if (b.enabled)
					Disable(b);
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.activeSelf)
					Activate(t.gameObject, on);
		}

		internal static void Enable(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled)
				Send(b, "OnEnable");
		}

		static void Disable(MonoBehaviour b)
		{
			Send(b, "OnDisable");
			b.StopAllCoroutines();
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name);
				methods[key] = m;
			}
			return m;
		}

		/// <summary>A message: the most derived method of that name, private ones on base classes too.</summary>
		internal static object Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null)
				return null;
			try { return m.Invoke(b, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		static void Report(Exception e) { Console.WriteLine("Exception: " + e); }

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (t > 0)
			{
				doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
				return;
			}
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy)
					Activate(g, false);
				foreach (GameObject x in g.Tree().ToArray())
				{
					x.destroyed = true;
					x.components.ForEach(c => c.destroyed = true);
				}
				if (g.transform.parent != null)
					g.transform.parent.children.Remove(g.transform);
				roots.Remove(g);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b && b.enabled && b.gameObject.activeInHierarchy)
					Disable(b);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		/// <summary>Instantiate: copies the whole tree, references inside it pointing at the copies.</summary>
		internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>())
				foreach (FieldInfo f in RefFields(c.GetType()))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object to))
						f.SetValue(c, to);
					else if (v is Object[] array)
					{
						Array a = (Array)array.Clone();
						for (int i = 0; i < a.Length; i++)
							if (array[i] is Object e && map.TryGetValue(e, out Object te))
								a.SetValue(te, i);
						f.SetValue(c, a);
					}
				}
			if (position.HasValue)
				copy.transform.localPosition = position.Value;
			if (rotation.HasValue)
				copy.transform.localRotation = rotation.Value;
			foreach (GameObject g in copy.Tree())
				g.asset = false;
			bool wasLoading = loading;
			loading = true;
			copy.transform.SetParent(parent);
			loading = wasLoading;
			if (copy.activeInHierarchy && !loading)
				Activate(copy, true);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject g, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(g.name, true) { tag = g.tag, layer = g.layer, activeSelf = g.activeSelf };
			map[g] = copy;
			map[g.transform] = copy.transform;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			foreach (Component c in g.components.Where(c => !(c is Transform)))
			{
				// MemberwiseClone copies every field, private and unserialized ones included.
				// Lists and other reference-type fields stay shared with the original. Only Object
				// fields and Object arrays are remapped, so a List of Objects still points into
				// the source tree. Unity copies only serialized fields and duplicates serialized
				// lists.
				Component cc = (Component)c.Copy();
				if (cc is MonoBehaviour b)
					b.awoken = b.started = false;
				cc.Cloned();
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform t in g.transform.children)
				CopyTree(t.gameObject, map).transform.SetParent(copy.transform);
			return copy;
		}

		static FieldInfo[] RefFields(Type type)
		{
			if (!refFields.TryGetValue(type, out FieldInfo[] fields))
				refFields[type] = fields = Fields(type, typeof(Component))
					.Where(f => typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Object[]).IsAssignableFrom(f.FieldType)).ToArray();
			return fields;
		}

		/// <summary>The instance fields, private ones too, declared from type up to top (not included).</summary>
		internal static IEnumerable<FieldInfo> Fields(Type type, Type top)
		{
			for (Type t = type; t != top; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
	}

	//==============================================================================================
	// Math

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }

		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			return d < 1e-15f ? 0 : (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1, 1)) * Mathf.Rad2Deg;
		}

		// Critically damped spring towards target, reaching it in about smoothTime.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime, x = omega * Time.deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 temp = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			return target + (change + temp) * exp;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		static Quaternion Axis(Vector3 axis, float degrees)
		{
			float h = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		// Rotates z degrees about z, then x about x, then y about y.
		public static Quaternion Euler(float x, float y, float z) { return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z); }
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				float m02 = 2 * (x * z + w * y), m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				float m12 = 2 * (y * z - w * x), m22 = 1 - 2 * (x * x + y * y);
				Vector3 e = new Vector3((float)Math.Asin(Mathf.Clamp(-m12, -1, 1)), (float)Math.Atan2(m02, m22), (float)Math.Atan2(m10, m11)) * Mathf.Rad2Deg;
				return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
			}
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized, r = Vector3.Cross(upwards, f).normalized;
			if (f == Vector3.zero || r == Vector3.zero)
				return identity;
			Vector3 u = Vector3.Cross(f, r);
			float tr = r.x + u.y + f.z, s;
			if (tr > 0)
			{
				s = (float)Math.Sqrt(tr + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x > u.y && r.x > f.z)
			{
				s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1;
			dot *= sign;
			float wa = 1 - t, wb = t * sign;
			if (dot < 0.9995f)
			{
				float theta = (float)Math.Acos(dot), sin = (float)Math.Sin(theta);
				wa = (float)Math.Sin(wa * theta) / sin;
				wb = (float)Math.Sin(t * theta) / sin * sign;
			}
			Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
				while (v.sqrMagnitude > 1);
				return v;
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Linear between keys, held at the ends.
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0;
			if (time <= keys[0].time)
				return keys[0].value;
			// Unity's curves interpolate with each key's tangents. No tangents exist here, so
			// values between keys can differ from Unity's. For keys (0,0) and (2,10), time 0.5
			// gives 2.5 here.
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
	}

	public static class Time
	{
		/// <summary>The fixed frame step.</summary>
		public static float deltaTime = 0.02f;
		public static float time;
		public static int frameCount;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Nothing is drawn, unlike Unity, which shows the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	//==============================================================================================
	// Physics and camera

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		/// <summary>
		/// Only these two names have layers here: "PickUps" is 11 and "Default" is 0. Unity reads
		/// the project's layer table, and gives -1 for an unknown name as this does.
		/// </summary>
		public static int NameToLayer(string layerName) { return layerName == "PickUps" ? 11 : layerName == "Default" ? 0 : -1; }
		/// <summary>
		/// Unity leaves out names without a layer and ORs the bits. Here an unknown name adds 1
		/// &lt;&lt; -1, the sign bit, and a repeated name adds its bit twice.
		/// </summary>
		public static int GetMask(params string[] layerNames) { return layerNames.Sum(n => 1 << NameToLayer(n)); }
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
	}

	/// <summary>A box of size around its object's position (offset by center).</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		public PhysicMaterial sharedMaterial;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Nearest box within maxDistance on the mask's layers; a box the ray starts inside is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Engine.FindAll<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
			{
				// The box is axis-aligned and ignores the object's rotation. Unity's BoxCollider
				// turns with its transform.
				Vector3 min = c.transform.position + c.center - c.size / 2, max = min + c.size;
				float near = 0, far = maxDistance;
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = Get(ray.origin, i), d = Get(ray.direction, i), lo = Get(min, i), hi = Get(max, i);
					inside &= o > lo && o < hi;
					if (Math.Abs(d) < 1e-8f)
					{
						if (o < lo || o > hi)
							far = -1;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (inside || near > far)
					continue;
				found = true;
				maxDistance = near;
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
			}
			return found;
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main { get { return Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float h = Screen.height / 2f, t = Mathf.Tan(fieldOfView / 2 * Mathf.Deg2Rad);
			Vector3 dir = new Vector3((pos.x - Screen.width / 2f) / h * t, (pos.y - h) / h * t, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	//==============================================================================================
	// Assets and the components that hold what their calls set

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		/// <summary>
		/// isPlaying never goes back to false here. In Unity it turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public enum HumanBodyBones { RightShoulder }

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		/// <summary>Stand-in only: the state last crossfaded to on each layer, and the IK look-at.</summary>
		public Dictionary<int, string> states = new Dictionary<int, string>();
		public Vector3 lookAtPosition;

		internal override void Cloned()
		{
			parameters = new Dictionary<string, object>(parameters);
			layerWeights = new Dictionary<int, float>(layerWeights);
			states = new Dictionary<int, string>(states);
		}

		T Get<T>(string name) { return parameters.TryGetValue(name, out object v) ? (T)v : default(T); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		/// <summary>
		/// A trigger stays true here until something sets it again. Unity resets a trigger when a
		/// transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1 : 0; }
		public void CrossFade(string stateName, float transitionDuration, int layer) { states[layer] = stateName; }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { states[0] = stateName; }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
		/// <summary>No skeleton here: every bone is the animator's own object.</summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return transform; }
	}

	//==============================================================================================
	// Device and application

	public enum KeyCode { None, Tab, H }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The device's network; the start can take it away.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>No browser here: the address is printed.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	/// <summary>Values kept in a file between runs, one "key\tvalue" a line.</summary>
	public static class PlayerPrefs
	{
		/// <summary>Stand-in only: the file, from the PLAYERPREFS setting.</summary>
		public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";

		static Dictionary<string, string> Load()
		{
			return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		static void Set(string key, string value)
		{
			Dictionary<string, string> values = Load();
			values[key] = value;
			// Every Set rewrites the whole file at once. Unity keeps changes in memory until
			// PlayerPrefs.Save or the application quits.
			File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}

		/// <summary>
		/// Any stored text that parses as an int is returned, even one written by SetString. Unity
		/// keeps the value's type and gives the default for a key set as a string.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { return Load().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Load().TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	//==============================================================================================
	// Attributes

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class SpaceAttribute : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class CreateAssetMenuAttribute : Attribute { public string menuName; }
}

namespace UnityEngine.Advertisements
{
}
