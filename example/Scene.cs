// The host's part of the scene that the engine would load: the objects the code looks up by name,
// with the behaviours added as an editor scene holds them. Menus start shown; the holders that a
// popup or loading screen shows on its own start hidden.
using UnityEngine;

public static class Scene
{
	static int Elements;

	public static GameObject Build(bool VR)
	{
		Elements = 0;
		new GameObject("EvbebexManager").AddComponent<PublishingManager>();
		new GameObject("GUICamera");
		if (VR) Headset.Build();
		GameObject GUI = new GameObject("GUI");

		Transform Popup = Holder(GUI.transform, "Popup", true);
		Texture(Popup, "PopupImage");
		Text(Popup, "PopupHeadText");
		Text(Popup, "PopupText");
		Texture(Holder(Popup, "PopupZero", false), "Popup1 B Close");
		Transform One = Holder(Popup, "PopupOne", false);
		Texture(One, "Popup1 B");
		Text(One, "Popup1Text");
		Transform Two = Holder(Popup, "PopupTwo", false);
		Texture(Two, "PopupTwo1 B");
		Text(Two, "PopupTwo1Text");
		Texture(Two, "PopupTwo2 B");
		Text(Two, "PopupTwo2Text");
		Transform Share = Holder(Popup, "PopupShare", false);
		Texture(Share, "PopupShareFacebook B");
		Texture(Share, "PopupShareTwitter B");

		Transform Loading = Holder(GUI.transform, "Loading", true);
		Texture(Loading, "LoadingWheel");
		Text(Loading, "LoadingText");
		Text(Loading, "LoadingMatchText");
		Texture(Holder(Loading, "EXIT", false), "EXIT B");
		Texture(Holder(Loading, "DARK", false), "LoadingDark");

		Transform Login = Holder(GUI.transform, "Login", true);
		Text(Login, "LoginName");
		Text(Login, "LoginError");
		Texture(Login, "LoginNameBox B");
		Texture(Login, "LoginSubmit B");

		Transform Friends = Holder(GUI.transform, "Friends", true);
		Text(Friends, "FriendCodeText");
		Text(Friends, "FriendEnterBoxBody");
		Texture(Friends, "FriendCodeBox B");
		Texture(Friends, "FriendAdd B");
		Texture(Friends, "FriendEmailCode B");

		Transform GameOver = Holder(GUI.transform, "GameOver", true);
		Text(GameOver, "GameOverSpeech");
		Texture(GameOver, "GameOverRematch B");
		Text(GameOver, "GameOverRematchText");
		Texture(GameOver, "GameOverQuit B");

		Text(Holder(GUI.transform, "Store", true), "StorePrizeTimer");

		GameObject Camera = new GameObject("Camera");
		Menus Menu = Camera.AddComponent<Menus>();
		Menu.TapSound = new AudioClip { name = "Tap" };
		Menu.BackSound = new AudioClip { name = "Back" };
		Menu.AdsEnabledPro = false;
		Camera.AddComponent<Game>();
		Camera.AddComponent<WrapperJS>();
		return Camera;
	}

	static Transform Holder(Transform Parent, string Name, bool Shown)
	{
		GameObject g = new GameObject(Name);
		g.transform.parent = Parent;
		g.SetActive(Shown);
		return g.transform;
	}

	// Each element sits at the screen's centre with a rectangle of its own, so no two overlap.
	static GameObject Element(Transform Parent, string Name)
	{
		GameObject g = Holder(Parent, Name, true).gameObject;
		g.transform.localPosition = new Vector3(0.5f, 0.5f, Elements);
		Elements++;
		return g;
	}
	static void Texture(Transform Parent, string Name)
	{
		GUITexture t = Element(Parent, Name).AddComponent<GUITexture>();
		t.pixelInset = new Rect(-480 + (Elements % 8) * 120, -360 + (Elements / 8) * 60, 100, 50);
		t.texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	}
	static void Text(Transform Parent, string Name)
	{
		GUIText t = Element(Parent, Name).AddComponent<GUIText>();
		t.pixelOffset = new Vector2(-480 + (Elements % 8) * 120, -360 + (Elements / 8) * 60);
	}
}
