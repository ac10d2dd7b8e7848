// The jobs and rules of the menus themselves.
using System;
using UnityEngine;
using Xunit;
using static World;
using static Menus;
using static UnityEngine.TouchPhase;

public class MenusTests
{
	/// <summary>
	/// Probe records the mode passed to SetupGame and counts frames in Tick, so the test can see
	/// when the mode switch reaches a behaviour on the camera and whether a coroutine keeps
	/// running.
	/// </summary>
	class Probe : MonoBehaviour
	{
		public int Mode = -9, Ticks;
		void SetupGame(int M) { Mode = M; }
		public System.Collections.IEnumerator Tick() { while (true) { Ticks++; yield return null; } }
	}
	static GUITexture Fade => GameObject.Find("Fade").guiTexture;
	static GUITexture Tex(string Name) => Menus.Menu.Get(Name).guiTexture;
	/// <summary>
	/// The touch is placed at the corner of the texture's screen rectangle and lasts exactly one
	/// frame, so each call is a single Began or Ended event.
	/// </summary>
	static void Touch(string Name, TouchPhase Phase = Ended)
	{
		Rect r = Tex(Name).GetScreenRect();
		Input.touches = new[] { new Touch { phase = Phase, position = new Vector2(r.x, r.y) } };
		Engine.Frame();
		Input.touches = new Touch[0];
	}

	[Fact]
	public void PressesAndTouchConsumption()
	{
		Menus M = Start();
		string B = "PopupTwo2";
		// A press and release on a popup button while no popup is shown must not select it.
		Touch(B, Began); Touch(B);
		Assert.Equal("", SelectedButton);
		Line("send RateApp"); Line("tap Nothing");
		Assert.True(Shown("Popup"));
		Color Was = Tex(B).color;
		Touch(B, Began);
		CustomTouch T = Touches[0];
		// While held, the button is brighter in red than before, and the touch counts as begun,
		// not ended. It must also not be removed, so the release can still reach the button.
		Assert.True(Tex(B).color.r > Was.r && !M.Ended(T) && M.Began(T) && !M.RemoveTouch(T));
		Touch(B);
		Assert.True(SelectedButton == B && !Shown("Popup") && Tex(B).color == Was && !M.RemoveTouch(Touches[0]));
		Input.JoystickNames = new[] { "Pad" };
		// Any joystick name seen during about a second switches to controller mode, and the touch
		// selection is cleared.
		Line("wait 1.1");
		Input.JoystickNames = new string[0];
		Assert.True(IsController && SelectedButton == "");
	}

	[Fact]
	public void PopupsShowOwnHolderAndAct()
	{
		Menus M = Start();
		string[] Holders = { "PopupZero", "PopupOne", "PopupTwo", "PopupShare" };
		string h = "h", t = "a b";
		Action[] Shows = { () => M.Popup(h, t), () => M.Popup1(h, t, h), () => M.Popup1(h, t, h, h),
			() => M.Popup2(h, t, h), () => M.Popup2(h, t, h, h, h), () => M.PopupShare(h, t, h) };
		// Break length 2 makes "a b" wrap onto two lines; popup text comes out in upper case, so
		// it reads "A\nB".
		M.PopupBreakLength = 2;
		for (int i = 0; i < 6; i++)
		{
			Shows[i]();
			// Holders[(i + 1) / 2] gives i = 0 → PopupZero, 1 and 2 → PopupOne, 3 and 4 →
			// PopupTwo, 5 → PopupShare. The overloads therefore pick the holder by their number of
			// button labels.
			foreach (string H in Holders) Assert.Equal(H == Holders[(i + 1) / 2], Shown(H));
			Assert.True(Text("PopupHeadText") == "H" && Text("PopupText") == "A\nB" && EffectsSource.clip == M.BackSound);
			M.PopupWasPressed("Popup1");
			Assert.False(Shown("Popup"));
		}
		// With its last argument true, the text stays on one line despite the break length of 2.
		M.ShowPopup(h, t, h, true);
		Assert.Equal("A B", Text("PopupText"));
		Line("send RateApp"); Line("tap PopupTwo1");
		Line("send RateApp"); Line("tap PopupTwo2");
		Assert.Equal(GenerateGoogleLink(App.BundleID), Engine.OpenedURLs[0]);
		// Each answer to the rating popup is logged as one line of statistics, in the order
		// pressed. Only the first answer opens the store link.
		Assert.Equal("RateApp,Rated,Yes\nRateApp,Rated,No\n", FlurryStats);
		M.Popup2(h, t, "UnlockNotEnough");
		Line("tap PopupTwo1");
		Assert.True(Shown("Store"));
	}

