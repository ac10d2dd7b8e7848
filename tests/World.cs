// Starts the example's scene afresh for a test: its own data folder (a new device), the engine and
// the game's statics as at launch, and the game-server stand-in on a free port of 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	static readonly FieldInfo[] Statics = typeof(Menus).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
	static readonly object[] AtLaunch = Statics.Select(f => f.GetValue(null)).ToArray();

	static World()
	{
		TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
		Free.Start();
		int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
		Free.Stop();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
		GameServer.Start(Port);
	}

	public static Menus Menu { get { return Menus.Menu; } }
	public static GameObject Camera { get { return GameObject.Find("Camera"); } }

	// A new device, with the saved values given as key and value pairs, started for one frame.
	public static Menus Start(bool VR = false, params string[] Saved)
	{
		Engine.Reset();
		for (int i = 0; i < Statics.Length; i++)
			Statics[i].SetValue(null, AtLaunch[i] is UnityScript.Lang.Array ? new UnityScript.Lang.Array() : AtLaunch[i]);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		for (int i = 0; i + 1 < Saved.Length; i += 2) Saver.Set(Saved[i], Saved[i + 1]);
		Saver.Save();
		Scene.Build(VR);
		Engine.Frame();
		return Menus.Menu;
	}

	// The example's own input lines.
	public static void Line(string Text) { Program.Run(Text); }

	public static bool Shown(string Name) { return Menu.Get(Name).activeInHierarchy; }
	public static string Text(string Name) { return Menu.Get(Name).guiText.text; }
}
