using UnityEngine;

/// <summary>
/// Sits on the UI root and tells which screen shape the game runs on, so menus can pick the
/// matching camera set-up: 16:9 (or wider), iPad's 4:3, or the normal 3:2.
/// </summary>
public class iOSUIRootAdjustment : MonoBehaviour
{
	public static ScreenDevice iOSScreenDevice = ScreenDevice.SCREEN_IOS_NORMAL;

	void Awake()
	{
		// Long side over short side, so portrait and landscape give the same shape.
		float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);

		if (ratio >= 1.7f)
		{
			iOSScreenDevice = ScreenDevice.SCREEN_IOS_16_9;
		}
		else if (ratio < 1.4f)
		{
			iOSScreenDevice = ScreenDevice.SCREEN_IOS_IPAD;
		}
		else
		{
			iOSScreenDevice = ScreenDevice.SCREEN_IOS_NORMAL;
		}
	}
}
