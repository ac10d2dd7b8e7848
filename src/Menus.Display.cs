/*
 * Mirrors a 2D GUITexture/GUIText menu into 3D objects for VR, and drives the loading screen,
 * popups, screen fades and effects audio. VRCreateGUI builds one 3D counterpart per source item
 * under GUI3D while FirstMenuInitialization is set. LateUpdate then copies each source's state
 * every frame, matching items by index, so GUITextures, GUITextureParents and GUITextures3D must
 * line up entry for entry, and the text arrays likewise. The Loading and Popup methods set labels
 * and then call shared helpers (CycleWheel, ShowPopup). PopupWasPressed later reads the
 * PopupInstance that ShowPopup stored. The Fade wrappers restart FadeInOut, and FadeInOut keeps
 * alpha in the 0..0.5 range that LateUpdate doubles for the VR fade quad.
 */
using UnityEngine;
using System.Collections;

public partial class Menus : MonoBehaviour
{
	/// <summary>
	/// Does nothing unless both IsVR and FirstMenuInitialization are true. Textures become a quad,
	/// or the VRDarkCube prefab when IsDarkOrExit is set; text becomes a TextMesh. The result is
	/// placed under GUI3D on layer 7 and appended to GUITexturesArray3D or GUITextsArray3D.
	/// </summary>
	public virtual void VRCreateGUI(GameObject Target,bool IsTexture,bool IsDarkOrExit)
	{
		if(!IsVR) return;
		if(FirstMenuInitialization)
		{
			GameObject QuadDummy;
			TextMesh TM = null;
			if(IsTexture)
			{
				//Billboards
				if(!IsDarkOrExit) QuadDummy = GameObject.CreatePrimitive(PrimitiveType.Quad); else QuadDummy = (GameObject)Instantiate((GameObject)Resources.Load("VR/VRDarkCube",typeof(GameObject)));
				// Removing the built-in collider means the quad can only be hit by the gaze ray in
				// LateUpdate if a box collider is added below.
				Destroy(QuadDummy.collider);

			 
				// Every token after the first that starts with "B" adds a collider and rigidbody,
				// e.g. "Play B" gives one and "Play" alone gives none.
				string[] Splits = Target.name.Split(' ');
				if(Splits.Length>1)//Size 1 is button, others add colliders. Only buttons
				{
					for(int i = 1;i<Splits.Length;i++)
					if(Splits[i].StartsWith("B"))
					{
						BoxCollider BC = (BoxCollider)QuadDummy.AddComponent("BoxCollider");
						BC.center=new Vector3(0,0,0);
						// Matches the unit quad face with almost no depth, so hits land on the
						// visible plane.
						BC.size=new Vector3(1,1,0.000001f);
					
						// Kinematic and gravity-free, so the quad stays where LateUpdate places
						// it.
						Rigidbody RB = (Rigidbody)QuadDummy.AddComponent("Rigidbody");
						RB.isKinematic=true;
						RB.useGravity=false;
					}
				}
			}
			else
			{
				//3D Text
				QuadDummy = new GameObject();
				QuadDummy.AddComponent("MeshRenderer");
				TM = (TextMesh)QuadDummy.AddComponent("TextMesh");
				// Copies the font and anchor from Target's GUIText, so a text Target must carry a
				// guiText component.
				TM.font = Target.guiText.font;
				TM.anchor = Target.guiText.anchor;
			}

			QuadDummy.name = Target.name;
			QuadDummy.layer = 7;//VR Camera Layer
			QuadDummy.transform.parent = GUI3D.transform;
			if(IsTexture)
				QuadDummy.renderer.material = new Material(VRTextureShader); else QuadDummy.renderer.material = new Material(VRTextShader);
			// Derived from the source's local z, e.g. z 5 gives 3000+5+10 = 3015 (fractions
			// truncate), so deeper items draw later in the transparent range.
			QuadDummy.renderer.sharedMaterial.renderQueue = (int)(3000 + Target.transform.localPosition.z + 10);//Always in order
			if(IsTexture)
				GUITexturesArray3D.Add(QuadDummy); else
				{
					// The text shader samples the font atlas, so the font material's texture
					// becomes the main texture.
					QuadDummy.renderer.sharedMaterial.mainTexture = TM.font.material.mainTexture;
					GUITextsArray3D.Add(QuadDummy);
				}
		}
	}
	/// <summary>
	/// Runs only in VR and after this frame's Update calls. It syncs every 2D item to its 3D copy,
	/// then places the fade quad, gaze dot, gun crosshair, rising point labels and reload prompts.
	/// </summary>
	public virtual void LateUpdate()
	{
		if(IsVR)
		{
			if(Input.anyKeyDown) Screen.lockCursor=true;
			GUI3D.SetActive(true);
			// Shows the 3D copies and turns off the 2D GUI camera, so the menu is seen only in 3D.
			GUICamera.SetActive(false);
			OVRCameraController.transform.position = transform.position;//Use this for 3D Menus
			GUI3D.transform.position = transform.position;
			transform.rotation = OVRCameraLeft.rotation;

			const float DefaultGUIScale = 2;
			// Inverse of Settings.Scale: a Scale of 1 gives 2, and a Scale of 2 gives 1.
			float Scaling = DefaultGUIScale/Settings.Scale;

			//Textures
			for(int i=0;i<GUITextures.Length;i++)
			if(GUITextureParents[i].active && GUITextures[i].gameObject.activeInHierarchy)
			{
				if(!GUITextures3D[i].active) GUITextures3D[i].SetActive(true);
				Rect PSize = GUITextures[i].pixelInset;
				// Centers the pixelInset and scales it by 0.001*Scaling, e.g. inset
				// (100,50,200,100) at Scaling 2 gives (0.4,0.2). Depth is VRMenuDistance minus
				// z/20000, so z 10 moves the item 0.0005 nearer.
				GUITextures3D[i].transform.localPosition = (new Vector3(PSize.x,PSize.y,0)+new Vector3(PSize.width,PSize.height,0)*0.5f)*0.001f*Scaling+new Vector3(0,0,VRMenuDistance-(GUITextures[i].transform.localPosition.z/20000));//Distance, reduce depth each time
				Renderer Rend = GUITextures3D[i].renderer;
				Material Mat = GUITextures3D[i].renderer.sharedMaterial;
				if(GUITextures[i].enabled)
				{
					if(!Rend.enabled) Rend.enabled=true;
					Mat.mainTexture = GUITextures[i].texture;
					Mat.color = GUITextures[i].color;
					Color Dummy = Mat.color;
					// Doubles alpha and caps it at 1 (0.3 becomes 0.6, 0.5 becomes 1), which maps
					// the 0..0.5 range FadeInOut uses onto full opacity.
					float FA = Mat.color.a*2.0f;
					if(FA>1.0f) FA = 1.0f;
					Dummy.a = FA;
					Mat.color = Dummy;
					
				}
				else
				{
					if(Rend.enabled) Rend.enabled=false;
				}
				// Full-screen Dark and Light fills get a fixed scale of 2. Other items take their
				// pixel size, e.g. 200x100 at Scaling 2 gives 0.4 x 0.2.
				if(Mat.mainTexture== DarkTexture || Mat.mainTexture== LightTexture)
					GUITextures3D[i].transform.localScale= Vector3.one*DefaultGUIScale;
					else
				GUITextures3D[i].transform.localScale = new Vector3(GUITextures[i].pixelInset.width,GUITextures[i].pixelInset.height,1)*0.001f*Scaling;
				// A missing texture hides the copy even when the 2D item is enabled.
				if(Mat.mainTexture==null)
				Rend.enabled=false;
			}else
			{
				if(GUITextures3D[i].active)
				GUITextures3D[i].SetActive(false);
			}


			//Text
			for(int i=0;i<GUITexts.Length;i++)
			if(GUITextParents[i].active && GUITexts[i].gameObject.activeInHierarchy && GUITexts[i].enabled)
			{
				if(!GUITexts3D[i].active) GUITexts3D[i].SetActive(true);
				GUITexts3D[i].renderer.sharedMaterial.color = GUITexts[i].material.color;
				GUITextsMeshes3D[i].lineSpacing = GUITexts[i].lineSpacing;
				GUITextsMeshes3D[i].text = GUITexts[i].text;
				// Uses pixelOffset rather than an inset center, with the same 0.001*Scaling and
				// depth rule as textures.
				GUITexts3D[i].transform.localPosition = new Vector3(GUITexts[i].pixelOffset.x,GUITexts[i].pixelOffset.y,0)*0.001f*Scaling+new Vector3(0,0,VRMenuDistance-(GUITexts[i].transform.localPosition.z/20000));
				GUITextsMeshes3D[i].fontSize = GUITexts[i].fontSize;
				// Fixed scale; glyph size comes from the fontSize copied just above.
				GUITexts3D[i].transform.localScale = Vector3.one*0.01f*Scaling;
			}else
			{
				if(GUITexts3D[i].active)
				GUITexts3D[i].SetActive(false);
			}
			//Fade
			if(FadeTexture.enabled)
			{
				VRFade.renderer.enabled = true;
				VRFade.transform.localScale = Vector3.one*2;
				VRFade.transform.rotation = transform.rotation;
				// Same depth rule as the other items, and the alpha is doubled in the same way as
				// textures.
				VRFade.transform.localPosition = new Vector3(0,0,VRMenuDistance-(FadeTexture.transform.localPosition.z/20000));//Distance, reduce depth each time
				VRFade.renderer.sharedMaterial.color = FadeTexture.color;
					Color Dummy = VRFade.renderer.sharedMaterial.color;
					float FA = VRFade.renderer.sharedMaterial.color.a*2.0f;
					if(FA>1.0f) FA = 1.0f;
					Dummy.a = FA;
					VRFade.renderer.sharedMaterial.color = Dummy;
			}	else
				VRFade.renderer.enabled = false;

			//Dot Position
			bool HittingMenu = false,HittingButton=false;

			Ray ARay;
			// Origin is midway between the eye cameras. The ray follows the crosshair only with
			// the guns module present, the dot hidden, crosshair H1 shown, a controller in use and
			// gamepad aiming on; otherwise it follows the left eye.
			if(GunsModulePresent && !VRDot.activeInHierarchy && GunsCrosshairH1.enabled && GunsCrosshairH1.gameObject.activeInHierarchy && IsController && VRGamepadAiming) ARay = new Ray((OVRCameraLeft.position+OVRCameraRight.position)/2,VRCrosshairParent.transform.forward); else ARay = new Ray((OVRCameraLeft.position+OVRCameraRight.position)/2,OVRCameraLeft.forward);
			RaycastHit RayHit = new RaycastHit();
			float MaxDistance;
			// With the dot in use, hits beyond 12 units are ignored.
			if(UseVRDot)
			MaxDistance = 12; else
			MaxDistance = Mathf.Infinity;
			if(Physics.Raycast(ARay,out RayHit,MaxDistance))
				{
					// Layer 7 is where VRCreateGUI puts the 3D copies, so only those count as
					// buttons; any other collider counts as a menu hit.
					if(RayHit.collider.gameObject.layer==7) HittingButton = true; else HittingMenu = true;
				}
			// The dot replaces the crosshair whenever UseVRDot is set or a button is under gaze.
			if(UseVRDot || HittingButton)
			{
				VRCrosshairParent.SetActive(false);
				VRDot.SetActive(true);
				// Settings.Scale cancels out: 4*Scale*0.001*(2/Scale) is always 0.008.
				VRDot.transform.localScale = new Vector3(4*Settings.Scale,4*Settings.Scale,1)*0.001f*Scaling;
				VRDot.transform.position = (OVRCameraLeft.position+OVRCameraRight.position)/2;
				VRDot.transform.rotation = transform.rotation;

				if(!HittingButton)
				{
					// Pushes the dot VRMenuDistance ahead, then nudges it up to 30 times by 0.01
					// (0.3 at most) while its world z is short of transform.z+VRMenuDistance.
					VRDot.transform.Translate(new Vector3(0,0,VRMenuDistance));
					for(int i=0;i<30;i++)//Redundancy, only does unfound results
					if(VRDot.transform.position.z < transform.position.z+VRMenuDistance)
						VRDot.transform.Translate(0,0,0.01f);
				}else
					VRDot.transform.position = RayHit.point;//Intersect
				if(HittingButton)
				{
					// Finds the hit object in GUITextures3D by reference; the matching index gives
					// the 2D object passed to HighlightButton.
					LitButton = RayHit.collider.gameObject;
					for(int i=0;i<GUITextures3D.Length;i++)
					if(GUITextures3D[i]==LitButton)
						HighlightButton(GUITextures[i].gameObject);
				}else
					LitButton = null;
			}else
			{
				VRDot.SetActive(false);
				LitButton = null;
			}

			//Aim Crosshair
			if(GunsModulePresent  && !VRDot.activeInHierarchy && GunsCrosshairH1.enabled && GunsCrosshairH1.gameObject.activeInHierarchy)
			{
				float HitDistance = Vector3.Distance(transform.position,RayHit.point);
				VRCrosshairParent.SetActive(true);
				if(!IsController || !VRGamepadAiming)
				{
					VRCrosshairParent.transform.rotation = transform.rotation;
					if(HittingMenu)
					{
						VRCrosshairParent.transform.position = RayHit.point;
						// Scaling the parent by distance keeps the crosshair the same apparent
						// size. Each piece's scale is then multiplied by 2/d^0.2, so at d = 32 the
						// factor is 2/2 = 1.
						VRCrosshairParent.transform.localScale = Vector3.one*HitDistance;
						VRCrosshairH1.transform.localPosition = new Vector3(VRCrosshairH1.transform.localPosition.x,VRCrosshairH1.transform.localPosition.y,0);
						VRCrosshairH2.transform.localPosition = new Vector3(VRCrosshairH2.transform.localPosition.x,VRCrosshairH2.transform.localPosition.y,0);
						VRCrosshairV1.transform.localPosition = new Vector3(VRCrosshairV1.transform.localPosition.x,VRCrosshairV1.transform.localPosition.y,0);
						VRCrosshairV2.transform.localPosition = new Vector3(VRCrosshairV2.transform.localPosition.x,VRCrosshairV2.transform.localPosition.y,0);
						VRCrosshairH1.transform.localScale = 2*VRCrosshairH1.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairH2.transform.localScale = 2*VRCrosshairH2.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairV1.transform.localScale = 2*VRCrosshairV1.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairV2.transform.localScale = 2*VRCrosshairV2.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairH1.renderer.sharedMaterial.mainTexture = VRCrosshairH;
						VRCrosshairH2.renderer.sharedMaterial.mainTexture = VRCrosshairH;
						VRCrosshairV1.renderer.sharedMaterial.mainTexture = VRCrosshairV;
						VRCrosshairV2.renderer.sharedMaterial.mainTexture = VRCrosshairV;
					}
				}else
				{
					VRCrosshairParent.transform.localPosition = Vector3.zero;
					VRCrosshairParent.transform.rotation = transform.rotation;
					// Turns from the head rotation toward last frame's aim by at most 31 degrees,
					// which keeps gamepad aim within 31 degrees of the view.
					VRCrosshairParent.transform.rotation = Quaternion.RotateTowards(transform.rotation,CrosshairRotationLastFrame,31);
					Ray AimRay = new Ray((OVRCameraLeft.position+OVRCameraRight.position)/2,VRCrosshairParent.transform.forward);
					RaycastHit AimRayHit = new RaycastHit();
					// Ignores layer 7 hits, so the aim crosshair does not land on menu buttons.
					if(Physics.Raycast(AimRay,out AimRayHit,Mathf.Infinity) && AimRayHit.collider.gameObject.layer!=7)
					{
						HitDistance = Vector3.Distance(transform.position,AimRayHit.point);
						VRCrosshairParent.transform.localScale = Vector3.one*HitDistance;
						VRCrosshairH1.transform.localPosition = new Vector3(VRCrosshairH1.transform.localPosition.x,VRCrosshairH1.transform.localPosition.y,0);
						VRCrosshairH2.transform.localPosition = new Vector3(VRCrosshairH2.transform.localPosition.x,VRCrosshairH2.transform.localPosition.y,0);
						VRCrosshairV1.transform.localPosition = new Vector3(VRCrosshairV1.transform.localPosition.x,VRCrosshairV1.transform.localPosition.y,0);
						VRCrosshairV2.transform.localPosition = new Vector3(VRCrosshairV2.transform.localPosition.x,VRCrosshairV2.transform.localPosition.y,0);
						// Moves each piece by the offset from the menu origin to the aim hit
						// point.
						VRCrosshairH1.transform.position += (AimRayHit.point-transform.position);
						VRCrosshairH2.transform.position += (AimRayHit.point-transform.position);
						VRCrosshairV1.transform.position += (AimRayHit.point-transform.position);
						VRCrosshairV2.transform.position += (AimRayHit.point-transform.position);
						VRCrosshairH1.transform.localScale = 2*VRCrosshairH1.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairH2.transform.localScale = 2*VRCrosshairH2.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairV1.transform.localScale = 2*VRCrosshairV1.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairV2.transform.localScale = 2*VRCrosshairV2.transform.localScale/Mathf.Pow(HitDistance,0.2f);
						VRCrosshairH1.renderer.sharedMaterial.mainTexture = VRCrosshairH;
						VRCrosshairH2.renderer.sharedMaterial.mainTexture = VRCrosshairH;
						VRCrosshairV1.renderer.sharedMaterial.mainTexture = VRCrosshairV;
						VRCrosshairV2.renderer.sharedMaterial.mainTexture = VRCrosshairV;
					}

					// Squaring the axis loses its sign, so the sign is kept apart. An axis of 0.5
					// gives 0.25*0.7 = 0.175 degrees and -0.5 gives -0.175, which gives finer
					// control near center.
					int Mult1 = 1; if(ControllerAxis(3)<0) Mult1 = -1;
					int Mult2 = 1; if(ControllerAxis(2)<0) Mult2 = -1;
					CrosshairRotationLastFrame = VRCrosshairParent.transform.rotation*Quaternion.Euler(new Vector3(Mathf.Pow(ControllerAxis(3),2)*Mult1*0.7f,Mathf.Pow(ControllerAxis(2),2)*Mult2*0.7f,0));
					// Faces the first ray's hit point; next frame starts again from
					// CrosshairRotationLastFrame.
					VRCrosshairParent.transform.LookAt(RayHit.point,transform.up);
				}
			}

			//Points Congratulation
			VRPointFont1.transform.position = VRPointFontPosition1;
			// The labels and their shadows share stored positions, which rise 3.5 units per second
			// after placement.
			VRPointFontShadow1.transform.position = VRPointFontPosition1;
			VRPointFont2.transform.position = VRPointFontPosition2;
			VRPointFontShadow2.transform.position = VRPointFontPosition2;
			VRPointFontPosition1.y += Time.deltaTime*3.5f;
			VRPointFontPosition2.y += Time.deltaTime*3.5f;
			// Scale grows with distance to keep apparent size, e.g. 10 units at Scaling 2 gives
			// 0.2.
			VRPointFont1.transform.localScale = Vector3.one*Vector3.Distance(transform.position,VRPointFontPosition1)*0.01f*Scaling;
			VRPointFontShadow1.transform.localScale = Vector3.one*Vector3.Distance(transform.position,VRPointFontPosition1)*0.01f*Scaling;
			VRPointFont2.transform.localScale = Vector3.one*Vector3.Distance(transform.position,VRPointFontPosition2)*0.01f*Scaling;
			VRPointFontShadow2.transform.localScale = Vector3.one*Vector3.Distance(transform.position,VRPointFontPosition2)*0.01f*Scaling;

			//GunsReload
			if(VRGunsReloadShoot.gameObject.activeInHierarchy)
			{
				// Only one prompt is updated, the shoot prompt taking precedence; it sits at the
				// first ray's hit point and faces the view.
				VRGunsReloadShoot.transform.position = RayHit.point;
				VRGunsReloadShoot.transform.rotation = transform.rotation;
				VRGunsReloadShoot.transform.localScale = 1.3f*VRGunsReloadShoot.transform.localScale*Mathf.Pow(Vector3.Distance(transform.position,RayHit.point),1);
			}else if(VRGunsReloadLookDown.gameObject.activeInHierarchy)
			{
				VRGunsReloadLookDown.transform.position = RayHit.point;
				VRGunsReloadLookDown.transform.rotation = transform.rotation;
				VRGunsReloadLookDown.transform.localScale = 1.3f*VRGunsReloadLookDown.transform.localScale*Mathf.Pow(Vector3.Distance(transform.position,RayHit.point),1);
			}

		}
	}
	//Loading
	public virtual void InitializeLoading()
	{
		// Without a Loading menu parent these fields stay unset, and the Loading methods below use
		// them.
		if(MenuParentExists("Loading"))
		{
			LoadingMenu = Get("Loading").gameObject;
			LoadingWheel = Get("LoadingWheel").guiTexture;
			LoadingText = Get("LoadingText").guiText;
			LoadingMatchText = Get("LoadingMatchText").guiText;
			LoadingExitButton = GUI.transform.Find("Loading").Find("EXIT").gameObject;
			LoadingDarkButton = GUI.transform.Find("Loading").Find("DARK").gameObject;
		}
	}
	/// <summary>
	/// The Loading variants differ only in which of the EXIT and DARK buttons they show. Each
	/// uppercases the text and starts another CycleWheel.
	/// </summary>
	public virtual void Loading(string TheText)
	{
		LoadingExitButton.SetActive(false);
		LoadingDarkButton.SetActive(false);
		LoadingText.text = TheText.ToUpper();
		StartCoroutine(CycleWheel());
	}
	public virtual void LoadingDark(string TheText)
	{
		LoadingExitButton.SetActive(false);
		LoadingDarkButton.SetActive(true);
		LoadingText.text = TheText.ToUpper();
		StartCoroutine(CycleWheel());
	}
	public virtual void LoadingExit(string TheText)
	{
		LoadingExitButton.SetActive(true);
		LoadingDarkButton.SetActive(false);
		LoadingText.text = TheText.ToUpper();
		StartCoroutine(CycleWheel());
	}
	/// <summary>
	/// Also fills LoadingMatchText; the other variants leave it unchanged.
	/// </summary>
	public virtual void LoadingExit(string TheText,string MatchText)
	{
		LoadingExitButton.SetActive(true);
		LoadingDarkButton.SetActive(false);
		LoadingText.text = TheText.ToUpper();
		LoadingMatchText.text = MatchText.ToUpper();
		StartCoroutine(CycleWheel());
	}
	public virtual IEnumerator CycleWheel()
	{
		// Shows the Loading menu, then pulses the wheel and text until the menu goes inactive.
		Sho("Loading");
		float Counter=0;
		while(LoadingMenu.activeInHierarchy)
		{
			Counter += Time.deltaTime*4;
			// Counter gains 4 per second, so ColValue swings 0.25..0.75 and the text gets
			// 0.55..1.05.
			float ColValue = 0.5f+Mathf.Sin(Counter)*0.25f;
			LoadingWheel.color = new Color(ColValue,ColValue,ColValue,0.5f);
			LoadingText.material.color = new Color(ColValue+0.3f,ColValue+0.3f,ColValue+0.3f,0.75f);
			yield return null;
		}
	}
	//Popup
	public virtual void InitializePopup()
	{
		PopupImage = Get("PopupImage").guiTexture;
		PopupHeadText = Get("PopupHeadText").guiText;
		PopupText = Get("PopupText").guiText;
		Popup1Text = Get("Popup1Text").guiText;//Button Text
		PopupTwo1Text = Get("PopupTwo1Text").guiText;//Button Text
		PopupTwo2Text = Get("PopupTwo2Text").guiText;//Button Text
		// May come back null; ShowPopup checks before using it.
		PopupShareHolder = GameObject.Find("PopupShare");
	}
	public virtual void Popup(string TheHeadText,string TheText)
	{
		// PopupType records the variant; ShowPopup keeps the share holder visible only for type 3.
		PopupType = 0;
		ShoRec("PopupZero");
		ShowPopup(TheHeadText,TheText,string.Empty,false);
	}
	public virtual void Popup1(string TheHeadText,string TheText,string Instance)
	{
		PopupType = 1;
		ShoRec("PopupOne");
		Popup1Text.text = Loc.L("OK").ToUpper();//Get Localized Version
		ShowPopup(TheHeadText,TheText,Instance,false);
	}
	public virtual void Popup1(string TheHeadText,string TheText,string Instance,string ButtonOne)
	{
		PopupType = 1;
		ShoRec("PopupOne");
		Popup1Text.text = ButtonOne.ToUpper();
		ShowPopup(TheHeadText,TheText,Instance,false);
	}
	public virtual void Popup2(string TheHeadText,string TheText,string Instance)
	{
		PopupType = 2;
		ShoRec("PopupTwo");
		PopupTwo1Text.text = Loc.L("Yes").ToUpper();//Get Localized Version
		PopupTwo2Text.text = Loc.L("No").ToUpper();//Get Localized Version
		ShowPopup(TheHeadText,TheText,Instance,false);
	}
	public virtual void Popup2(string TheHeadText,string TheText,string Instance,string ButtonOne,string ButtonTwo)
	{
		PopupType = 2;
		ShoRec("PopupTwo");
		PopupTwo1Text.text = ButtonOne.ToUpper();
		PopupTwo2Text.text = ButtonTwo.ToUpper();
		ShowPopup(TheHeadText,TheText,Instance,false);
	}
	//Popup Share
	public virtual void PopupShare(string TheHeadText,string TheText,string Instance)
	{
		PopupType = 3;
		ShoRec("PopupShare");
		ShowPopup(TheHeadText,TheText,Instance,false);
	}
	//General
	public virtual void ShowPopup(string TheHeadText,string TheText,string Instance,bool DontBreakText)
	{
		// Runs before Sho, so a non-share popup never shows the share holder.
		if(PopupType!=3 && PopupShareHolder!=null) PopupShareHolder.SetActive(false);
		// Stored so PopupWasPressed can choose an action when a button is pressed.
		PopupInstance = Instance;
		// Breaks at PopupBreakLength unless DontBreakText is set; every caller here passes false.
		if(!DontBreakText)TheText = BreakText(TheText,PopupBreakLength);
		Sho("Popup");
		PopupHeadText.text = TheHeadText.ToUpper();
		PopupText.text = TheText.ToUpper();
		// Plays through EffectsSource, so InitializeAudio must have run before any popup with a
		// BackSound.
		if(BackSound!=null)
		{
			EffectsSource.clip = BackSound;
			EffectsSource.volume = BackVolume;
			EffectsSource.Play();
		}
	}
	/// <summary>
	/// Dispatches on the pressed button's name, with PopupInstance picking the action. Every known
	/// name hides the popup, and unknown names do nothing.
	/// </summary>
	public virtual void PopupWasPressed(string Name)
	{
		if(Name=="PopupTwo1")
		{//Popups with Two
			if(PopupInstance=="UnlockNotEnough") SendMessage("ShowStore");//If not enough monster money, show store to get more
			else if(PopupInstance=="Rate")//Rate App
			{
				Flurry("RateApp,Rated,Yes");
				// The Google storefront gets its own link; any other storefront uses
				// GenerateAmazonLink.
				if(AndroidStorefront()==AndroidStorefronts.Google) Application.OpenURL(GenerateGoogleLink(App.BundleID)); else Application.OpenURL(GenerateAmazonLink(App.BundleID));//Take into App Store Appropriately
			}
			HidRec("Popup");
		}else if(Name=="PopupTwo2")
		{//Popups with Two
			if(PopupInstance=="Rate") Flurry("RateApp,Rated,No");
			HidRec("Popup");
		}else if(Name=="Popup1")//Popup
		{//Popup with Just One
			HidRec("Popup");
		}else if(Name=="PopupShareFacebook")//Popup Share
		{
			HidRec("Popup");
		}else if(Name=="PopupShareTwitter")//Popup Share
		{
			HidRec("Popup");
		}
	}
	public virtual void RateApp()
	{
		// Instance "Rate" ties this popup to the Rate branches in PopupWasPressed; the first
		// button is PopupTwo1.
		Menu.Popup2(Loc.L("RateHead"),Loc.L("RateBody"),"Rate",Loc.L("Rate"),Loc.L("No"));//Rate App
	}
	//Fade
	public virtual void InitializeFade()
	{
		GameObject FadeQuad = new GameObject("Fade");
		FadeQuad.layer = GUI.layer;
		FadeQuad.transform.position = new Vector3(0,0,FadeDepth);
		FadeQuad.transform.localScale = new Vector3(0,0,1);//W and H get set in Start from Screen
		FadeQuad.transform.parent = GUI.transform;
		FadeTexture = (GUITexture)FadeQuad.AddComponent("GUITexture");
		// Covers the screen size at the moment of this call.
		FadeTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		FadeTexture.texture = DarkTexture;

		//VR
		VRSetupFade();

		//Fade Texture (Could replace the dark texture)
		LightTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		// A 1x1 white pixel for FadeLight; Apply uploads it.
		LightTexture.SetPixel(0,0, Color.white);
        LightTexture.Apply();
	}
	/// <summary>
	/// The four Fade wrappers choose the dark or light texture and a speed (0.4 per second by
	/// default), then wait on a fresh FadeInOut. FadeInOut is started by name so the name-based
	/// StopCoroutine can end one still running.
	/// </summary>
	public virtual IEnumerator Fade(float TargetAlpha)
	{
			FadeTexture.texture = DarkTexture;
			FadeSpeed=0.4f;
			StopCoroutine("FadeInOut");
			yield return StartCoroutine("FadeInOut",TargetAlpha);
	}
	public virtual IEnumerator Fade(float TargetAlpha,float Speed)
	{
			FadeTexture.texture = DarkTexture;
			FadeSpeed=Speed;
			StopCoroutine("FadeInOut");
			yield return StartCoroutine("FadeInOut",TargetAlpha);
	}
	public virtual IEnumerator FadeLight(float TargetAlpha)
	{
			FadeTexture.texture=LightTexture;
			FadeSpeed=0.4f;
			StopCoroutine("FadeInOut");
			yield return StartCoroutine("FadeInOut",TargetAlpha);
	}	
	public virtual IEnumerator FadeLight(float TargetAlpha,float Speed)
	{
			FadeTexture.texture=LightTexture;
			FadeSpeed=Speed;
			StopCoroutine("FadeInOut");
			yield return StartCoroutine("FadeInOut",TargetAlpha);
	}
	/// <summary>
	/// Steps alpha toward the target at FadeSpeed per second but shows it clamped to 0..0.5. From 0
	/// toward 1 at 0.4 takes 2.5 seconds, with the visible alpha reaching 0.5 after 1.25 seconds.
	/// </summary>
	public virtual  IEnumerator FadeInOut(float TargetAlpha)
	{
		// Passes the chosen texture to the VR fade quad that LateUpdate positions.
		if(IsVR) VRFade.renderer.sharedMaterial.mainTexture = FadeTexture.texture;
		float CurrentAlpha = FadeTexture.color.a;
		FadeTexture.enabled = true;
		// IsFadingOut is raised only while alpha rises and is cleared at the end.
		if(TargetAlpha>CurrentAlpha) IsFadingOut = true;//True Fade Out
		while(CurrentAlpha>TargetAlpha)
		{
			CurrentAlpha -= FadeSpeed*Time.deltaTime;
			FadeTexture.color=new Color(FadeTexture.color.r,FadeTexture.color.g,FadeTexture.color.b,Mathf.Clamp(CurrentAlpha,0,0.5f));
			yield return null;
		}
		while(CurrentAlpha<TargetAlpha)
		{
			CurrentAlpha += FadeSpeed*Time.deltaTime;
			FadeTexture.color=new Color(FadeTexture.color.r,FadeTexture.color.g,FadeTexture.color.b,Mathf.Clamp(CurrentAlpha,0,0.5f));
			yield return null;
		}
		// Only an exact target of 0 disables the fade texture.
		if(TargetAlpha==0)FadeTexture.enabled = false;
		IsFadingOut=false;
	}
	//Audio
	public virtual void InitializeAudio()
	{
		// The effects source is added at runtime, and a saved Mute flag sets the global listener
		// volume to 0.
		EffectsSource = gameObject.AddComponent("AudioSource") as AudioSource;
		Mute = Saver.GetBoolean("Mute");
		if(Mute) AudioListener.volume=0;
	}
}
