/*
 * Builds a record of the GUI's menu tree once, then shows and hides its elements by the first
 * token of their names and turns touches, the mouse and VR gaze into button presses.
 * InitializeMenus walks every menu under GUI and fills parallel arrays: the same index in
 * Children, Parents and OriginalState describes one element, GUITextures lines up with
 * GUITextureParents, and FlatButton relies on GUITextures3D sharing the indexes of GUITextures.
 * Get, Sho, ButtonAt and PressButton all read these arrays, so InitializeMenus has to have run
 * first. Update tracks one finger from a press on a button to its release, and a press sends a
 * message named after the button's menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

public partial class Menus : MonoBehaviour
{
	//Menus
	public virtual IEnumerator InitializeMenus()
	{
		DarkTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		DarkTexture.SetPixel(0, 0, Color.black);
		DarkTexture.Apply();
		// VRSetup comes before the walk so that IsVR and GUI3D are ready when RecordElement calls
		// VRCreateGUI.
		VRSetup();
		MenusArray = new Array(); ChildrenArray = new Array(); ParentsArray = new Array(); ButtonsArray = new Array();
		GUITexturesArray = new Array(); GUITextsArray = new Array(); GUITexturesArray3D = new Array(); GUITextsArray3D = new Array();
		Array States = new Array(), TextureParents = new Array(), TextParents = new Array();
		// Each direct child of GUI is a menu, and every element at any depth below it is recorded
		// with that menu as its parent.
		foreach(Transform TheMenu in GUI.transform)
		{
			MenusArray.Add(TheMenu.gameObject);
			RecordElement(TheMenu, TheMenu.gameObject, States, TextureParents, TextParents);
		}
		MenuObjects = (GameObject[])MenusArray.ToBuiltin(typeof(GameObject));
		Children = (GameObject[])ChildrenArray.ToBuiltin(typeof(GameObject));
		Parents = (GameObject[])ParentsArray.ToBuiltin(typeof(GameObject));
		Buttons = (GameObject[])ButtonsArray.ToBuiltin(typeof(GameObject));
		OriginalState = (bool[])States.ToBuiltin(typeof(bool));
		GUITextures = (GUITexture[])GUITexturesArray.ToBuiltin(typeof(GUITexture));
		GUITexts = (GUIText[])GUITextsArray.ToBuiltin(typeof(GUIText));
		GUITextureParents = (GameObject[])TextureParents.ToBuiltin(typeof(GameObject));
		GUITextParents = (GameObject[])TextParents.ToBuiltin(typeof(GameObject));
		GUITextures3D = (GameObject[])GUITexturesArray3D.ToBuiltin(typeof(GameObject));
		GUITexts3D = (GameObject[])GUITextsArray3D.ToBuiltin(typeof(GameObject));
		GUITextsMeshes3D = new TextMesh[GUITexts3D.Length];
		for(int i = 0; i < GUITexts3D.Length; i++) GUITextsMeshes3D[i] = GUITexts3D[i].GetComponent<TextMesh>();
		FirstMenuInitialization = false;
		// The other initializers find their objects while the menus are still shown.
		yield return null;
		// Only the menus themselves are hidden; their elements keep their own flags, which Sho
		// later restores.
		foreach(GameObject TheMenu in MenuObjects) TheMenu.SetActive(false);
	}
	void RecordElement(Transform Element, GameObject TheMenu, Array States, Array TextureParents, Array TextParents)
	{
		GameObject E = Element.gameObject;
		ChildrenArray.Add(E);
		ParentsArray.Add(TheMenu);
		// activeSelf keeps the element's own flag as laid out, not its visibility, so a hidden
		// holder such as PopupOne records false while its children record true.
		States.Add(E.activeSelf);
		if(IsButtonName(E.name)) ButtonsArray.Add(E);
		if(E.guiTexture != null)
		{
			GUITexturesArray.Add(E.guiTexture);
			TextureParents.Add(TheMenu);
			VRCreateGUI(E, true, Element.parent.name == "DARK" || Element.parent.name == "EXIT");
		}
		if(E.guiText != null)
		{
			GUITextsArray.Add(E.guiText);
			TextParents.Add(TheMenu);
			VRCreateGUI(E, false, false);
		}
		// Recursion is depth-first with the parent first, so Children is in pre-order and Get
		// returns the first match in that order.
		foreach(Transform Child in Element) RecordElement(Child, TheMenu, States, TextureParents, TextParents);
	}
	// A later name token that starts with "B" marks a button.
	public static bool IsButtonName(string Name)
	{
		string[] Splits = Name.Split(' ');
		// The first token is skipped, so "Popup1 B Close" is a button, while "LoadingWheel" and a
		// bare "B" are not.
		for(int i = 1; i < Splits.Length; i++) if(Splits[i].StartsWith("B")) return true;
		return false;
	}
	public virtual GameObject Get(string Name)
	{
		// A name that is not found gives null, and Sho, Hid, ShoRec and HidRec then throw on it.
		for(int i = 0; i < Children.Length; i++) if(Children[i].name.Split(' ')[0] == Name) return Children[i];
		return null;
	}
	public virtual bool MenuParentExists(string Name)
	{
		return GUI.transform.Find(Name) != null;
	}
	// Shows the element and those below it that were shown as laid out; it hides nothing.
	public virtual void Sho(string Name)
	{
		GameObject Target = Get(Name);
		Target.SetActive(true);
		for(int i = 0; i < Children.Length; i++)
			if(OriginalState[i] && IsBelow(Children[i].transform, Target.transform)) Children[i].SetActive(true);
	}
	public virtual void Hid(string Name)
	{
		Get(Name).SetActive(false);
	}
	public virtual void ShoRec(string Name)
	{
		// Unlike Sho, this ignores the recorded states and turns on everything below.
		SetActiveRec(Get(Name).transform, true);
	}
	public virtual void HidRec(string Name)
	{
		SetActiveRec(Get(Name).transform, false);
	}
	static bool IsBelow(Transform Element, Transform Above)
	{
		// The walk starts at the parent, so an element is not below itself.
		for(Transform T = Element.parent; T != null; T = T.parent) if(T == Above) return true;
		return false;
	}
	static void SetActiveRec(Transform Element, bool Active)
	{
		Element.gameObject.SetActive(Active);
		foreach(Transform Child in Element) SetActiveRec(Child, Active);
	}
	// Touches and presses
	public virtual void Update()
	{
		// Reset every frame, so SelectedButton names only a button pressed in this frame.
		SelectedButton = string.Empty;
		List<CustomTouch> FrameTouches = new List<CustomTouch>();
		foreach(Touch T in Input.touches) FrameTouches.Add(new CustomTouch(T.phase, T.fingerId, T.position));
		// The mouse is a touch of its own finger.
		const int MouseFinger = 100;
		// Mouse down gives Began; a held button gives Stationary when the mouse has not moved
		// since the last frame, else Moved; the release gives one Ended.
		if(Input.GetMouseButtonDown(0)) { MouseTouched = true; FrameTouches.Add(new CustomTouch(TouchPhase.Began, MouseFinger, Input.mousePosition)); }
		else if(MouseTouched && Input.GetMouseButton(0)) FrameTouches.Add(new CustomTouch(Vector3.Distance(Input.mousePosition, MousePositionLastFrame) == 0 ? TouchPhase.Stationary : TouchPhase.Moved, MouseFinger, Input.mousePosition));
		else if(MouseTouched) { MouseTouched = false; FrameTouches.Add(new CustomTouch(TouchPhase.Ended, MouseFinger, Input.mousePosition)); }
		MousePositionLastFrame = Input.mousePosition;
		Touches = FrameTouches.ToArray();
		if(GUI == null) return;
		// In VR the highlight is cleared once nothing is lit and no finger is held on a button.
		if(IsVR && LitButton == null && TouchOnMenuButton < 0) HighlightButton(null);
		foreach(CustomTouch T in Touches)
		{
			if(IsVR)
			{
				GameObject Lit = FlatButton(LitButton);
				// In VR the touch's position is ignored: an ending touch presses the flat button
				// whose 3D copy is lit.
				if(T.phase == TouchPhase.Ended && Lit != null && Ended(T)) PressButton(Lit);
			}
			else if(T.phase == TouchPhase.Began)
			{
				GameObject Button = ButtonAt(T.position);
				// Only a touch that begins on a button is followed, by its finger id.
				if(Button != null) { HighlightButton(Button); TouchOnMenuButton = T.fingerId; }
			}
			else if(T.phase == TouchPhase.Ended && T.fingerId == TouchOnMenuButton)
			{
				TouchOnMenuButton = -1;
				GameObject Button = ButtonAt(T.position);
				// A press needs the button under the finger at release to be the one highlighted
				// at the start, so sliding off cancels it; either way the highlight is cleared.
				if(Button != null && Button == HighlightedButton && Ended(T)) PressButton(Button);
				HighlightButton(null);
			}
		}
	}
	GameObject ButtonAt(Vector2 Position)
	{
		foreach(GameObject Button in Buttons)
			if(Button.activeInHierarchy && Button.guiTexture != null && Button.guiTexture.HitTest(Position)) return Button;
		return null;
	}
	// The flat button whose 3D copy is the given one.
	GameObject FlatButton(GameObject Copy)
	{
		// The index found in GUITextures3D is used to read GUITextures.
		for(int i = 0; Copy != null && i < GUITextures3D.Length; i++) if(GUITextures3D[i] == Copy) return GUITextures[i].gameObject;
		return null;
	}
	void PressButton(GameObject Button)
	{
		string Name = Button.name.Split(' ')[0];
		SelectedButton = Name;
		if(TapSound != null)
		{
			EffectsSource.clip = TapSound;
			EffectsSource.volume = TapVolume;
			EffectsSource.Play();
		}
		// The message is named after the button's menu: "GameOverRematch B" under GameOver sends
		// GameOverWasPressed with "GameOverRematch". Without a receiver, nothing happens.
		SendMessage(Parents[System.Array.IndexOf(Children, Button)].name + "WasPressed", Name, SendMessageOptions.DontRequireReceiver);
	}
	// Brightens the button and restores the one before.
	public virtual void HighlightButton(GameObject Button)
	{
		// Returning early keeps the brightened colour from being saved as the original.
		if(Button == HighlightedButton) return;
		if(HighlightedButton != null && HighlightedButton.guiTexture != null) HighlightedButton.guiTexture.color = HighlightedButtonOriginalColor;
		HighlightedButton = Button;
		if(Button != null && Button.guiTexture != null)
		{
			Color C = HighlightedButtonOriginalColor = Button.guiTexture.color;
			// Each channel gains 0.25, capped at 1, so 0.5 becomes 0.75 and 0.9 becomes 1; alpha
			// is kept.
			Button.guiTexture.color = new Color(Mathf.Min(C.r + 0.25f, 1), Mathf.Min(C.g + 0.25f, 1), Mathf.Min(C.b + 0.25f, 1), C.a);
		}
	}
	public virtual IEnumerator CheckController()
	{
		while(true)
		{
			IsController = false;
			// Any non-empty joystick name counts as a controller; this is checked once a second.
			foreach(string Name in Input.GetJoystickNames()) if(Name != string.Empty) IsController = true;
			yield return new WaitForSeconds(1);
		}
	}
	public virtual float ControllerAxis(int Axis)
	{
		return Input.GetAxis("Joystick Axis " + Axis);
	}
	// Wraps at word boundaries so that no line passes Length (a longer word keeps a line of its own).
	public virtual string BreakText(string Text, int Length)
	{
		List<string> Lines = new List<string>();
		foreach(string Paragraph in Text.Split('\n'))
		{
			string Line = string.Empty;
			foreach(string Word in Paragraph.Split(' '))
			{
				// BreakText("aa bb cc", 5): "aa bb" has exactly 5 characters and stays together,
				// then "cc" would make 8, so the result is "aa bb\ncc".
				if(Line != string.Empty && Line.Length + 1 + Word.Length > Length) { Lines.Add(Line); Line = Word; }
				else Line = Line == string.Empty ? Word : Line + " " + Word;
			}
			Lines.Add(Line);
		}
		return string.Join("\n", Lines.ToArray());
	}
	// Receiver of StartMatch's BeginGame.
	public virtual void BeginGame(int Mode)
	{
		StartCoroutine(LoadGame(Mode));
	}
}
