using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by every screen: hiding and showing items, button taps, corner layout, analytics
/// events, the connection state and popups.
/// </summary>
public class Helpers
{
	public enum GUICorner
	{
		CORNER_TOP_LEFT,
		CORNER_TOP_RIGHT,
		CORNER_BOTTOM_LEFT,
		CORNER_BOTTOM_RIGHT
	}

	/// <summary>
	/// Hiding moves an item this far along local x, out of the camera's view; showing moves it back.
	/// </summary>
	private const float hiddenOffsetX = 10000f;

	/// <summary>
	/// Starts of the ranges that analytics events report instead of exact numbers.
	/// </summary>
	private static readonly int[] rangeStarts = new int[] {0, 1, 5, 10, 20, 50, 100, 200, 500, 1000, 5000};

	#region hide and show
	public static void HideItem(Transform item)
	{
		if (!IsItemHidden(item))
		{
			item.localPosition += new Vector3(hiddenOffsetX, 0f, 0f);
		}
	}

	public static void ShowItem(Transform item)
	{
		if (IsItemHidden(item))
		{
			item.localPosition -= new Vector3(hiddenOffsetX, 0f, 0f);
		}
	}

	private static bool IsItemHidden(Transform item)
	{
		return item.localPosition.x > hiddenOffsetX / 2f;
	}
	#endregion

	#region input and layout
	/// <summary>
	/// True when this frame's tap, cast from Camera.main, hits the button's collider.
	/// </summary>
	public static bool CheckButtonHit(Transform button)
	{
		Collider buttonCollider = button.GetComponent<Collider>();
		RaycastHit hit;
		return Input.GetMouseButtonDown(0) && buttonCollider != null
			&& buttonCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue);
	}

	/// <summary>
	/// Places the item padding world units in from the camera's corner; its z stays.
	/// </summary>
	public static void SetTransformRelativeToCorner(GUICorner corner, float paddingX, float paddingY, Transform item, Camera theCamera)
	{
		bool left = (corner == GUICorner.CORNER_TOP_LEFT || corner == GUICorner.CORNER_BOTTOM_LEFT);
		bool top = (corner == GUICorner.CORNER_TOP_LEFT || corner == GUICorner.CORNER_TOP_RIGHT);
		Vector3 cornerPoint = theCamera.ViewportToWorldPoint(new Vector3(left ? 0f : 1f, top ? 1f : 0f, 0f));

		item.position = new Vector3(cornerPoint.x + (left ? paddingX : -paddingX),
			cornerPoint.y + (top ? -paddingY : paddingY), item.position.z);
	}
	#endregion

	#region analytics
	/// <summary>
	/// 7 gives "5-9", 0 gives "0", 6000 gives "5000+".
	/// </summary>
	public static string GetTextRangeFromNumeric(int value)
	{
		for (int i = 1; i < rangeStarts.Length; i++)
		{
			if (value < rangeStarts[i])
			{
				int rangeEnd = rangeStarts[i] - 1;
				return (rangeEnd == rangeStarts[i - 1]) ? "" + rangeEnd : string.Format("{0}-{1}", rangeStarts[i - 1], rangeEnd);
			}
		}
		return string.Format("{0}+", rangeStarts[rangeStarts.Length - 1]);
	}

	public static void RegisterAppEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
		FlurryAndroid.logEvent(eventName, parameters);
	}
	#endregion

	#region device
	public static bool HasInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// An alert with the first one or two of buttons.
	/// </summary>
	public static void ShowPopup(string title, string message, string[] buttons)
	{
		if (buttons.Length > 1)
		{
			EtceteraAndroid.showAlert(title, message, buttons[0], buttons[1]);
		}
		else
		{
			EtceteraAndroid.showAlert(title, message, buttons[0]);
		}
	}
	#endregion
}
