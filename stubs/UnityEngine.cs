// Stand-in for the game engine (UnityEngine 4.x), which cannot be had here: a scene of game objects
// in a hierarchy, components, SendMessage, coroutines and a frame loop that the host calls
// (Engine.Frame). Written from the project's callers, not from the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Cube, Quad }

	public class Object
	{
		public virtual string name { get; set; } = string.Empty;
		/// <summary>
		/// Destruction takes effect at once here: the children are destroyed, the object leaves the
		/// scene and its coroutines stop within this call, and no OnDestroy is called, whereas
		/// Unity defers destruction to the end of the frame and does call OnDestroy. Destroying a
		/// component only drops it from its object's list.
		/// </summary>
		public static void Destroy(Object Target)
		{
			if (Target is GameObject g) g.DestroyNow();
			else if (Target is Component c && c.gameObject != null) c.gameObject.Components.Remove(c);
		}
		// Scenes are never unloaded here, so every object already lives on.
		public static void DontDestroyOnLoad(Object Target) { }
		/// <summary>
		/// Unity clones the whole object, with its children and each component's field values, and
		/// names the copy with "(Clone)". This stub instead makes a new scene object with the same
		/// name and new default components of the same types, each with Awake run. An original that
		/// is a component, not a game object, throws an invalid cast here.
		/// </summary>
		public static Object Instantiate(Object Original)
		{
			GameObject o = (GameObject)Original, copy = new GameObject(o.name);
			foreach (Component c in o.Components) if (!(c is Transform)) copy.AddComponent(c.GetType());
			return copy;
		}
	}

	public class GameObject : Object
	{
		// Every object of the scene; an object loaded from resources is kept out of it.
		public static List<GameObject> Scene = new List<GameObject>();
		internal List<Component> Components = new List<Component>();
		bool Active = true;
		public int layer;
		public Transform transform { get; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string Name) : this(Name, true) { }
		internal GameObject(string Name, bool InScene)
		{
			name = Name;
			transform = new Transform { gameObject = this };
			Components.Add(transform);
			if (InScene) Scene.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return Active; } }
		public bool activeInHierarchy { get { return Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool Value) { Active = Value; }
		internal void DestroyNow()
		{
			foreach (Transform t in transform.Cast<Transform>().ToList()) t.gameObject.DestroyNow();
			transform.parent = null;
			Scene.Remove(this);
			foreach (MonoBehaviour b in Components.OfType<MonoBehaviour>()) b.StopAllCoroutines();
		}

		/// <summary>
		/// Only whole names are compared here, so a path such as "A/B", which Unity resolves
		/// through the hierarchy, never matches.
		/// </summary>
		public static GameObject Find(string Name) { return Scene.FirstOrDefault(g => g.name == Name && g.activeInHierarchy); }
		public static GameObject CreatePrimitive(PrimitiveType Type)
		{
			GameObject g = new GameObject(Type.ToString());
			g.AddComponent(typeof(MeshRenderer));
			g.AddComponent(Type == PrimitiveType.Cube ? typeof(BoxCollider) : typeof(MeshCollider));
			return g;
		}

		public Component AddComponent(Type Type)
		{
			Component c = (Component)Activator.CreateInstance(Type);
			c.gameObject = this;
			Components.Add(c);
			if (c is MonoBehaviour) Engine.Call(c, "Awake");
			return c;
		}
		public Component AddComponent(string TypeName)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(TypeName) ?? a.GetType("UnityEngine." + TypeName)).FirstOrDefault(x => x != null);
			return AddComponent(t);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type Type) { return Components.FirstOrDefault(Type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SendMessage(string Method) { SendMessage(Method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string Method, SendMessageOptions Options) { SendMessage(Method, null, Options); }
		public void SendMessage(string Method, object Value) { SendMessage(Method, Value, SendMessageOptions.RequireReceiver); }
		// Calls the method on every behaviour of the object; one that returns IEnumerator is started as
		// a coroutine of its behaviour.
		public void SendMessage(string Method, object Value, SendMessageOptions Options)
		{
			bool Received = false;
			foreach (MonoBehaviour b in Components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(b.GetType(), Method, Value);
				if (m == null) continue;
				Received = true;
				try
				{
					object[] Args = m.GetParameters().Length == 0 ? new object[0] : new[] { Engine.Convert(Value, m.GetParameters()[0].ParameterType) };
					object r = m.Invoke(b, Args);
					if (r is IEnumerator e) b.StartCoroutine(e);
				}
				catch (TargetInvocationException x) { Debug.LogError(x.InnerException.ToString()); }
				// An argument the method can't take is logged, as the engine does, and the game goes on.
				catch (Exception x) when (x is FormatException || x is InvalidCastException) { Debug.LogError("SendMessage " + Method + ": " + x.Message); }
			}
			if (!Received && Options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + Method + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Component GetComponent(Type Type) { return gameObject.GetComponent(Type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string Method) { gameObject.SendMessage(Method); }
		public void SendMessage(string Method, SendMessageOptions Options) { gameObject.SendMessage(Method, Options); }
		public void SendMessage(string Method, object Value) { gameObject.SendMessage(Method, Value); }
		public void SendMessage(string Method, object Value, SendMessageOptions Options) { gameObject.SendMessage(Method, Value, Options); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float Seconds;
		public WaitForSeconds(float Seconds) { this.Seconds = Seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator Routine;
		internal string Name;
		internal bool Done;
		internal int YieldFrame;
		internal Func<bool> Waiting;
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> Coroutines = new List<Coroutine>();
		internal bool Started;
		public Coroutine StartCoroutine(IEnumerator Routine) { return Start(Routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator Routine) { return Start(Routine, null); }
		public Coroutine StartCoroutine(string Method) { return StartCoroutine(Method, null); }
		public Coroutine StartCoroutine(string Method, object Value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), Method, Value);
			object[] Args = m.GetParameters().Length == 0 ? new object[0] : new[] { Engine.Convert(Value, m.GetParameters()[0].ParameterType) };
			return Start((IEnumerator)m.Invoke(this, Args), Method);
		}
		public void StopCoroutine(string Method) { foreach (Coroutine c in Coroutines.Where(c => c.Name == Method).ToList()) Stop(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in Coroutines.ToList()) Stop(c); }
		void Stop(Coroutine c) { c.Done = true; Coroutines.Remove(c); }
		Coroutine Start(IEnumerator Routine, string Name)
		{
			Coroutine c = new Coroutine { Routine = Routine, Name = Name };
			Coroutines.Add(c);
			Engine.Step(this, c);
			return c;
		}
		internal void RunCoroutines()
		{
			foreach (Coroutine c in Coroutines.ToList())
				if (!c.Done && c.YieldFrame != Time.frameCount && (c.Waiting == null || c.Waiting())) Engine.Step(this, c);
		}
	}

	public static class Engine
	{
		// What the engine logged, which URLs were opened and which sounds played, for the host to show.
		public static List<string> Log = new List<string>();
		public static List<string> OpenedURLs = new List<string>();
		public static List<string> Sounds = new List<string>();

		// Empties the scene and the input, for a new start in the same process.
		public static void Reset()
		{
			GameObject.Scene.Clear();
			Log.Clear();
			OpenedURLs.Clear();
			Sounds.Clear();
			Input.touches = new Touch[0];
			Input.inputString = string.Empty;
			Input.mouseButton = false;
			Input.JoystickNames = new string[0];
			AudioListener.volume = 1f;
		}

		// Runs one frame on every active behaviour: Start the first time, Update, the coroutines, then
		// LateUpdate.
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> All = GameObject.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in All) if (b.enabled && !b.Started) { b.Started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in All) if (b.enabled) Call(b, "Update");
			foreach (MonoBehaviour b in All) b.RunCoroutines();
			foreach (MonoBehaviour b in All) if (b.enabled) Call(b, "LateUpdate");
			Input.EndFrame();
		}

		// Runs frames for that much game time.
		public static void RunFor(float Seconds)
		{
			for (float t = 0; t < Seconds; t += Time.deltaTime) Frame();
		}

		internal static void Call(object Target, string Method)
		{
			MethodInfo m = Target.GetType().GetMethod(Method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (m == null) return;
			try { m.Invoke(Target, null); }
			catch (TargetInvocationException x) { Debug.LogError(x.InnerException.ToString()); }
		}

		internal static MethodInfo FindMethod(Type Type, string Method, object Value)
		{
			var Candidates = Type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(m => m.Name == Method && m.GetParameters().Length <= 1);
			return Candidates.OrderBy(m => Value == null ? m.GetParameters().Length : (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(Value) ? 0 : 2 - m.GetParameters().Length)).FirstOrDefault();
		}

		internal static object Convert(object Value, Type Type)
		{
			if (Value == null || Type.IsInstanceOfType(Value)) return Value;
			return System.Convert.ChangeType(Value, Type, System.Globalization.CultureInfo.InvariantCulture);
		}

		// Runs the coroutine to its next yield and sets what it waits for.
		internal static void Step(MonoBehaviour Owner, Coroutine c)
		{
			bool More;
			try { More = c.Routine.MoveNext(); }
			catch (Exception x) { Debug.LogError(x.ToString()); More = false; }
			if (!More || c.Done) { c.Done = true; Owner.Coroutines.Remove(c); return; }
			object y = c.Routine.Current;
			c.YieldFrame = Time.frameCount;
			if (y is WaitForSeconds w) { float Until = Time.time + w.Seconds; c.Waiting = () => Time.time >= Until - 1e-4f; }
			else if (y is Coroutine other) c.Waiting = () => other.Done;
			else c.Waiting = null;
		}
	}
}
