using UnityEngine;
using System;
using System.Collections;

public partial class Menus : MonoBehaviour
{
	private int KeyboardEntries;

	// analytics
	public static void Flurry(string Event)
	{
		FlurryStats += Event + "\n";
		Debug.Log("Analytics: " + Event);
	}
	// store pages
	public static string GenerateGoogleLink(string ID)
	{
		return "https://play.google.com/store/apps/details?id=" + ID;
	}
	public static string GenerateAmazonLink(string ID)
	{
		return "http://www.amazon.com/gp/mas/dl/android?p=" + ID + "&tag=YOUR_ASSOCIATE_TAG";
	}
	// The storefront file that ships with the build says which store this is; it is read once a session.
	public static AndroidStorefronts AndroidStorefront()
	{
		if(!RetrievedAndroidStorefrontThisSession)
		{
			TextAsset File = (TextAsset)Resources.Load(AndroidStorefrontPath);
			RetainedAndroidStorefront = File.text.Trim() == "Amazon" ? AndroidStorefronts.Amazon : AndroidStorefronts.Google;
			RetrievedAndroidStorefrontThisSession = true;
		}
		return RetainedAndroidStorefront;
	}

	// keyboard
	public virtual void InitializeKeyboard()
	{
		// No entry until one is started.
		TargetText = null;
		CheckFunction = null;
	}
	// While it is the current entry, typed characters that Check allows go into Target up to
	// MaxLength; Backspace takes one off and Enter ends the entry.
	public virtual IEnumerator KeyboardEntry(GUIText Target, int MaxLength, Func<string, bool> Check)
	{
		int Entry = ++KeyboardEntries;
		TargetText = Target;
		this.MaxLength = MaxLength;
		CheckFunction = Check;
		while(Entry == KeyboardEntries)
		{
			foreach(char C in Input.inputString)
			{
				if(C == '\b') { if(Target.text.Length > 0) Target.text = Target.text.Substring(0, Target.text.Length - 1); }
				else if(C == '\n' || C == '\r') { KeyboardEntries++; TargetText = null; break; }
				else if(Target.text.Length < MaxLength && Check(C.ToString())) Target.text += C;
			}
			yield return null;
		}
	}
	public virtual bool KeyboardLetNum(string Character)
	{
		return Character.Length == 1 && char.IsLetterOrDigit(Character[0]) && Character[0] < 128;
	}
	public virtual bool KeyboardLetNumUnd(string Character)
	{
		return KeyboardLetNum(Character) || Character == "_";
	}

	// server
	public virtual IEnumerator CallScript(string Script, Action<string[]> Success, Action Failure)
	{
		WWW Call = new WWW("http://games.example/System/" + Script);
		yield return Call;
		if(string.IsNullOrEmpty(Call.error)) Success(Call.text.Split(','));
		else
		{
			Debug.Log(Call.error);
			if(Failure != null) Failure();
		}
	}
	// Adds one to the saved count Key.
	public static void Score(string Key)
	{
		Saver.Set(Key, Saver.GetInt(Key) + 1);
	}
	// The player's place, 0 to 60, from the share of matches won.
	public static int Ranking_AlternativeRank()
	{
		int Wins = Saver.GetInt("totalWins"), Games = Wins + Saver.GetInt("totalLosses");
		return Games == 0 ? 0 : Mathf.Clamp(Mathf.RoundToInt(60f * Wins / Games), 0, 60);
	}
}
