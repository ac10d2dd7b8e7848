using UnityEngine;
using Array = UnityScript.Lang.Array;

// The game's own behaviour beside Menus: the receivers of the messages that Menus sends it.
[System.Serializable]
public class Game : MonoBehaviour
{
	public int PrizeCurrency = 100;

	// The opponent's match prefix, which primes the first cards of the match.
	[System.NonSerialized]
	public static Array OpponentPrefix = new Array();

	// The game opens in mode 0, which fades the screen in.
	public virtual void Start()
	{
		Menus.Menu.BeginGame(0);
	}
	public virtual void MatchPrefixOpponent(Array Prefix)
	{
		OpponentPrefix = Prefix;
	}
	public virtual void ShowStore()
	{
		Menus.Menu.Sho("Store");
	}
	public virtual void PrizeClaimed(bool FirstPrize)
	{
		AddCurrency(PrizeCurrency);
	}
	public virtual void AddCurrency(int Amount)
	{
		Saver.Set("Currency", Saver.GetInt("Currency") + Amount);
		Saver.Save();
	}
	public virtual void AddGems(int Amount)
	{
		Saver.Set("Gems", Saver.GetInt("Gems") + Amount);
		Saver.Save();
	}
	public virtual void GainedLevel(int Level)
	{
		Menus.Menu.Popup1(Loc.L("LevelUp"), Loc.L("Level") + " " + Level, "GainedLevel");
	}
	// With a friend or more, the achievement for adding one is done: kept, published and shown.
	public virtual void AddFriends(int Friends)
	{
		if(Friends < 1) return;
		System.Array.Find(App.Achievements, a => a.Name == "Friendly").Progress = 100;
		Saver.Set("Achievement_Friendly", 100);
		GetComponent<WrapperJS>().PublishingAchievement("Friendly,100");
		Menus.AmazonHeroWidget();
	}
	// The game over menu's buttons are the rematch buttons.
	public virtual void GameOverWasPressed(string Name)
	{
		Menus.Menu.RematchWasPressed(Name);
	}
}
