// Stand-in for the game engine (UnityEngine 4.x), which cannot be had here: transforms, the flat GUI
// elements, renderers, colliders, materials, fonts and audio that the project calls. Nothing is
// drawn or heard; each keeps the state that the code sets and reads. Written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 }
	public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter, LowerLeft, LowerCenter }

	public class Transform : Component, IEnumerable
	{
		Transform Parent;
		List<Transform> Children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }
		/// <summary>
		/// Matches only direct children by exact name, where the engine's Find also takes a path
		/// such as "a/b".
		/// </summary>
		public Transform Find(string Name) { return Children.FirstOrDefault(c => c.name == Name); }

		// A new parent keeps the world position, rotation and scale, as the engine does.
		public Transform parent
		{
			get { return Parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (Parent != null) Parent.Children.Remove(this);
				Parent = value;
				if (Parent != null) Parent.Children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = Parent == null ? Vector3.one : Parent.lossyScale;
				localScale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
			}
		}
		public Vector3 lossyScale { get { return Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return Parent == null ? localPosition : Parent.TransformPoint(localPosition); }
			set { localPosition = Parent == null ? value : Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
			set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 Target, Vector3 Up) { if ((Target - position).magnitude > 0) rotation = Quaternion.LookRotation(Target - position, Up); }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height;
		Color[] Pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; Pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color c) { Pixels[y * width + x] = c; }
		public void Apply() { }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		/// <summary>
		/// Fixed at 3000 whatever the shader is, where the engine takes the queue from the shader,
		/// 2000 for a shader that sets none.
		/// </summary>
		public int renderQueue = 3000;
		public Material(Shader shader) { this.shader = shader; }
		// Compiles nothing: the shader takes the name written in its source.
		public Material(string source)
		{
			int a = source.IndexOf('"'), b = a < 0 ? -1 : source.IndexOf('"', a + 1);
			shader = new Shader { name = b > a ? source.Substring(a + 1, b - a - 1) : string.Empty };
		}
	}

	public class Font : Object
	{
		public Material material = new Material(new Shader()) { mainTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false) };
	}

	public class GUIElement : Behaviour
	{
		// The element's rectangle on the screen: its transform's position is in screen fractions.
		protected Rect ScreenRect(Rect Inset)
		{
			Vector3 p = transform.position;
			// Ignores the transform's scale, where the engine adds localScale times the screen
			// size to the inset's width and height, so the default scale of one would make the
			// element cover the screen there.
			return new Rect(p.x * Screen.width + Inset.x, p.y * Screen.height + Inset.y, Inset.width, Inset.height);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public bool HitTest(Vector3 ScreenPosition) { return enabled && ScreenRect(pixelInset).Contains(ScreenPosition); }
		public Rect GetScreenRect() { return ScreenRect(pixelInset); }
	}

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Font font = new Font();
		public Material material = new Material(new Shader());
		public TextAnchor anchor;
		public Vector2 pixelOffset;
		public float lineSpacing = 1f;
		public int fontSize;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Font font;
		public TextAnchor anchor;
		public float lineSpacing = 1f;
		public int fontSize;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material(new Shader());
		/// <summary>
		/// Both names give the same object, where the engine's material gives the renderer its own
		/// copy, so that changes to it leave sharedMaterial as it was.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class MeshCollider : Collider { }

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;
		// Records the clip played at the volume heard: its own times the listener's.
		public void Play()
		{
			// isPlaying stays true after Play, where the engine clears it once the clip ends.
			isPlaying = clip != null;
			if (isPlaying) Engine.Sounds.Add(clip.name + " at volume " + (volume * AudioListener.volume).ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class TextAsset : Object
	{
		public string text = string.Empty;
	}
}
