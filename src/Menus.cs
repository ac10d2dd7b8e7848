/*
 * Menus is a single persistent component holding the game's global static state: mode, random
 * seed, tutorial, multiplayer, VR, popup, ads and keyboard flags. Awake keeps only the first
 * instance and destroys any later copy. The survivor adds Settings, sets up touch input, and runs
 * the remaining initializers only when a scene object named "GUI" exists. LoadGame is a coroutine
 * that switches GameMode. It fades out, updates the single-player and ad state, saves, stops the
 * Game component's coroutines and asks sibling components to reset and then set up the new mode.
 * Began, Moved, Stationary and Ended let a caller consume a touch at most once: a match marks its
 * Touches entry with fingerId -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public partial class Menus : MonoBehaviour
{
	/// <summary>
	/// Starts true; LoadGame sets it false when entering a mode of zero or below, and nothing here
	/// sets it back to true.
	/// </summary>
	[NonSerialized]
	public static bool IsSim = true;
	
	/// <summary>
	/// LoadGame sets this true for a mode of zero or below and false for any positive mode.
	/// </summary>
	[NonSerialized]
	public static bool IsSinglePlayer = true;
	
	[NonSerialized]
	public static bool FirstOpen = true;
	
	/// <summary>
	/// Points at the surviving instance, assigned in Awake after the duplicate check.
	/// </summary>
	[NonSerialized]
	public static Menus Menu;
	
	/// <summary>
	/// Looked up by name in Awake; when no such object exists, Awake stops before any menu, popup,
	/// audio or other initializer runs.
	/// </summary>
	private GameObject GUI;
	
	/// <summary>
	/// Static guard that the first Awake sets; no code here clears it, so every later Menus
	/// destroys its own GameObject.
	/// </summary>
	[NonSerialized]
	public static bool InstanceExists;
	
	/// <summary>
	/// When true, LoadGame waits for a 0.5 second Fade before it changes any mode state.
	/// </summary>
	public bool ModeChangeFadeOut = true;
	
	[NonSerialized]
	public static int GameMode;
	
	/// <summary>
	/// Receives the old GameMode in LoadGame just before GameMode is overwritten.
	/// </summary>
	[NonSerialized]
	public static int LastMode;
	
	[NonSerialized]
	public static int NextMode;
	
	/// <summary>
	/// Written by GenerateRandom with a nonzero value from -200 to 199.
	/// </summary>
	[NonSerialized]
	public static int RandomSeed;
	
	[NonSerialized]
	public static bool GameEnded;
	
	[NonSerialized]
	public static bool IsTutorial;
	
	[NonSerialized]
	public static int TutorialState;
	
	[NonSerialized]
	public static string TutorialAllow;
	
	[NonSerialized]
	public static bool LoadingGame;
	
	/// <summary>
	/// Stays false until the first load into mode 0; that load only sets it, and each later mode-0
	/// load calls CachePauseAds.
	/// </summary>
	private bool FirstLoad;
	
	/// <summary>
	/// Set to an empty array by InitializeTouch, so it is non-null once Awake has run; an entry
	/// with fingerId -1 has already been consumed by RemoveTouch.
	/// </summary>
	[NonSerialized]
	public static CustomTouch[] Touches;
	
	private GameObject HighlightedButton;
	
	private GameObject HighlightedText;
	
	private Color HighlightedButtonOriginalColor;
	
	private bool HighlightedButtonOriginalEnabled;
	
	private Color HighlightedTextOriginalColor;
	
	private GameObject ActiveScroll;
	
	private float ActiveScrollLimit;
	
	private bool CurrentScrollHorizontal;
	
	private int TouchOnMenuButton = -1;
	
	private Vector2 MousePositionLastFrame;
	
	private int TouchCountLastFrame;
	
	[NonSerialized]
	public static string SelectedButton = string.Empty;
	
	[NonSerialized]
	public static bool DeterminedWindowsExternalInput;
	
	[NonSerialized]
	public static bool WindowsExternalInput;
	
	[NonSerialized]
	public static bool JustLockedCursor;
	
	[NonSerialized]
	public static bool IsController;
	
	[NonSerialized]
	public static bool TriggerRightInitialized;
	
	[NonSerialized]
	public static bool TriggerLeftInitialized;
	
	private bool TriggerRightReleased = true;
	
	private bool TriggerLeftReleased = true;
	
	private bool MouseTouched;
	
	private List<GameObject> RecentlyHighlighted;
	
	private bool ReleasedTheButton;
	
	private bool ShiftedY;
	
	private bool ShiftedX;
	
	private GameObject ChosenButton;
	
	private float CurrentY;
	
	private float CurrentX;
	
	private GameObject ControllerHighlightedButton;
	
	private Color ControllerHighlightedButtonOriginalColor;
	
	/// <summary>
	/// Named text colours: the grey menu shades share alpha 0.91, while the accent colours are
	/// fully opaque.
	/// </summary>
	public FontColors[] Colors = (new FontColors[]
	{
		new FontColors("Main", new Color(1f, 1f, 1f, 0.91f)),
		new FontColors("MainDarkish", new Color(0.9f, 0.9f, 0.9f, 0.91f)),
		new FontColors("MainDark", new Color(0.78f, 0.78f, 0.78f, 0.91f)),
		new FontColors("MainDarker", new Color(0.65f, 0.65f, 0.65f, 0.91f)),
		new FontColors("MainDarkest", new Color(0.44f, 0.44f, 0.44f, 0.91f)),
		new FontColors("Currency", new Color(1f, 0.8f, 0.27f, 1f)),
		new FontColors("Level", new Color(1f, 0.22f, 0.22f, 1f)),
		new FontColors("Timer", new Color(0.13f, 0.13f, 0.13f, 1f)),
		new FontColors("Friend", new Color(0.21f, 1f, 0.13f, 1f)),
		new FontColors("Upgrade", new Color(0.34f, 0.97f, 0.36f, 1f))
	});
	
	public Material[] LocalizedMaterials;
	
	[NonSerialized]
	public static TouchScreenKeyboard Keyboard;
	
	private GameObject GUICamera;
	
	private bool[] OriginalState;
	
	private Array MenusArray;
	
	private GameObject[] MenuObjects;
	
	private Array ParentsArray;
	
	private GameObject[] Parents;
	
	private Array ChildrenArray;
	
	private GameObject[] Children;
	
	private Array ButtonsArray;
	
	private GameObject[] Buttons;
	
	private Array ButtonsTouchZonesArray;
	
	private Vector2[] ButtonsTouchZones;
	
	private Array ScrollsArray;
	
	private GameObject[] Scrolls;
	
	private Array ScrollsDirectionArray;
	
	private bool[] ScrollsDirection;
	
	private Array ScrollsLimitArray;
	
	[NonSerialized]
	private static float Inertia;
	
	private Array GUITextsArray;
	
	private Array GUITexturesArray;
	
	private Texture2D DarkTexture;
	
	private bool FirstMenuInitialization = true;
	
	private string[] OriginalMenuNames;
	
	private Array OriginalTexturePositions;
	
	private int OriginalTextureIndex;
	
	private Array OriginalTextPositions;
	
	private Array OriginalTextSizes;
	
	private int OriginalTextIndex;
	
	private int LastScreenWidth;
	
	private int LastScreenHeight;
	
	[NonSerialized]
	public static bool IsVR;
	
	private GameObject GUI3D;
	
	[NonSerialized]
	public static Transform OVRCameraController;
	
	[NonSerialized]
	public static Transform OVRCameraLeft;
	
	[NonSerialized]
	public static Transform OVRCameraRight;
	
	private Array GUITexturesArray3D;
	
	private GameObject[] GUITextureParents;
	
	private GUITexture[] GUITextures;
	
	private GameObject[] GUITextures3D;
	
	private Array GUITextsArray3D;
	
	private GameObject[] GUITextParents;
	
	private GUIText[] GUITexts;
	
	private GameObject[] GUITexts3D;
	
	private TextMesh[] GUITextsMeshes3D;
	
	private GameObject LitButton;
	
	private GameObject VRFade;
	
	private Shader VRTextureShader;
	
	/// <summary>
	/// ShaderLab source kept as a string; ZTest Always and ZWrite Off let the textured quads draw
	/// over scene geometry regardless of depth, with standard alpha blending.
	/// </summary>
	[NonSerialized]
	public static string VRTextureShaderString =
		"Shader \"Mobile/Transparent/Vertex Color Simple\" {\n" +
		"Properties {\n" +
		"_Color (\"Main Color\", Color) = (1,1,1,1)\n" +
		"_MainTex (\"Base (RGB) Trans (A)\", 2D) = \"white\" {}\n" +
		"}\n" +
		"Category {\n" +
		"Tags {\"Queue\"=\"Transparent\" \"IgnoreProjector\"=\"True\" \"RenderType\"=\"Transparent\"}\n" +
		"ZWrite Off\n" +
		"ZTest Always\n" +
		"Alphatest Greater 0\n" +
		"Blend SrcAlpha OneMinusSrcAlpha\n" +
		"SubShader {\n" +
		"Material {\n" +
		"Diffuse [_Color]\n" +
		"Ambient [_Color]\n" +
		"}\n" +
		"Pass {\n" +
		"ColorMaterial AmbientAndDiffuse\n" +
		"Fog { Mode Off }\n" +
		"Lighting Off\n" +
		"SetTexture [_MainTex] {" +
		"Combine texture * primary, texture * primary" +
		"}" +
		"SetTexture [_MainTex] {" +
		"constantColor [_Color]" +
		"Combine previous * constant DOUBLE, previous * constant" +
		"}" +
		"}" +
		"}" +
		"}" +
		"}";
	
	private Shader VRTextShader;
	
	/// <summary>
	/// ShaderLab source for text meshes; like the texture shader it ignores depth, and Cull Off
	/// also keeps the glyphs visible from behind.
	/// </summary>
	[NonSerialized]
	public static string VRTextShaderString =
		"Shader \"GUI/3D Text Shader\" {\n" +
		"Properties {\n" +
		"_MainTex (\"Font Texture\", 2D) = \"white\" {}\n" +
		"_Color (\"Text Color\", Color) = (1,1,1,1)\n" +
		"}\n" +
		"SubShader {\n" +
		"Tags { \"Queue\"=\"Transparent\" \"IgnoreProjector\"=\"True\" \"RenderType\"=\"Transparent\" }\n" +
		"Lighting Off Cull Off ZWrite Off Fog { Mode Off }\n" +
		"ZTest Always\n" +
		"Blend SrcAlpha OneMinusSrcAlpha\n" +
		"Pass {\n" +
		"Color [_Color]\n" +
		"SetTexture [_MainTex] {\n" +
		"combine primary, texture * primary\n" +
		"}\n" +
		"}}}";
	
	private GameObject VRDot;
	
	private bool UseVRDot = true;
	
	private Transform VRGunsReloadShoot;
	
	private Transform VRGunsReloadLookDown;
	
	[NonSerialized]
	public static GameObject VRCrosshairParent;
	
	private float VRMenuDistance = 0.9f;
	
	private Texture2D VRCrosshairH;
	
	private Texture2D VRCrosshairV;
	
	private GUITexture GunsCrosshairH1;
	
	private Transform VRCrosshairH1;
	
	private Transform VRCrosshairH2;
	
	private Transform VRCrosshairV1;
	
	private Transform VRCrosshairV2;
	
	private Transform VRPointFont1;
	
	private Transform VRPointFontShadow1;
	
	[NonSerialized]
	public static Vector3 VRPointFontPosition1;
	
	private Transform VRPointFont2;
	
	private Transform VRPointFontShadow2;
	
	[NonSerialized]
	public static Vector3 VRPointFontPosition2;
	
	[NonSerialized]
	public static bool VRGamepadAiming;
	
	private bool GunsModulePresent;
	
	private Vector2 CrosshairOffset;
	
	private Quaternion CrosshairRotationLastFrame;
	
	[NonSerialized]
	public static GameObject LoadingMenu;
	
	private GUITexture LoadingWheel;
	
	[NonSerialized]
	public static GUIText LoadingText;
	
	[NonSerialized]
	public static GUIText LoadingMatchText;
	
	private GameObject LoadingExitButton;
	
	private GameObject LoadingDarkButton;
	
	[NonSerialized]
	public static string PopupInstance;
	
	private int PopupType;
	
	private GUITexture PopupImage;
	
	private GUIText PopupHeadText;
	
	private GUIText PopupText;
	
	private GUIText Popup1Text;
	
	private GUIText PopupTwo1Text;
	
	private GUIText PopupTwo2Text;
	
	private GameObject PopupShareHolder;
	
	public int PopupBreakLength = 25;
	
	private GUITexture FadeTexture;
	
	private bool IsFadingOut;
	
	private Texture2D LightTexture;
	
	private float FadeSpeed;
	
	public int FadeDepth = 300;
	
	[NonSerialized]
	public static AudioSource EffectsSource;
	
	public AudioClip TapSound;
	
	public float TapVolume = 0.8f;
	
	public AudioClip BackSound;
	
	public float BackVolume = 0.3f;
	
	[NonSerialized]
	public static float OriginalVolume = 1f;
	
	[NonSerialized]
	public static bool Mute;
	
	public bool UseIAP = true;
	
	[NonSerialized]
	public static bool RetrievedAndroidStorefrontThisSession;
	
	[NonSerialized]
	public static AndroidStorefronts RetainedAndroidStorefront;
	
	[NonSerialized]
	public static bool PlatformUsesOwnNotifications;
	
	private bool IsARestore;
	
	public bool AdsEnabledFree = true;
	
	public bool AdsEnabledPro = true;
	
	[NonSerialized]
	public static bool MadePurchase;
	
	private int AdFirstRun;
	
	private int ReturnAdFirstRun;
	
	[NonSerialized]
	public static bool HoldAds;
	
	[NonSerialized]
	public static string AndroidStorefrontPath = "Evbebex/AndroidStorefront";
	
	private GUIText BoardsLeftNum;
	
	private GUIText BoardsLeftName;
	
	private GUIText BoardsLeftScore;
	
	private GUIText BoardsRightNum;
	
	private GUIText BoardsRightName;
	
	private GUIText BoardsRightScore;
	
	private GUIText BoardsTitle;
	
	private GUIText BoardsError;
	
	[NonSerialized]
	private static int CurrentBoard;
	
	[NonSerialized]
	private static string GameName;
	
	public bool PayOutAchievementValue;
	
	public int PlayNameMaxLength = 20;
	
	public int kMaxLevel = 100;
	
	public int kFactor = 20;
	
	public int ExperienceFunction;
	
	public int TimeBetweenPrizes = 3600;
	
	[NonSerialized]
	public static float TimeSinceLastPrize;
	
	[NonSerialized]
	public static bool FirstPrize;
	
	[NonSerialized]
	public static float TimeUntilNextPrize;
	
	private GUIText StorePrizeText;
	
	public int MinActionForReporting = 100;
	
	[NonSerialized]
	public static string PlayerName = string.Empty;
	
	[NonSerialized]
	private static string kExperienceKey = "EXPERIENCE_KEY_PLACEHOLDER";
	
	[NonSerialized]
	public static string OpponentName = string.Empty;
	
	[NonSerialized]
	public static int OpponentDatabaseID;
	
	[NonSerialized]
	public static int OpponentFriends;
	
	[NonSerialized]
	public static string MatchAction = string.Empty;
	
	[NonSerialized]
	public static string MatchPrefix;
	
	[NonSerialized]
	public static int Advantage;
	
	[NonSerialized]
	public static string MatchActionOpp;
	
	[NonSerialized]
	public static bool IsFriendMatch;
	
	public int MinimumModeForMultiplayerSync = 1;
	
	[NonSerialized]
	public static bool RetainingRandomSeed;
	
	[NonSerialized]
	public static bool FoundOpponent;
	
	[NonSerialized]
	public static int RematchResponse;
	
	/// <summary>
	/// A single static list shared by all instances and created once when the class is loaded.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array RematchData = new UnityScript.Lang.Array();
	
	[NonSerialized]
	public static bool WaitingForRematch;
	
	public bool WaitForRematchCue;
	
	[NonSerialized]
	public static bool IsRematch;
	
	public bool UseGameCenterForPlayerName;
	
	[NonSerialized]
	private static bool GameCenterFoundMatchRecently;
	
	[NonSerialized]
	private static bool GameCenterYouDisconnectedRecently;
	
	[NonSerialized]
	private static bool GameServicesAuthenticated;
	
	[NonSerialized]
	private static int GameServicesTargetMode;
	
	private RTMListener GameServicesMultiplayerListener;
	
	[NonSerialized]
	public static bool GameServicesActiveRoom;
	
	[NonSerialized]
	public static bool GameServicesInRoom;
	
	[NonSerialized]
	public static bool TheFound;
	
	[NonSerialized]
	public static string FlurryStats = string.Empty;
	
	[NonSerialized]
	public static GameObject CustomKeyboard;
	
	private GUIText TargetText;
	
	private Func<string,bool> CheckFunction;
	
	private int MaxLength;
	
	private GameObject KeyboardNumbers;
	
	private GameObject KeyboardLetters;
	
	private bool KeyboardRestrictTouch;
	
	private GameObject PublishingPurchaseReceiver;
	
	/// <summary>
	/// "__Internal" binds to a native symbol linked into the app binary itself; calling it on a
	/// build without that symbol throws EntryPointNotFoundException.
	/// </summary>
	[DllImport("__Internal", EntryPoint="TorrotorSDKInit")]
	public static extern void TorrotorSDKInit();
	
	public virtual void Awake()
	{
		// The first Awake claims the static slot; a Menus arriving later finds the flag already
		// set.
		if (!InstanceExists)
		{
			InstanceExists = true;
		}
		else
		{
			// The whole GameObject is destroyed, not just this component, and the return keeps the
			// duplicate from overwriting Menu or adding a second Settings.
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		// Settings is attached only to the surviving instance and before any initializer that may
		// need it.
		gameObject.AddComponent(typeof(Settings));
		Menu = this;
		// Runs even when no GUI exists, so Touches and RecentlyHighlighted are always created.
		InitializeTouch();
		GUI = GameObject.Find("GUI");
		if (GUI == null)
		{
			return;
		}
		// InitializeMenus runs as a coroutine across frames, while the calls below run to
		// completion inside this Awake and cannot rely on it having finished.
		StartCoroutine(InitializeMenus());
		InitializePopup();
		InitializeLoading();
		InitializeFade();
		InitializeAudio();
		InitializeIAP();
		InitializePrizes();
		InitializeAchievements();
		InitializeLeaderboards();
		InitializePush();
		InitializeUser();
		InitializeKeyboard();
		InitializePublishing();
	}
	
	/// <summary>
	/// Coroutine that switches the running mode; a positive Mode is treated as multiplayer, zero or
	/// below as single player.
	/// </summary>
	public virtual IEnumerator LoadGame(int Mode)
	{
		Menus.LoadingGame = true;
		// Notifies every component on this GameObject that has a LoadingGame method;
		// DontRequireReceiver avoids an error when none does.
		SendMessage("LoadingGame", SendMessageOptions.DontRequireReceiver);
		if (LoadingMatchText != null)
		{
			LoadingMatchText.text = string.Empty;
		}
		if (ModeChangeFadeOut)
		{
			// Fade is started by name and awaited, so the screen finishes fading out before any
			// state below changes.
			yield return StartCoroutine("Fade", 0.5f);
		}
		// For example, Mode 2 gives IsSinglePlayer false and leaves IsSim unchanged, while Mode 0
		// gives IsSinglePlayer true and IsSim false.
		if (Mode > 0)
		{
			IsSinglePlayer = false;
		}
		else
		{
			IsSinglePlayer = true;
			IsSim = false;
		}
		if (Mode == 0)
		{
			// Returning to mode 0 drops any rematch or friend-match context from the previous
			// match.
			IsRematch = false;
			IsFriendMatch = false;
			if (!FirstLoad)
			{
				FirstLoad = true;
			}
			else
			{
				CachePauseAds();
			}
		}
		else
		{
			// Reached for every nonzero Mode, negative ones included, even though a negative Mode
			// is single player.
			CacheEndAds();
		}
		LastMode = GameMode;
		GameMode = Mode;
		Menus.GameEnded = false;
		// MatchAction is cleared before saving, so the saved state holds the new mode with no
		// pending action.
		MatchAction = string.Empty;
		Saver.Save();
		if (Mode == 0)
		{
			FoundOpponent = false;
		}
		// Requires a Game component on the same GameObject; stopping its coroutines keeps routines
		// from the old mode from running into the new one.
		GetComponent<Game>().StopAllCoroutines();
		SendMessage("ResetVariables", SendMessageOptions.DontRequireReceiver);
		// The fade back in is started but not awaited, so it plays while the new mode is being set
		// up.
		StartCoroutine(Fade(0f));
		// LoadingGame is cleared before SetupGame, so receivers of SetupGame see loading as
		// already finished.
		Menus.LoadingGame = false;
		// Mode is passed as the message argument to each sibling component's SetupGame method.
		SendMessage("SetupGame", Mode, SendMessageOptions.DontRequireReceiver);
	}
	
	public static void GenerateRandom()
	{
		// While RetainingRandomSeed is set, the current seed is kept unchanged, for example so
		// several runs can share one seed.
		if (RetainingRandomSeed)
		{
			return;
		}
		// Range with int arguments excludes the upper bound, so values run from -200 to 199; the
		// loop rejects 0, leaving 399 possible seeds.
		RandomSeed = UnityEngine.Random.Range(-200, 200);
		while (RandomSeed == 0)
		{
			RandomSeed = UnityEngine.Random.Range(-200, 200);
		}
	}
	
	public static void InitializeEvbebexSDK()
	{
	}
	
	public virtual void InitializeTouch()
	{
		Touches = new CustomTouch[0];
		StartCoroutine(CheckController());
		RecentlyHighlighted = new List<GameObject>();
	}
	
	public virtual bool Began(CustomTouch TheTouch)
	{
		// The && short-circuits, so RemoveTouch runs only when the phase matches; testing for the
		// wrong phase never consumes the touch.
		return TheTouch.phase == TouchPhase.Began && RemoveTouch(TheTouch);
	}
	
	public virtual bool Moved(CustomTouch TheTouch)
	{
		return TheTouch.phase == TouchPhase.Moved && RemoveTouch(TheTouch);
	}
	
	public virtual bool Stationary(CustomTouch TheTouch)
	{
		return TheTouch.phase == TouchPhase.Stationary && RemoveTouch(TheTouch);
	}
	
	public virtual bool Ended(CustomTouch TheTouch)
	{
		return TheTouch.phase == TouchPhase.Ended && RemoveTouch(TheTouch);
	}
	
	public virtual bool RemoveTouch(CustomTouch TheTouch)
	{
		// A negative fingerId marks a consumed touch, so it is never matched and the method
		// returns false.
		if (TheTouch.fingerId >= 0)
		{
			int num = 0;
			while (num < Touches.Length)
			{
				// Only the first entry with the same fingerId is marked. For example, with Touches
				// fingerIds [0, 3] and TheTouch.fingerId 3, entry 1 becomes -1 and true is
				// returned; a second call with 3 then finds no match and returns false.
				if (TheTouch.fingerId == Touches[num].fingerId)
				{
					Touches[num].fingerId = -1;
					return true;
				}
				num++;
			}
		}
		return false;
	}
}
