// Stand-in for the game's HTTP game server (the real one cannot be had here).
// It answers on 127.0.0.1 only; the client reaches it through the standard http_proxy setting,
// so requests arrive with absolute URLs (origin-form paths are accepted too). State lives in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class GameServer {
	class Report { public int Id; public string Device = "", Mode = "", Name = "", Level = "", Exp = "", Data = "", Stats = ""; }
	static readonly object Gate = new();
	static readonly Dictionary<string, string> Codes = new();              // device -> friend code
	static readonly Dictionary<string, string> Owners = new();             // friend code -> device
	static readonly HashSet<(string, string)> Adds = new();                // (adder, owner of the added code)
	static readonly List<Report> Reports = new();
	static int NextId = 1;
	static readonly Random Rng = new();

	// Starts listening on 127.0.0.1:port in background threads and returns at once. Throws if the port is taken.
	public static void Start(int Port) {
		var L = new TcpListener(IPAddress.Loopback, Port);
		L.Start();
		new Thread(() => { for (;;) try { var C = L.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(C)); } catch { Thread.Sleep(50); } }) { IsBackground = true }.Start();
	}

	// True when something answers HTTP on 127.0.0.1:port (a quick TCP connect check).
	public static bool Answers(int Port) {
		try { using var C = new TcpClient(); return C.ConnectAsync(IPAddress.Loopback, Port).Wait(500) && C.Connected; } catch { return false; }
	}

	static string ReadLine(Stream S) {
		var B = new List<byte>();
		for (int c; (c = S.ReadByte()) >= 0 && c != '\n';) if (c != '\r') B.Add((byte)c);
		return Encoding.UTF8.GetString(B.ToArray());
	}

	static void Serve(TcpClient C) {
		try {
			using (C) {
				var S = new BufferedStream(C.GetStream());
				var Parts = ReadLine(S).Split(' ');
				if (Parts.Length < 2) return;
				int Len = 0;
				for (string H; (H = ReadLine(S)) != "";) {
					int I = H.IndexOf(':');
					if (I > 0 && H[..I].Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) int.TryParse(H[(I + 1)..].Trim(), out Len);
				}
				var Body = new byte[Len];
				for (int Got = 0, N; Got < Len && (N = S.Read(Body, Got, Len - Got)) > 0;) Got += N;
				string Target = Parts[1];
				int Scheme = Target.IndexOf("://");
				if (Scheme >= 0) { int P = Target.IndexOf('/', Scheme + 3); Target = P < 0 ? "/" : Target[P..]; }
				int Q = Target.IndexOf('?');
				string Path = Q < 0 ? Target : Target[..Q], Query = Q < 0 ? "" : Target[(Q + 1)..];
				var F = Form(Query);
				foreach (var KV in Form(Encoding.UTF8.GetString(Body))) F[KV.Key] = KV.Value;
				string File = Path.Split('/', StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "";
				string Answer;
				lock (Gate) Answer = Handle(File, F);
				var Out = Encoding.UTF8.GetBytes(Answer ?? "");
				var Head = $"HTTP/1.1 {(Answer == null ? "404 Not Found" : "200 OK")}\r\nContent-Length: {Out.Length}\r\nContent-Type: text/plain\r\nConnection: close\r\n\r\n";
				S.Write(Encoding.ASCII.GetBytes(Head)); S.Write(Out); S.Flush();
			}
		} catch { }
	}

	static Dictionary<string, string> Form(string S) {
		var D = new Dictionary<string, string>();
		foreach (var Pair in S.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int I = Pair.IndexOf('=');
			D[WebUtility.UrlDecode(I < 0 ? Pair : Pair[..I])] = I < 0 ? "" : WebUtility.UrlDecode(Pair[(I + 1)..]);
		}
		return D;
	}

	static string CodeOf(string Device) {
		if (Codes.TryGetValue(Device, out var Code)) return Code;
		const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		do Code = new string(Enumerable.Range(0, 6).Select(_ => Chars[Rng.Next(Chars.Length)]).ToArray()); while (Owners.ContainsKey(Code));
		Codes[Device] = Code; Owners[Code] = Device;
		return Code;
	}

	static string Handle(string File, Dictionary<string, string> F) {
		string Get(string K) => F.TryGetValue(K, out var V) ? V : "";
		string Device = F.ContainsKey("tag") ? Get("tag") : Get("DeviceID");
		CodeOf(Device);
		switch (File) {
		case "checkUnlocks.php": {
			var Last = Reports.Where(R => R.Device == Device).OrderBy(R => R.Id).LastOrDefault();
			int.TryParse(Last?.Exp, out int Exp);
			return $"2,{CodeOf(Device)},{Exp},{Adds.Count(A => A.Item2 == Device)}";
		}
		case "friends.php": {
			string Code = Get("code");
			int Check = Code.Length == 6 ? Code.Sum(c => (int)c) : -1;
			if (Check < 0 || !int.TryParse(Get("vcode"), out int V) || V != ((Device.Length + 2) * 3) + ((Check + 3) * (Check + 5)) + 1) return "4";
			if (!Owners.TryGetValue(Code, out var Owner) || Owner == Device) return "2";
			if (Adds.Contains((Device, Owner)) || Adds.Contains((Owner, Device))) return "3";
			Adds.Add((Device, Owner));
			return "1";
		}
		case "GameUpdateCloud.php": {
			Reports.RemoveAll(R => R.Device == Device && R.Mode == Get("GameMode"));
			Reports.Add(new Report { Id = NextId++, Device = Device, Mode = Get("GameMode"), Name = Get("PlayerName"), Level = Get("LevelInGame"),
				Exp = Get("LevelInGameExp"), Data = Get("PlayerData"), Stats = Get("PlayerStats") });
			return "1";
		}
		case "GameRetrieve.php": {
			var Found = Reports.Where(R => R.Mode == Get("GameMode") && R.Device != Device).OrderByDescending(R => R.Id).ToList();
			if (int.TryParse(Get("OpponentDatabaseID"), out int Want) && Want != 0 && Found.FirstOrDefault(R => R.Id == Want) is Report First) {
				Found.Remove(First); Found.Insert(0, First);
			}
			return string.Join(",,,,,,,,", Found.Take(5).Select(R =>
				$"{R.Mode},{R.Id},{Uri.EscapeDataString(R.Name)},{R.Id * 37 % 199 + 1},,,,{R.Level},,,{R.Stats},,,,{R.Data}"));
		}
		case "PrizeClaimed.php": {
			if (!DateTime.TryParse(Get("LastClaimed"), out var Last)) return "1";
			int.TryParse(Get("NextPrize"), out int Secs);
			return DateTime.Now - Last >= TimeSpan.FromSeconds(Secs) ? "1" : "0";
		}
		default: return null;
		}
	}
}
