using UnityEngine;

public class Colors
{
	/// <summary>
	/// The same colour with its alpha given on the 0..255 scale.
	/// </summary>
	public static Color Alpha(Color color, int alpha)
	{
		return new Color(color.r, color.g, color.b, alpha / 255f);
	}
}
