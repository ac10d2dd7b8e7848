using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Values kept across starts, in a file of the device's data folder. Set changes the value and writes
// the file at once, as the game may stop at any time after it; Save writes them all.
public static class Saver
{
	static Dictionary<string, string> Values;
	static string LoadedFrom;
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Saver.txt"); } }
	static Dictionary<string, string> All
	{
		get
		{
			if (Values == null || LoadedFrom != FilePath)
			{
				Values = new Dictionary<string, string>();
				LoadedFrom = FilePath;
				if (File.Exists(FilePath))
					foreach (string Line in File.ReadAllLines(FilePath))
					{
						int Tab = Line.IndexOf('\t');
						if (Tab > 0) Values[Line.Substring(0, Tab)] = Line.Substring(Tab + 1);
					}
			}
			return Values;
		}
	}
	public static string Get(string Key) { string v; return All.TryGetValue(Key, out v) ? v : string.Empty; }
	public static int GetInt(string Key) { int n; return int.TryParse(Get(Key), out n) ? n : 0; }
	public static bool GetBoolean(string Key) { return Get(Key) == "1" || Get(Key).ToLower() == "true"; }
	public static DateTime GetDate(string Key) { DateTime d; return DateTime.TryParse(Get(Key), out d) ? d : DateTime.MinValue; }
	public static void Set(string Key, string Value) { All[Key] = Value.Replace("\n", " "); Save(); }
	public static void Set(string Key, int Value) { Set(Key, Value.ToString()); }
	public static void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		List<string> Lines = new List<string>();
		foreach (KeyValuePair<string, string> p in All) Lines.Add(p.Key + "\t" + p.Value);
		File.WriteAllLines(FilePath, Lines);
	}
}
