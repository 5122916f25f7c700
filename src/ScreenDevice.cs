/// <summary>
/// Three iOS screen shapes; SCREEN_IOS_NORMAL is zero and so is the default.
/// </summary>
public enum ScreenDevice
{
	SCREEN_IOS_NORMAL,
	SCREEN_IOS_16_9,
	SCREEN_IOS_IPAD
}
