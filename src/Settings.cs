using System.Globalization;
using UnityEngine;

[System.Serializable]
public class Settings : MonoBehaviour
{
	// The GUI's scale; 2 is the size the menus are laid out at.
	[System.NonSerialized]
	public static float Scale = 2;

	[System.NonSerialized]
	public static string Language = "English";

	// One id per device, made the first time it is asked for and kept.
	public static string DeviceID
	{
		get
		{
			if (Saver.Get("DeviceID") == string.Empty)
			{
				Saver.Set("DeviceID", System.Guid.NewGuid().ToString("N"));
				Saver.Save();
			}
			return Saver.Get("DeviceID");
		}
	}

	// The device's language where a strings table has it, else English.
	public static void SetLanguage()
	{
		Language = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
		if (Resources.Load("Loc/" + Language) == null) Language = "English";
	}
}
