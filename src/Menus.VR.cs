using UnityEngine;

public partial class Menus : MonoBehaviour
{
	// VR is on when the scene holds the headset's camera rig. Sets up what VRCreateGUI and the VR
	// branch of LateUpdate use, before the 3D copies are made.
	public virtual void VRSetup()
	{
		GameObject Rig = GameObject.Find("OVRCameraController");
		IsVR = Rig != null && Rig.transform.Find("CameraLeft") != null && Rig.transform.Find("CameraRight") != null;
		if(!IsVR) return;
		OVRCameraController = Rig.transform;
		OVRCameraLeft = Rig.transform.Find("CameraLeft");
		OVRCameraRight = Rig.transform.Find("CameraRight");
		GUICamera = GameObject.Find("GUICamera");
		GUI3D = new GameObject("GUI3D");
		VRTextureShader = new Material(VRTextureShaderString).shader;
		VRTextShader = new Material(VRTextShaderString).shader;
		VRDot = VRQuad("VRDot", null);
		VRCrosshairH = VRTexture();
		VRCrosshairV = VRTexture();
		VRCrosshairParent = new GameObject("VRCrosshair");
		VRCrosshairH1 = VRQuad("VRCrosshairH1", VRCrosshairParent.transform).transform;
		VRCrosshairH2 = VRQuad("VRCrosshairH2", VRCrosshairParent.transform).transform;
		VRCrosshairV1 = VRQuad("VRCrosshairV1", VRCrosshairParent.transform).transform;
		VRCrosshairV2 = VRQuad("VRCrosshairV2", VRCrosshairParent.transform).transform;
		VRPointFont1 = VRText("VRPointFont1");
		VRPointFontShadow1 = VRText("VRPointFontShadow1");
		VRPointFont2 = VRText("VRPointFont2");
		VRPointFontShadow2 = VRText("VRPointFontShadow2");
		VRGunsReloadShoot = VRQuad("VRGunsReloadShoot", null).transform;
		VRGunsReloadLookDown = VRQuad("VRGunsReloadLookDown", null).transform;
		VRGunsReloadShoot.gameObject.SetActive(false);
		VRGunsReloadLookDown.gameObject.SetActive(false);
		// The guns module's flat crosshair, when the GUI has one.
		GameObject Crosshair = GameObject.Find("GunsCrosshairH1");
		GunsModulePresent = Crosshair != null;
		if(GunsModulePresent) GunsCrosshairH1 = Crosshair.guiTexture;
	}
	public virtual void VRSetupFade()
	{
		if(!IsVR) return;
		VRFade = VRQuad("VRFade", GUI3D.transform);
		VRFade.renderer.sharedMaterial.renderQueue = 3000 + FadeDepth + 10;
	}
	// A quad without a collider, drawn with the VR texture shader; art that is missing is blank.
	GameObject VRQuad(string Name, Transform Parent)
	{
		GameObject Quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
		Destroy(Quad.collider);
		Quad.name = Name;
		Quad.transform.parent = Parent;
		Quad.renderer.material = new Material(VRTextureShader);
		Quad.renderer.sharedMaterial.mainTexture = VRTexture();
		return Quad;
	}
	static Texture2D VRTexture()
	{
		Texture2D Blank = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		Blank.SetPixel(0, 0, Color.white);
		Blank.Apply();
		return Blank;
	}
	Transform VRText(string Name)
	{
		GameObject Text = new GameObject(Name);
		Text.AddComponent("MeshRenderer");
		((TextMesh)Text.AddComponent("TextMesh")).font = new Font();
		Text.renderer.material = new Material(VRTextShader);
		return Text.transform;
	}
}
