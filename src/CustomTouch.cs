using UnityEngine;

// A touch of the frame as Menus keeps it. It is a class, so a touch consumed by RemoveTouch is seen
// as consumed by every holder.
[System.Serializable]
public class CustomTouch
{
	public TouchPhase phase;
	public int fingerId;
	public Vector2 position;
	public CustomTouch(TouchPhase phase, int fingerId, Vector2 position)
	{
		this.phase = phase;
		this.fingerId = fingerId;
		this.position = position;
	}
}

[System.Serializable]
public class FontColors
{
	public string Name;
	public Color Color;
	public FontColors(string Name, Color Color)
	{
		this.Name = Name;
		this.Color = Color;
	}
}
