// Stand-in for the game engine (UnityEngine 4.x), which cannot be had here: input as the host sets
// it, screen, time, the application, resources, the log, ray casts and WWW over real HTTP. Written
// from the project's callers, not from the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public class TouchScreenKeyboard { }

	// The host sets these before a frame; the typed text and key press last that frame only.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseButton;
		static bool MouseButtonLastFrame;
		public static string inputString = string.Empty;
		public static bool anyKeyDown { get { return inputString.Length > 0; } }
		public static string[] JoystickNames = new string[0];
		public static Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static bool GetMouseButton(int Button) { return Button == 0 && mouseButton; }
		public static bool GetMouseButtonDown(int Button) { return Button == 0 && mouseButton && !MouseButtonLastFrame; }
		public static bool GetMouseButtonUp(int Button) { return Button == 0 && !mouseButton && MouseButtonLastFrame; }
		public static string[] GetJoystickNames() { return JoystickNames; }
		public static float GetAxis(string Name) { return Axes.TryGetValue(Name, out float v) ? v : 0f; }
		internal static void EndFrame() { inputString = string.Empty; MouseButtonLastFrame = mouseButton; }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool lockCursor;
	}

	public static class Time
	{
		public static float deltaTime = 1f / 30f;
		public static float time;
		public static int frameCount;
	}

	public static class Application
	{
		public static bool isEditor;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static void OpenURL(string URL) { Engine.OpenedURLs.Add(URL); }
	}

	public static class Resources
	{
		// The folder that the main code ships its resources in.
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Object Load(string Path) { return Load(Path, typeof(Object)); }
		// A text file loads as a TextAsset; a prefab (a blank placeholder here) as a cube.
		public static Object Load(string Path, Type Type)
		{
			string Dir = System.IO.Path.Combine(Folder, System.IO.Path.GetDirectoryName(Path));
			string File = Directory.Exists(Dir) ? Directory.GetFiles(Dir, System.IO.Path.GetFileName(Path) + ".*").FirstOrDefault() : null;
			if (File == null) return null;
			if (File.EndsWith(".prefab"))
			{
				GameObject g = new GameObject(System.IO.Path.GetFileName(Path), false);
				g.AddComponent(typeof(MeshRenderer));
				g.AddComponent(typeof(BoxCollider));
				return g;
			}
			return new TextAsset { name = System.IO.Path.GetFileName(Path), text = System.IO.File.ReadAllText(File) };
		}
	}

	public static class Debug
	{
		public static void Log(object Message) { Engine.Log.Add(Message + ""); }
		public static void LogWarning(object Message) { Engine.Log.Add("Warning: " + Message); }
		public static void LogError(object Message) { Engine.Log.Add("Error: " + Message); }
	}

	public static class Physics
	{
		// Casts against the enabled box colliders of active objects; the nearest hit wins.
		public static bool Raycast(Ray ARay, out RaycastHit Hit, float MaxDistance)
		{
			Hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject g in GameObject.Scene.Where(g => g.activeInHierarchy))
				foreach (BoxCollider b in g.Components.OfType<BoxCollider>().Where(b => b.enabled))
				{
					Transform t = b.transform;
					Vector3 s = t.lossyScale;
					if (s.x == 0 || s.y == 0 || s.z == 0) continue;
					Vector3 o = t.InverseTransformPoint(ARay.origin), d = t.InverseTransformPoint(ARay.origin + ARay.direction) - o;
					float Near = 0, Far = MaxDistance;
					float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z }, C = { b.center.x, b.center.y, b.center.z }, S = { b.size.x, b.size.y, b.size.z };
					for (int i = 0; i < 3 && Near <= Far; i++)
					{
						float Min = C[i] - S[i] / 2, Max = C[i] + S[i] / 2;
						if (Math.Abs(D[i]) < 1e-12) { if (O[i] < Min || O[i] > Max) Far = -1; continue; }
						float t1 = (Min - O[i]) / D[i], t2 = (Max - O[i]) / D[i];
						Near = Math.Max(Near, Math.Min(t1, t2));
						Far = Math.Min(Far, Math.Max(t1, t2));
					}
					if (Near <= Far && Near < Hit.distance)
						Hit = new RaycastHit { collider = b, distance = Near, point = ARay.origin + ARay.direction * Near };
				}
			return Hit.collider != null;
		}
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string Name, string Value) { Fields.Add(new KeyValuePair<string, string>(Name, Value)); }
		public void AddField(string Name, int Value) { AddField(Name, Value.ToString()); }
	}

	// A blocking HTTP request: done when constructed. The standard http_proxy setting, as it is then,
	// is honoured.
	public class WWW : YieldInstruction, IDisposable
	{
		public string text = string.Empty, error;
		public bool isDone;
		static HttpClient MakeClient()
		{
			string Proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler h = new HttpClientHandler();
			if (!string.IsNullOrEmpty(Proxy)) { h.Proxy = new WebProxy(Proxy); h.UseProxy = true; }
			return new HttpClient(h) { Timeout = TimeSpan.FromSeconds(10) };
		}
		public WWW(string URL) : this(URL, null) { }
		public WWW(string URL, WWWForm Form)
		{
			try
			{
				using HttpClient Client = MakeClient();
				HttpResponseMessage r = Form == null ? Client.GetAsync(URL).Result : Client.PostAsync(URL, new FormUrlEncodedContent(Form.Fields)).Result;
				text = r.Content.ReadAsStringAsync().Result;
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception x) { error = (x.InnerException ?? x).Message; text = string.Empty; }
			isDone = true;
		}
		public void Dispose() { }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> Callback);
	}

	// The engine's social API; the sign-in service behind it cannot be had, so a sign-in succeeds.
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> Callback) { authenticated = true; Callback(true); }
		}
		public static ILocalUser localUser = new LocalUser();
	}
}
