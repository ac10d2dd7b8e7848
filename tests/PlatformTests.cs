/*
 * Drives the game through World's scripted input lines and checks its platform features:
 * publishing scores and achievements, when ads are requested, purchase and restore results,
 * achievement completion with the Amazon widget, sign-in for each storefront, rematches, and the
 * sync data that starts a networked match. Each test starts a fresh device with World.Start, sends
 * messages or waits, then reads Engine.Log, saved values or the statics on Menus. Ads keeps only
 * the ad requests, in log order. Amazon switches the storefront statics so later calls take the
 * Amazon branch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// Log order is kept, so a test can compare both which ads were requested and their sequence.
	/// </summary>
	static string[] Ads() { return Engine.Log.Where(l => l.StartsWith("Ad requested")).ToArray(); }
	/// <summary>
	/// The retrieved flag is set along with the storefront, so code that checks whether the
	/// storefront was already read this session uses Amazon as it stands.
	/// </summary>
	static void Amazon() { Menus.RetainedAndroidStorefront = AndroidStorefronts.Amazon; Menus.RetrievedAndroidStorefrontThisSession = true; }

	[Fact]
	public void ManagerKeepsAndShowsScoresAndAchievements()
	{
		World.Start();
		World.Line("send PublishingHighScore Main,120");
		World.Line("send PublishingAchievement Winner,50");
		// The two Show messages write the kept values to the log, which is what the asserts below
		// read.
		World.Line("send ShowLeaderboards");
		World.Line("send ShowAchievements");
		Assert.Contains("Leaderboard Main: 120", Engine.Log);
		Assert.Contains("Achievement Winner: 50", Engine.Log);
	}

	[Fact]
	public void AdsOnReturnsToMenuOtherModesAndFocus()
	{
		World.Start();
		World.Line("wait 3");
		World.Line("send BeginGame 0");
		World.Line("wait 2");
		World.Line("send BeginGame 2");
		World.Line("wait 2");
		World.Line("send OnApplicationFocus true");
		// The three entries match, in order, BeginGame 0, BeginGame 2 and regaining focus.
		Assert.Equal(new[] { "Ad requested: menu return", "Ad requested: end", "Ad requested: first" }, Ads());
	}

	[Fact]
	public void AdsOnlyWhileOn()
	{
		World.Start();
		// HoldAds suppresses the focus ad, and a recorded purchase suppresses it too.
		// AdsEnabledPro then brings one request back even though MadePurchase is still true.
		Menus.HoldAds = true;
		World.Line("send OnApplicationFocus true");
		Menus.HoldAds = false;
		Menus.MadePurchase = true;
		World.Line("send OnApplicationFocus true");
		Assert.Empty(Ads());
		World.Menu.AdsEnabledPro = true;
		World.Line("send OnApplicationFocus true");
		Assert.Single(Ads());
	}

	[Fact]
	public void UnpaidPurchaseAndRestoreShowThePopupAndChangeNothing()
	{
		World.Start();
		// Without AnswersPaid the purchase fails. Popup1 closes that popup before Restore, so the
		// Shown check below sees a popup that Restore opened again.
		World.Line("send Purchase coins100");
		Assert.Equal("PURCHASE FAILED", World.Text("PopupHeadText"));
		World.Line("tap Popup1");
		World.Line("send Restore");
		Assert.True(World.Shown("Popup"));
		Assert.False(Menus.MadePurchase || Saver.GetBoolean("MadePurchase"));
		// No purchase was recorded, so the focus ad is still requested.
		World.Line("send OnApplicationFocus true");
		Assert.Single(Ads());
	}

	[Fact]
	public void PaidPurchaseIsSavedAndTurnsFreeAdsOff()
	{
		World.Start();
		GameObject.Find("EvbebexManager").GetComponent<PublishingManager>().AnswersPaid = true;
		World.Line("send Purchase coins100");
		World.Line("send OnApplicationFocus true");
		Assert.False(World.Shown("Popup"));
		Assert.Empty(Ads());
		// Only the saved MadePurchase value is carried to the new device, which shows the flag is
		// read back from saved data.
		World.Start(false, "MadePurchase", Saver.Get("MadePurchase"));
		Assert.True(Menus.MadePurchase);
	}

	[Fact]
	public void AchievementsRestoredCompletionAndAmazonWidget()
	{
		// The completion values, 83 and then 100, fit the truncated average of the three progress
		// values: 250/3 and then 300/3.
		World.Start(false, "Achievement_First Match", "100", "Achievement_Winner", "50", "Achievement_Friendly", "100");
		Assert.Equal(83, Menus.Completion());
		HeroWidgetServiceWrapper W = HeroWidgetServiceWrapper.Instance();
		GroupedListHeroWidget Before = W.Shown;
		// While the storefront is not Amazon, this call leaves the shown widget unchanged.
		Menus.AmazonHeroWidget();
		Assert.Same(Before, W.Shown);
		Amazon();
		Menus.AmazonHeroWidget();
		// The widget has one group with one entry per achievement. Entry 1 is Winner at its saved
		// 50.
		var E = W.Shown.Groups.Single().Entries;
		Assert.Equal(3, E.Count);
		Assert.Equal("WINNER - 50%", E[1].PrimaryText);
		Assert.Equal("Win ten matches", E[1].SecondaryText);
		Assert.EndsWith("/T2.jpg", E[1].Icon);
		App.Achievements[1].Progress = 100;
		Assert.Equal(100, Menus.Completion());
	}

	[Fact]
	public void SignsInOnGoogleAndStartsGameCircleOnAmazon()
	{
		World.Start();
		Assert.Contains("Play Games platform activated", Engine.Log);
		// On the default storefront, start-up signs the local user in and realtime multiplayer is
		// available.
		Assert.True(Social.localUser.authenticated && Menus.RealtimeMultiplayer());
		Amazon();
		World.Line("send InitializeLeaderboards");
		Assert.Contains(GameObject.Scene, g => g.GetComponent<GameCircleManager>() != null);
		Assert.True(Menus.GameCenterAuthenticated());
		Assert.False(Menus.RealtimeMultiplayer());
		// On Amazon with a real match, a rematch leaves the speech text empty. The next test shows
		// the other storefront setting it.
		Menus.IsSim = false;
		World.Line("send RematchWasPressed GameOverRematch");
		Assert.Equal(string.Empty, World.Text("GameOverSpeech"));
	}

	[Fact]
	public void RealRematchComesBackAndBeginsTheSyncedMatch()
	{
		World.Start(false, "PlayerName", "ANNA_1");
		World.Line("opponent");
		World.Line("wait 5");
		// These are set before the rematch. The asserts after the wait show the new match uses
		// them, is not simulated and is flagged as a rematch.
		Menus.NextMode = 61;
		Menus.RandomSeed = -77;
		World.Line("send RematchWasPressed GameOverRematch");
		Assert.Equal(Loc.L("GO_PlayAgain"), World.Text("GameOverSpeech"));
		World.Line("wait 2");
		Assert.True(Menus.GameMode == 61 && Menus.RandomSeed == -77 && !Menus.IsSim && Menus.IsRematch);
		Assert.Equal("ANNA_1", Menus.OpponentName);
		// After a disconnect, a denied rematch still leaves the play-again text.
		World.Line("send GameCenterYouDisconnected");
		World.Menu.GameCenterSend("Camera", "RematchDeniedByOpponent", "", true);
		Assert.Equal(Loc.L("GO_PlayAgain"), World.Text("GameOverSpeech"));
	}

	[Fact]
	public void JoinedRoomBeginsTheMatchAndANewRoomFollowsALeftOne()
	{
		World.Start();
		World.Line("wait 2");
		// Finding a match alone does not set FoundOpponent. It is set only after the opponent
		// line, which begins mode 1 with the seed set just before.
		World.Line("send GameCenterMatchmakerFoundMatch x");
		World.Line("wait 5");
		Assert.False(Menus.FoundOpponent);
		Menus.RandomSeed = -9;
		World.Line("opponent");
		World.Line("wait 5");
		Assert.True(Menus.FoundOpponent && !Menus.IsSim && Menus.GameMode == 1 && Menus.RandomSeed == -9);
		// Losing focus mid-match returns to mode 0 within two seconds. A second opponent line then
		// joins a new room.
		World.Line("send OnApplicationFocus false");
		World.Line("wait 2");
		Assert.Equal(0, Menus.GameMode);
		World.Line("opponent");
		World.Line("wait 5");
		Assert.Equal(new[] { "Ad requested: end", "Ad requested: menu return", "Ad requested: end" }, Ads());
	}

	[Fact]
	public void SyncDataParsesBackToTheSendersMatch()
	{
		// The comma in the name and the empty fields in the prefix test that the sync data
		// survives commas: the name comes back whole and the empty prefix entries are dropped.
		World.Start(false, "PlayerName", "AN,NA");
		World.Line("wait 3");
		Menus.RandomSeed = 5;
		Menus.MatchPrefix = "A,,,B";
		string Data = World.Menu.GameCenterGenerateSyncData();
		// The seed and IsSim are changed after the data is generated, so the asserts show that
		// StartMatch restores them from the data.
		Menus.RandomSeed = 2;
		Menus.IsSim = true;
		World.Menu.StartMatch(Data);
		World.Line("wait 2");
		Assert.True(Menus.GameMode == 1 && Menus.RandomSeed == 5 && !Menus.IsSim);
		Assert.Equal("AN,NA", Menus.OpponentName);
		Assert.Equal(new object[] { "A", "B" }, Game.OpponentPrefix.Cast<object>());
	}
}
