/// <summary>
/// Two tutorial clip kinds; TUTORIAL_CLIP_SWIPE, value zero, is the default.
/// </summary>
public enum TutorialClipType
{
	TUTORIAL_CLIP_SWIPE,
	TUTORIAL_CLIP_VO
}
