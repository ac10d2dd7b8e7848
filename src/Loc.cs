using System.Collections.Generic;
using UnityEngine;

// The game's strings, from the table (Resources/Loc/<language>.txt, "Key=Text" lines) of
// Settings.Language. A key the table lacks comes back as itself.
public static class Loc
{
	static Dictionary<string, string> Table;
	static string TableLanguage;
	public static string L(string Key)
	{
		if (Table == null || TableLanguage != Settings.Language)
		{
			Table = new Dictionary<string, string>();
			TableLanguage = Settings.Language;
			TextAsset File = Resources.Load("Loc/" + Settings.Language) as TextAsset;
			if (File != null)
				foreach (string Line in File.text.Split('\n'))
				{
					int Eq = Line.IndexOf('=');
					if (Eq > 0) Table[Line.Substring(0, Eq)] = Line.Substring(Eq + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
		}
		string Text;
		return Table.TryGetValue(Key, out Text) ? Text : Key;
	}
}
