/*
 * Tests of the online features, run as World script lines: unlock codes, the prize timer and prize
 * claims, friend codes, matchmaking, match reports, losing focus in a match, and rematches. Fresh
 * restarts the world with saved pairs and lets start-up finish for a second. Report stores a
 * simulated match of a mode, with the actions A1 and B2. The game keeps this state statically, so
 * a Report made after one Fresh is found by a later Fresh that plays as another device.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static void L(string Line) => World.Line(Line);
	static string Box => World.Text("FriendEnterBoxBody");
	static Menus Fresh(params string[] Saved) { World.Start(false, Saved); L("wait 1"); return World.Menu; }
	// Reports a simulated match of that mode.
	static void Report(int Mode) { Menus.NextMode = Mode; Menus.AppendMatchAction("A1"); Menus.AppendMatchAction("B2"); L("send ReportYourSimData"); }

	[Fact]
	public void UnlocksAreSavedAndCodesHandled()
	{
		Fresh();
		string Code = Saver.Get("code");
		// A fresh save holds a six-character friend code and a popularity of "0".
		Assert.Equal((6, "0"), (Code.Length, Saver.Get("Popularity")));
		Menus.HandleUnlocks(new[] { "2", "ABCDEF", "0", "13" });
		Menus.HandleUnlocks(new[] { "x", "1" });
		// Only the end state after both calls is checked; the pair led by "x" must leave these
		// three values as they are.
		Assert.Equal(("100", "13", "ABCDEF"), (Saver.Get("Popularity"), Saver.Get("NumberOfFriendsWhoEnteredYourCode"), Saver.Get("code")));
		Menus.HandleUnlocks(new[] { "6", "50" });
		Menus.HandleUnlocks(new[] { "7", "5" });
		L("wait 0.1");
		// Codes 6 and 7 set Currency and Gems. After the short wait, the friend code reads as the
		// original one again, not ABCDEF.
		Assert.Equal(("50", "5", Code), (Saver.Get("Currency"), Saver.Get("Gems"), Saver.Get("code")));
	}

	[Fact]
	public void PrizeTimerCountsDownThenReadsClaim()
	{
		Menus M = Fresh("LastPrize", DateTime.Now.AddSeconds(-3000).ToString());
		GUIText T = M.Get("StorePrizeTimer").guiText;
		Assert.Matches("^09:5\\d$", T.text);
		Assert.Equal(0.5f, T.material.color.a);
		M.TimeBetweenPrizes = 7200;
		L("wait 1");
		// At 7200 s, 7200 − 3000 leaves about 4200 s, which shows with hours as 1:09:5x.
		Assert.Matches("^1:09:5\\d$", T.text);
		Saver.Set("LastPrize", "");
		L("wait 1");
		// With no saved claim time, the timer reads CLAIM at full alpha.
		Assert.Equal(("CLAIM", 1f), (T.text, T.material.color.a));
	}

	[Fact]
	public void ClaimingGivesOnePrizeAnInterval()
	{
		Fresh();
		L("send ClaimPrizeHit true");
		Assert.Equal("CLAIMING PRIZE", Menus.LoadingText.text);
		Assert.Equal((false, "PRIZE CLAIMED", "100"), (World.Shown("Loading"), World.Text("PopupHeadText"), Saver.Get("Currency")));
		Assert.InRange((Saver.GetDate("NextPrize") - Saver.GetDate("LastPrize")).TotalSeconds, 3600, 3601);
		// A second claim within the hour adds nothing; one made after moving LastPrize back 3601 s
		// adds another 100.
		L("send ClaimPrizeHit true");
		Assert.Equal(100, Saver.GetInt("Currency"));
		Saver.Set("LastPrize", DateTime.Now.AddSeconds(-3601).ToString());
		L("send ClaimPrizeHit true");
		Assert.Equal(200, Saver.GetInt("Currency"));
	}

	[Fact]
	public void FailedClaimClosesTheLoadingScreen()
	{
		Fresh();
		string Proxy = Environment.GetEnvironmentVariable("http_proxy");
		TcpListener Closed = new TcpListener(IPAddress.Loopback, 0);
		Closed.Start();
		// The listener takes a free loopback port and is stopped at once, so the proxy points at a
		// closed port. WWW reads http_proxy when it builds its client, so the claim's request,
		// made during the send line, fails.
		Environment.SetEnvironmentVariable("http_proxy", "http://" + Closed.LocalEndpoint);
		Closed.Stop();
		L("send ClaimPrizeHit true");
		Environment.SetEnvironmentVariable("http_proxy", Proxy);
		L("wait 1");
		Assert.Equal((false, false, 0), (World.Shown("Loading"), World.Shown("Popup"), Saver.GetInt("Currency")));
	}

	[Fact]
	public void FriendsAddByCodeAndMailIt()
	{
		Fresh();
		string Code = Saver.Get("code");
		Menus M = Fresh();
		L("send Sho Friends");
		L("tap FriendAdd");
		Assert.Equal("A friend code is 6 characters long.", Box);
		L("tap FriendCodeBox");
		// The typed line has an underscore inside and a Z and a literal "\n" after it. The field
		// ends up with just the lowercase code.
		L("type " + Code.ToLower().Insert(2, "_") + "Z\\n");
		Assert.Equal(Code.ToLower(), World.Text("FriendCodeText"));
		L("tap FriendAdd");
		Assert.Equal(("Friend added!", "1"), (Box, Saver.Get("friends")));
		L("tap FriendAdd");
		Assert.Equal(Loc.L("AlreadyFriends"), Box);
		// Entering the player's own code is refused with NoCode.
		M.Get("FriendCodeText").guiText.text = Saver.Get("code");
		L("tap FriendAdd");
		Assert.Equal(Loc.L("NoCode"), Box);
		// A call to a script that does not exist must run the error path and show TryLater.
		M.StartCoroutine(M.CallScript("none", M.FriendCompleted, M.FriendError));
		L("wait 0.1");
		Assert.Equal(Loc.L("TryLater"), Box);
		L("tap FriendEmailCode");
		string U = Engine.OpenedURLs[^1];
		Assert.StartsWith("mailto:?subject=Add%20me%20as%20a%20friend&body=", U);
		// The mailto link carries a URL-encoded subject, and the body has the code between an
		// encoded ": " and a newline.
		Assert.Contains("%3A%20" + Saver.Get("code") + "%0A", U);
	}

	[Fact]
	public void AddingAFriendCompletesTheFriendAchievement()
	{
		Fresh();
		string Code = Saver.Get("code");
		Fresh();
		L("send Sho Friends");
		L("tap FriendCodeBox");
		L("type " + Code + "\\n");
		L("tap FriendAdd");
		L("send ShowAchievements");
		Assert.Equal(new[] { "Achievement Friendly: 100" }, Engine.Log.Where(l => l.StartsWith("Achievement")));
		World.Start(false, "Achievement_Friendly", Saver.Get("Achievement_Friendly"));
		// Restarting with only the saved achievement value restores its progress of 100.
		Assert.Equal(100, App.Achievements[2].Progress);
	}

	[Fact]
	public void FindMatchFailsOrGivesUpWithoutAReport()
	{
		Fresh();
		L("send FindMatch 78");
		// Tapping EXIT abandons the search, and nothing is shown once its time would have run out.
		// Left alone, the search ends with a failure popup.
		L("tap EXIT");
		L("wait 6");
		Assert.False(World.Shown("Loading") || World.Shown("Popup"));
		L("send FindMatch 78");
		L("wait 6");
		Assert.Equal("MATCHMAKING FAILED", World.Text("PopupHeadText"));
	}

	[Fact]
	public void StartMatchReadsSimulatedAndRealMatches()
	{
		Fresh();
		L("send StartMatch 5,9,BOB%20X,7,,,,P1,,,P2,,,,ACT");
		Assert.True(Menus.IsSim && Menus.FoundOpponent);
		// The comma-separated fields give mode 5, database ID 9, the name decoded from %20, and
		// the opponent prefix P2. The opponent's actions come from the last field. Seed 7 arrives
		// as −7.
		Assert.Equal(new object[] { 5, 9, -7, "ACT", "BOB X", "P2" }, new object[] { Menus.NextMode, Menus.OpponentDatabaseID, Menus.RandomSeed, Menus.MatchActionOpp, Menus.OpponentName, Game.OpponentPrefix[1] });
		L("wait 2");
		Assert.Equal(5, Menus.GameMode);
		Menus.NextMode = 0;
		L("send StartMatch 0,0,ANNA,-150,,,,P1");
		// Mode 0 reads as 1 and is not simulated; seed −150 becomes 150.
		Assert.Equal((false, 1, 150), (Menus.IsSim, Menus.NextMode, Menus.RandomSeed));
		L("send StartMatch 4,0,ANNA,2,,,,P1");
		// A retained seed ignores the new one (2) and stays 150 for about ten seconds.
		Assert.Equal((4, 150), (Menus.NextMode, Menus.RandomSeed));
		L("wait 9.9");
		Assert.True(Menus.RetainingRandomSeed);
		L("wait 0.2");
		Assert.False(Menus.RetainingRandomSeed);
	}

	[Fact]
	public void ReportedSimMatchIsFoundByAnotherDevice()
	{
		Menus M = Fresh("PlayerName", "ANNA");
		int Wins = Gamer.GTW, Losses = Gamer.GTL, Ra = Gamer.GRa;
		L("send ReportYourSimData");
		// With no match actions, reporting changes nothing.
		Assert.Equal(Wins, Gamer.GTW);
		UnityEngine.Random.Source = new System.Random(0);
		Report(77);
		// With the random source seeded 0, the report is a win: one more win and a rating 5
		// higher.
		Assert.Equal((Wins + 1, Losses, Ra + 5), (Gamer.GTW, Gamer.GTL, Gamer.GRa));
		UnityEngine.Random.Source = new System.Random(1);
		Report(76); // a loss
		Assert.Equal((Wins + 1, Losses + 1), (Gamer.GTW, Gamer.GTL));
		// RoundToTenths drops a trailing ".0" (2.04 → "2"). MultiplayerTrimValue drops the leading
		// zero (0.5 → ".5").
		Assert.Equal(("2.4", "2", ".5", "1.23"), (Menus.RoundToTenths(2.36f), Menus.RoundToTenths(2.04f), M.MultiplayerTrimValue(0.5f, 2), M.MultiplayerTrimValue(1.2345f, 2)));
		Fresh();
		L("send FindMatch 77");
		L("wait 6");
		Assert.True(Menus.IsSim && Menus.FoundOpponent);
		// Another device searching mode 77 gets the stored match, with ANNA's name and the actions
		// A1B2.
		Assert.Equal(("A1B2", "ANNA"), (Menus.MatchActionOpp, Menus.OpponentName));
	}

	[Fact]
	public void LosingFocusMidMatchCountsALoss()
	{
		Fresh();
		L("opponent");
		L("wait 2");
		Assert.True(Menus.GameServicesInRoom);
		L("send OnApplicationFocus false");
		// Losing focus inside a room counts one loss, shows DISCONNECTED and leaves the room.
		// After two seconds the game is back in mode 0.
		Assert.Equal(("1", "DISCONNECTED", false), (Saver.Get("totalLosses"), World.Text("PopupHeadText"), Menus.GameServicesInRoom));
		L("wait 2");
		Assert.Equal(0, Menus.GameMode);
		L("send OnApplicationFocus false");
		L("send OnApplicationFocus true");
		// Losing focus again outside a room does not add a second loss.
		Assert.Equal(1, Saver.GetInt("totalLosses"));
		Assert.Contains("Ad requested: first", Engine.Log);
	}

	[Fact]
	public void RematchIsDeniedAndQuitReturnsToMenu()
	{
		Fresh();
		L("send StartMatch 80,1,BOB,7,,,,P1,,,P2,,,,ACT");
		L("wait 2");
		L("send Sho GameOver");
		L("send RematchProcessBegan");
		L("wait 10");
		// No match was reported for mode 80, so after ten seconds the rematch ends with the
		// opponent giving up, and the rematch button is greyed out.
		Assert.Equal("Your opponent gave up.", World.Text("GameOverSpeech"));
		Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 0.5f), World.Menu.Get("GameOverRematch").guiTexture.color);
		L("tap GameOverQuit");
		L("wait 2");
		Assert.Equal((false, 0), (World.Shown("GameOver"), Menus.GameMode));
	}

	[Fact]
	public void SimulatedRematchStartsWhenBothPressed()
	{
		Fresh("PlayerName", "ANNA");
		Report(79);
		Fresh();
		L("send StartMatch 79,1,BOB,7,,,,P1,,,P2,,,,ACT");
		L("wait 2");
		L("send Sho GameOver");
		UnityEngine.Random.Source = new System.Random(3);
		L("send RematchProcessBegan");
		L("tap GameOverRematch");
		L("wait 4");
		// With a reported match for mode 79 and the random source seeded 3, pressing rematch
		// starts one. The opponent again plays A1B2.
		Assert.Equal((true, false, "A1B2"), (Menus.IsRematch, World.Shown("GameOver"), Menus.MatchActionOpp));
	}
}
