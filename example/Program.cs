// The host: does the engine's part (loads the scene, runs frames) and turns lines of standard input
// into the host's input, printing after each line the menus shown with their texts, what the
// engine logged, which URLs were opened and which sounds played.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main(string[] Args)
	{
		bool VR = Args.Contains("--vr");
		int Data = Array.IndexOf(Args, "--data");
		// The argument after --data sets the folder for persistent data and must be present.
		if (Data >= 0) Application.persistentDataPath = Path.GetFullPath(Args[Data + 1]);
		// When no proxy is set, a local one is set, so the port is always read from a value.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8787");
		int Port = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
		// The game server is started only when nothing answers on that port, so a server that is
		// already running is reused.
		if (!GameServer.Answers(Port)) GameServer.Start(Port);
		Scene.Build(VR);
		// One frame runs before the first print, so the scene's Start methods have run by then.
		Engine.Frame();
		Print(VR);
		string Line;
		while ((Line = Console.ReadLine()) != null)
		{
			// The echo pairs each input line with the output it causes.
			Console.WriteLine("> " + Line);
			Run(Line.Trim());
			Print(VR);
		}
	}

	public static void Run(string Line)
	{
		// Only the first space splits, so Rest keeps its own spaces.
		string[] Words = Line.Split(new[] { ' ' }, 2);
		string Rest = Words.Length > 1 ? Words[1] : string.Empty;
		switch (Words[0])
		{
			case "tap":
				Vector2 At = new Vector2(Screen.width / 2f, Screen.height / 2f);
				if (Rest != string.Empty)
				{
					// Matches the first name token of a shown button, so "tap Popup1" finds
					// "Popup1 B".
					GUITexture Button = Shown().FirstOrDefault(t => t.name.Split(' ')[0] == Rest && Menus.IsButtonName(t.name));
					// A missing button taps a point off the screen, so the frames still run but no
					// button is hit.
					if (Button == null) { Console.WriteLine("no shown button " + Rest); At = new Vector2(-1, -1); }
					else { Rect r = Button.GetScreenRect(); At = new Vector2(r.x + r.width / 2, r.y + r.height / 2); }
				}
				// Began and Ended come in separate frames because Menus.Update highlights on Began
				// and presses on Ended for the same finger.
				Touch(TouchPhase.Began, At);
				Touch(TouchPhase.Ended, At);
				// Touches are cleared so the next frame sees none.
				Input.touches = new Touch[0];
				Engine.Frame();
				break;
			case "type":
				// Written escapes become keys: "ab\bc\n" types "ac" and then ends the entry.
				Input.inputString = Rest.Replace("\\b", "\b").Replace("\\n", "\n");
				Engine.Frame();
				break;
			case "send":
				string[] Message = Rest.Split(new[] { ' ' }, 2);
				GameObject Camera = GameObject.Find("Camera");
				if (Message.Length == 1) Camera.SendMessage(Message[0]);
				else Camera.SendMessage(Message[0], Argument(Message[1]));
				Engine.Frame();
				break;
			case "call":
				string[] Call = Rest.Split(new[] { ' ' }, 2);
				// A public static Menus method is matched by its name and by parameter count, zero
				// or one.
				MethodInfo Static = typeof(Menus).GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == Call[0] && m.GetParameters().Length == Call.Length - 1);
				if (Static == null) { Console.WriteLine("no static call " + Rest); break; }
				// The argument is converted to the parameter's type, so the int from "3" can reach
				// a float parameter.
				object[] Args = Call.Length == 1 ? null : new[] { Convert.ChangeType(Argument(Call[1]), Static.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
				object Returned = Static.Invoke(null, Args);
				if (Static.ReturnType != typeof(void)) Console.WriteLine(Returned);
				Engine.Frame();
				break;
			case "opponent":
				if (!GooglePlayGames.PlayGamesPlatform.Instance.RealTime.PeerJoins()) Console.WriteLine("no room waiting");
				Engine.Frame();
				break;
			case "wait":
				// Seconds are parsed with the invariant culture, so "0.5" is accepted.
				Engine.RunFor(float.Parse(Rest, CultureInfo.InvariantCulture));
				break;
			case "look":
				// Without GUI3D the ?. makes Copy null and the miss is reported.
				GameObject Copy = GameObject.Find("GUI3D")?.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name.Split(' ')[0] == Rest && g.activeInHierarchy);
				if (Copy == null) Console.WriteLine("no shown 3D copy " + Rest);
				else { Headset.LookAt(Copy.transform.position); Engine.Frame(); }
				break;
			default:
				Console.WriteLine("lines: tap [NAME] | type TEXT | send MESSAGE [ARG] | call METHOD [ARG] | opponent | wait SECONDS | look NAME (with --vr)");
				break;
		}
	}

	static void Touch(TouchPhase Phase, Vector2 At)
	{
		Input.touches = new[] { new Touch { fingerId = 0, phase = Phase, position = At } };
		Engine.Frame();
	}

	// An int, a float, true or false, else the text.
	static object Argument(string Text)
	{
		// Int is tried before float, so "3" gives an int, "3.5" a float and "1e3" the float 1000.
		if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
		if (float.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
		if (bool.TryParse(Text, out bool b)) return b;
		return Text;
	}

	static System.Collections.Generic.IEnumerable<GUITexture> Shown()
	{
		return GameObject.Scene.Where(g => g.activeInHierarchy && g.guiTexture != null && g.guiTexture.enabled).Select(g => g.guiTexture);
	}

	public static void Print(bool VR)
	{
		GameObject GUI = GameObject.Find("GUI");
		foreach (Transform Menu in GUI.transform)
		{
			// Fade is not listed as a menu; its alpha is printed on its own below.
			if (!Menu.gameObject.activeInHierarchy || Menu.name == "Fade") continue;
			Console.WriteLine("[" + Menu.name + "]");
			// Active objects at any depth under the menu are listed, and IsIn counts the menu
			// itself.
			foreach (GameObject g in GameObject.Scene.Where(g => g.activeInHierarchy && IsIn(g.transform, Menu)))
			{
				// Shown non-empty texts print with line breaks as " / "; buttons print as their
				// first token in parentheses.
				if (g.guiText != null && g.guiText.enabled && g.guiText.text != string.Empty) Console.WriteLine("  " + g.name + ": " + g.guiText.text.Replace("\n", " / "));
				else if (Menus.IsButtonName(g.name) && g.guiTexture != null) Console.WriteLine("  (" + g.name.Split(' ')[0] + ")");
			}
		}
		GUITexture Fade = GUI.transform.Find("Fade")?.gameObject.guiTexture;
		if (Fade != null && Fade.enabled) Console.WriteLine("fade alpha " + Fade.color.a.ToString("F2", CultureInfo.InvariantCulture));
		if (VR)
			foreach (Transform Copy in GameObject.Find("GUI3D").transform)
				if (Copy.gameObject.activeInHierarchy && Copy.gameObject.renderer.enabled)
				{
					TextMesh Mesh = Copy.GetComponent<TextMesh>();
					Console.WriteLine("  3D " + (Mesh != null ? "text " : "quad ") + Copy.name + " at " + Copy.position + (Mesh != null ? ": " + Mesh.text.Replace("\n", " / ") : string.Empty));
				}
		foreach (string Entry in Engine.Log) Console.WriteLine("log: " + Entry);
		foreach (string URL in Engine.OpenedURLs) Console.WriteLine("url: " + URL);
		foreach (string Sound in Engine.Sounds) Console.WriteLine("sound: " + Sound);
		// Clearing after printing makes each block show only what its own line produced.
		Engine.Log.Clear();
		Engine.OpenedURLs.Clear();
		Engine.Sounds.Clear();
	}

	static bool IsIn(Transform t, Transform Menu)
	{
		// The walk starts at t, so an object counts as inside itself.
		for (; t != null; t = t.parent) if (t == Menu) return true;
		return false;
	}
}
