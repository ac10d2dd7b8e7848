/*
 * Tests localisation, saved values across a restart, the login name editor, keyboard character
 * checks, experience and levels, store amounts, and reading the storefront once per session.
 * Restart builds the scene again on a kept data folder, so only saved values carry over. Submitted
 * is a component put on the camera whose static Count records how many times LoginSubmitted was
 * called.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Count is static, so a test resets it before use.
/// </summary>
public class Submitted : MonoBehaviour { public static int Count; public void LoginSubmitted() { Count++; } }

public class PlayerTests
{
	// The same device started again: statics as at launch, the scene built anew on the kept folder.
	static void Restart(string Data)
	{
		World.Start();
		Engine.Reset();
		Menus.InstanceExists = false;
		// World.Start made a new folder. Pointing back to Data before the build makes the scene
		// read the earlier save.
		Application.persistentDataPath = Data;
		Scene.Build(false);
		Engine.Frame();
	}

	[Fact]
	public void LanguageIsSetAndEveryKeyHasAString()
	{
		// The "None" setting is replaced with English at start.
		Settings.Language = "None";
		World.Start();
		Assert.Equal("English", Settings.Language);
		Assert.Equal("Rate the game", Loc.L("RateHead"));
		// A missing key returns the key itself.
		Assert.Equal("NoSuchKey", Loc.L("NoSuchKey"));
		// Walks up from the test binary until a folder holding src is found. Each Loc.L literal in
		// the src .cs files must then appear in English.txt as "key=" at the start of a line.
		string Dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(Dir, "src"))) Dir = Path.GetDirectoryName(Dir);
		string Table = File.ReadAllText(Path.Combine(Resources.Folder, "Loc", "English.txt"));
		foreach (string Code in Directory.GetFiles(Path.Combine(Dir, "src"), "*.cs").Select(File.ReadAllText))
			foreach (Match m in Regex.Matches(Code, "Loc\\.L\\(\"([^\"]*)\"\\)"))
				Assert.Matches("(^|\n)" + Regex.Escape(m.Groups[1].Value) + "=", Table);
	}

	[Fact]
	public void SavedValuesAreThereAfterARestart()
	{
		World.Start();
		// Missing keys give an empty string, 0, false and DateTime.MinValue.
		Assert.Equal("", Saver.Get("Nothing"));
		Assert.Equal(0, Saver.GetInt("Nothing"));
		Assert.False(Saver.GetBoolean("Nothing"));
		Assert.Equal(DateTime.MinValue, Saver.GetDate("Nothing"));
		// Captured before the restart: the folder is reused, and the device ID must come back
		// unchanged.
		string Data = Application.persistentDataPath, Device = Settings.DeviceID;
		Saver.Set("Note", "a b");
		Menus.Score("Wins");
		World.Line("send AddExperience 7");
		Restart(Data);
		Assert.Equal("a b", Saver.Get("Note"));
		Assert.Equal(1, Saver.GetInt("Wins"));
		Assert.Equal(7, World.Menu.Experience());
		Assert.Equal(Device, Settings.DeviceID);
	}

	[Fact]
	public void LoginEditsChecksAndKeepsTheName()
	{
		World.Start();
		World.Camera.AddComponent<Submitted>();
		Submitted.Count = 0;
		World.Line("send Login");
		string First = World.Text("LoginName");
		Assert.Matches("^PLAYER[0-9]+$", First);
		Assert.Equal(First, Saver.Get("PlayerName"));
		// Each \b is a backspace. Eight clear the generated name. Then '-' and the space are
		// rejected and the last backspace removes B, leaving "A", which is below the
		// four-character minimum.
		World.Line("type \\b\\b\\b\\b\\b\\b\\b\\bA-B \\b");
		World.Line("tap LoginSubmit");
		Assert.True(World.Shown("Login"));
		Assert.Equal("Minimum characters: 4", World.Text("LoginError"));
		World.Line("tap LoginNameBox");
		// "A" plus "_1x" gives "A_1x", which has four characters and passes.
		World.Line("type _1x");
		Assert.Equal("A_1x", World.Text("LoginName"));
		World.Line("tap LoginSubmit");
		Assert.False(World.Shown("Login"));
		Assert.Equal(1, Submitted.Count);
		Restart(Application.persistentDataPath);
		World.Line("send ChangeName");
		Assert.Equal("A_1x", World.Text("LoginName"));
		// The 30 characters are cut to PlayNameMaxLength.
		World.Line("type " + new string('z', 30));
		Assert.Equal(World.Menu.PlayNameMaxLength, World.Text("LoginName").Length);
	}

	[Fact]
	public void KeyboardChecks()
	{
		Menus M = World.Start();
		// Only letters and digits are kept, and é is not among them. The second check also keeps
		// the underscore.
		Assert.Equal("aZ7", string.Concat("a_Z -é7.".Where(c => M.KeyboardLetNum(c + ""))));
		Assert.Equal("a_Z7", string.Concat("a_Z -é7.".Where(c => M.KeyboardLetNumUnd(c + ""))));
	}

	[Fact]
	public void ExperienceRaisesTheLevel()
	{
		Menus M = World.Start();
		// 99 stays at level 1. One more reaches 100, and the level 2 popup appears.
		World.Line("send AddExperience 99");
		Assert.False(World.Shown("Popup"));
		World.Line("send AddExperience 1");
		Assert.Equal("LEVEL 2", World.Text("PopupText"));
		World.Line("tap Popup1");
		Assert.False(World.Shown("Popup"));
		Assert.Equal(2, M.Level());
	}

	[Fact]
	public void BothExperienceFunctionsAtALevelBoundary()
	{
		Menus M = World.Start();
		// Each row is the function number, the total experience at level 2 and the experience
		// needed to complete level 2. One below the boundary, progress is (total-1)/total, for
		// example 99/100. Halfway uses integer halving: 118/2 is 59, giving 0.5, while 439/2 is
		// 219, giving about 0.4989.
		foreach (int[] f in new[] { new[] { 0, 100, 118 }, new[] { 1, 150, 439 } })
		{
			M.ExperienceFunction = f[0];
			Assert.Equal(f[2], M.ExperienceForCompletingLevel(2));
			Assert.Equal(f[1], M.TotalExperienceAtLevel(2));
			M.SetExperience(f[1] - 1);
			Assert.Equal(1, M.Level());
			Assert.Equal((f[1] - 1f) / f[1], M.Progress(), 4);
			M.SetExperience(f[1] + f[2] / 2);
			Assert.Equal(2, M.Level());
			Assert.Equal(f[2] / 2 / (float)f[2], M.Progress(), 4);
		}
		// Huge experience caps at level 100 with full progress.
		M.SetExperience(int.MaxValue);
		Assert.Equal(100, M.Level());
		Assert.Equal(1f, M.Progress());
	}

	[Fact]
	public void StoreMessagesAddToTheSavedAmounts()
	{
		World.Start();
		World.Line("send ShowStore");
		Assert.True(World.Shown("Store"));
		World.Line("send AddCurrency 5");
		World.Line("send AddGems 2");
		World.Line("send ClaimPrizeHit true");
		// The amounts are read from saved values, not from the store screen.
		Assert.Equal(105, Saver.GetInt("Currency"));
		Assert.Equal(2, Saver.GetInt("Gems"));
	}

	[Fact]
	public void StorefrontIsReadOncePerSession()
	{
		// A build whose storefront file says Amazon.
		string Shipped = Resources.Folder, Amazon = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(Shipped, "*.txt", SearchOption.AllDirectories))
		{
			string To = Amazon + f.Substring(Shipped.Length);
			Directory.CreateDirectory(Path.GetDirectoryName(To));
			File.WriteAllText(To, f.EndsWith("AndroidStorefront.txt") ? "Amazon" : File.ReadAllText(f));
		}
		try
		{
			World.Start();
			// The folder is switched after start-up, so this session already read the shipped
			// storefront and the rate link is the Google one. The next World.Start resets the
			// statics, which begins a session that reads Amazon.
			Resources.Folder = Amazon;
			World.Line("send RateApp");
			World.Line("tap PopupTwo1");
			Assert.Equal(Menus.GenerateGoogleLink(App.BundleID), Engine.OpenedURLs.Single());
			World.Start();
			World.Line("send RateApp");
			World.Line("tap PopupTwo1");
			Assert.Equal("http://www.amazon.com/gp/mas/dl/android?p=" + App.BundleID + "&tag=YOUR_ASSOCIATE_TAG", Engine.OpenedURLs.Single());
		}
		finally { Resources.Folder = Shipped; }
	}
}
