// Stand-in for the headset (a device): its camera rig, transforms only, and the wearer's turn of
// the head toward a point.
using UnityEngine;

public static class Headset
{
	public static GameObject Build()
	{
		GameObject Rig = new GameObject("OVRCameraController");
		Eye(Rig, "CameraLeft", -0.032f);
		Eye(Rig, "CameraRight", 0.032f);
		return Rig;
	}
	static void Eye(GameObject Rig, string Name, float X)
	{
		GameObject Eye = new GameObject(Name);
		Eye.transform.parent = Rig.transform;
		Eye.transform.localPosition = new Vector3(X, 0, 0);
	}
	// Turns the head (both eyes) so that the point between the eyes looks at Target.
	public static void LookAt(Vector3 Target)
	{
		Transform Rig = GameObject.Find("OVRCameraController").transform;
		Transform Left = Rig.Find("CameraLeft"), Right = Rig.Find("CameraRight");
		Quaternion Look = Quaternion.LookRotation(Target - (Left.position + Right.position) / 2, Vector3.up);
		Left.rotation = Look;
		Right.rotation = Look;
	}
}
