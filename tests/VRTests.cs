/*
 * Builds the scene with VR on and checks the 3D copies made under GUI3D for each flat GUITexture
 * or GUIText. The checks cover layer 7, shared font textures, colliders only on buttons, position,
 * scale, colour and render queue taken from the flat element, alpha doubled up to one, gaze
 * highlighting with taps, and that none of this exists without VR. Find and Copy match objects by
 * the first space-separated word of their names. Copy searches only the direct children of GUI3D.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VRTests
{
	/// <summary>
	/// Returns null when nothing matches, which the non-VR test relies on.
	/// </summary>
	static GameObject Find(string Name) { return GameObject.Scene.FirstOrDefault(g => g.name.Split(' ')[0] == Name); }
	/// <summary>
	/// First throws when no child matches, so a missing copy fails the test.
	/// </summary>
	static GameObject Copy(string Name) { return Find("GUI3D").transform.Cast<Transform>().Select(t => t.gameObject).First(g => g.name.Split(' ')[0] == Name.Split(' ')[0]); }

	[Fact]
	public void EveryFlatElementGetsItsCopyUnderGUI3D()
	{
		World.Start(VR: true);
		Assert.True(Menus.IsVR);
		Assert.False(Find("GUICamera").activeSelf);
		// Fade gets no copy here. Its VR counterpart, VRFade, is checked in later tests.
		foreach (GameObject Flat in GameObject.Scene.Where(g => (g.guiTexture != null || g.guiText != null) && g.name != "Fade").ToList())
		{
			GameObject C = Copy(Flat.name);
			Assert.Equal(7, C.layer);
			// A text copy uses the same texture as the flat text's font material.
			if (Flat.guiText != null) Assert.Same(Flat.guiText.font.material.mainTexture, C.renderer.sharedMaterial.mainTexture);
		}
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void OnlyButtonCopiesGetAKinematicCollider()
	{
		World.Start(VR: true);
		foreach (Transform C in Find("GUI3D").transform)
		{
			bool Button = Menus.IsButtonName(C.name);
			// A copy has a collider exactly when IsButtonName accepts its name, and a button's
			// rigidbody must be kinematic. The name is passed as the failure message.
			Assert.True(Button == (C.GetComponent<Collider>() != null), C.name);
			if (Button) Assert.True(C.GetComponent<Rigidbody>().isKinematic);
		}
		Assert.Null(Copy("LoadingDark").collider);
		Assert.NotNull(Copy("EXIT").collider);
	}

	[Fact]
	public void ShownElementsAreCopiedEachFrameAndHiddenOnesHidden()
	{
		World.Start(VR: true);
		World.Line("send RateApp");
		GUITexture Flat = World.Menu.Get("PopupImage").guiTexture;
		GameObject C = Copy("PopupImage");
		Rect r = Flat.pixelInset;
		// S turns pixels into units. Position is the centre of the pixel inset times S, and depth
		// is 0.9 minus z/20000. With Scale 1, a 100-pixel-wide inset gives a copy 0.2 wide. The
		// render queue is 3010 plus z, truncated.
		float S = 0.002f / Settings.Scale, Z = Flat.transform.localPosition.z;
		Assert.True(C.activeInHierarchy && C.renderer.enabled);
		Assert.Equal(new Vector3((r.x + r.width / 2) * S, (r.y + r.height / 2) * S, 0.9f - Z / 20000), C.transform.localPosition);
		Assert.Equal(new Vector3(r.width * S, r.height * S, S), C.transform.localScale);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), C.renderer.sharedMaterial.color);
		Assert.Equal((int)(3010 + Z), C.renderer.sharedMaterial.renderQueue);
		Assert.Equal("RATE", Copy("PopupTwo1Text").GetComponent<TextMesh>().text);
		// Hidden flat elements have inactive copies. VRFade shows at start and is off after four
		// seconds.
		Assert.False(Copy("Popup1").activeSelf);
		Assert.False(Copy("LoginSubmit").activeSelf);
		Assert.True(Find("VRFade").renderer.enabled);
		World.Line("wait 4");
		Assert.False(Find("VRFade").renderer.enabled);
	}

	[Fact]
	public void AlphaIsDoubledUpToOne()
	{
		World.Start(VR: true);
		World.Line("send RateApp");
		World.Line("wait 4");
		foreach (float a in new[] { 0.3f, 0.7f })
		{
			// The flat image and the enabled Fade get alpha a. After a short wait both copies show
			// 2a capped at 1: 0.3 gives 0.6, and 0.7 gives 1.
			World.Menu.Get("PopupImage").guiTexture.color = new Color(1, 1, 1, a);
			Find("Fade").guiTexture.enabled = true;
			Find("Fade").guiTexture.color = new Color(0, 0, 0, a);
			World.Line("wait 0.01");
			Assert.Equal(a < 0.5f ? 0.6f : 1f, Copy("PopupImage").renderer.sharedMaterial.color.a, 4);
			Assert.Equal(a < 0.5f ? 0.6f : 1f, Find("VRFade").renderer.sharedMaterial.color.a, 4);
		}
	}

	[Fact]
	public void LookingAtAButtonLightsItAndATapPressesIt()
	{
		World.Start(VR: true);
		World.Line("send RateApp");
		// The look line moves VRDot onto the button copy and raises the flat button's red channel
		// from 0.5 to 0.75. Looking away restores 0.5. A tap there keeps the popup open, while a
		// tap on PopupTwo2 closes it and logs the analytics line.
		World.Line("look PopupTwo2");
		Assert.True(Vector3.Distance(Copy("PopupTwo2").transform.position, Find("VRDot").transform.position) < 0.001f);
		Assert.Equal(0.75f, World.Menu.Get("PopupTwo2").guiTexture.color.r);
		World.Line("look PopupImage");
		World.Line("tap");
		Assert.True(World.Shown("Popup"));
		Assert.Equal(0.5f, World.Menu.Get("PopupTwo2").guiTexture.color.r);
		World.Line("look PopupTwo2");
		World.Line("tap");
		Assert.False(World.Shown("Popup"));
		Assert.Contains("Analytics: RateApp,Rated,No", Engine.Log);
	}

	[Fact]
	public void WithoutVRNothingIsCreated()
	{
		// Without VR there is no GUI3D and no VRDot, GUICamera stays active, and no object is on
		// layer 7.
		World.Start();
		World.Line("send RateApp");
		Assert.False(Menus.IsVR);
		Assert.Null(Find("GUI3D"));
		Assert.Null(Find("VRDot"));
		Assert.True(Find("GUICamera").activeSelf);
		Assert.DoesNotContain(GameObject.Scene, g => g.layer == 7);
	}
}