	[Fact]
	public void LoadingScreensPulse()
	{
		Menus M = Start();
		M.LoadingDark("a");
		Assert.True(Shown("DARK") && !Shown("EXIT") && Text("LoadingText") == "A");
		M.LoadingExit("b", "c");
		Assert.True(!Shown("DARK") && Shown("EXIT") && Text("LoadingMatchText") == "C");
		M.ShoRec("Loading");
		M.Loading("d");
		Assert.False(Shown("DARK") || Shown("EXIT"));
		Color C = Tex("LoadingWheel").color;
		Line("wait .2");
		// The wheel's colour changes while loading is shown and freezes once it is hidden.
		Assert.NotEqual(C, C = Tex("LoadingWheel").color);
		M.Hid("Loading");
		Line("wait .2");
		Assert.Equal(C, Tex("LoadingWheel").color);
		UnityEngine.Object.Destroy(M.Get("Loading"));
		LoadingMenu = null; LoadingMatchText = null;
		// The Loading menu is destroyed and the static references are cleared, so
		// InitializeLoading finds no menu. BeginGame must still reach mode 3 without one.
		M.InitializeLoading();
		Line("send BeginGame 3");
		Line("wait 2");
		Assert.True(LoadingMenu == null && GameMode == 3);
	}

	[Fact]
	public void FadesCapAndReplace()
	{
		Menus M = Start();
		Line("wait 2");
		M.StartCoroutine(M.FadeLight(1f, 2f));
		Line("wait 1");
		// Halfway through a two-second fade toward alpha 1, the alpha is 0.5.
		Assert.Equal(.5f, Fade.color.a);
		M.StartCoroutine(M.Fade(.2f, 1f));
		Line("wait .5");
		Assert.True(Fade.enabled && Fade.color.a < .25f);
		// Both fades start in the same frame. The later FadeLight toward 0 wins, so after a second
		// the texture is nearly clear and disabled.
		M.StartCoroutine(M.Fade(1f));
		M.StartCoroutine(M.FadeLight(0f));
		Line("wait 1");
		Assert.True(!Fade.enabled && Fade.color.a < .05f);
	}

	[Fact]
	public void SavedMuteSilences()
	{
		Start(false, "Mute", "true");
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void ModeSwitchSetsUpMode()
	{
		Start();
		Line("wait 3");
		Probe P = Camera.AddComponent<Probe>();
		Camera.GetComponent<Game>().StartCoroutine(P.Tick());
		MatchAction = "x"; IsSim = true; Saver.Set("K", "v");
		Line("send BeginGame 7");
		// The mode is not set at once; SetupGame arrives only after the fade, within the next 1.5
		// seconds.
		Assert.Equal(-9, P.Mode);
		Line("wait 1.5");
		// BeginGame keeps IsSim, clears MatchAction and leaves single-player. The saved key is
		// written to Saver.txt, and an end-of-game ad is requested.
		Assert.True(Fade.enabled && P.Mode == 7 && !IsSinglePlayer && IsSim && MatchAction == "");
		Assert.Contains("K\tv", System.IO.File.ReadAllText(Application.persistentDataPath + "/Saver.txt"));
		Assert.Contains("Ad requested: end", Engine.Log);
		int t = P.Ticks;
		Line("send LoadGame 0");
		Line("wait 3");
		Assert.True(P.Mode == 0 && LastMode == 7 && IsSinglePlayer && !IsSim && t == P.Ticks && !Fade.enabled);
		Assert.Contains("Ad requested: menu return", Engine.Log);
	}

	[Fact]
	public void SeedNonzeroUnlessRetained()
	{
		// |RandomSeed + .5| < 200 bounds an integer seed to −200 through 199; zero must never come
		// out. A retained seed is left as set.
		for (int i = 0; i < 2000; i++) { GenerateRandom(); Assert.True(RandomSeed != 0 && Math.Abs(RandomSeed + .5) < 200); }
		RetainingRandomSeed = true;
		RandomSeed = 500;
		GenerateRandom();
		Assert.Equal(500, RandomSeed);
	}

	[Fact]
	public void BreakTextKeepsLength()
	{
		// At width 5, "ab cd" just fits; "efg hi" (6) splits. The newline already in the input is
		// kept.
		Assert.Equal("ab cd\nefg\nhi\nj k", Start().BreakText("ab cd efg hi\nj k", 5));
	}

	[Fact]
	public void ShoKeepsShoRecHidRecHidesAll()
	{
		Menus M = Start();
		M.ShoRec("PopupTwo");
		M.Sho("Popup");
		Assert.True(Shown("PopupTwo2") && Shown("PopupText") && !Shown("PopupOne"));
		// HidRec deactivates the children too, so a later Sho of the parent alone shows PopupText
		// but not the PopupTwo holder.
		M.HidRec("Popup");
		Assert.False(M.Get("PopupText").activeSelf || M.Get("PopupTwo2").activeSelf);
		M.Sho("Popup");
		Assert.True(Shown("PopupText") && !Shown("PopupTwo"));
	}
}
