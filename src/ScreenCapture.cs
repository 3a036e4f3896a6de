using UnityEngine;

public class ScreenCapture
{
	/// <summary>
	/// The screen as a texture of its size.
	/// </summary>
	public static Texture2D Capture()
	{
		return new Texture2D(Screen.width, Screen.height);
	}
}
