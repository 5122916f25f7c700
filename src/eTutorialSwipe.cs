/// <summary>
/// Tutorial gesture kinds: four swipes plus boost and double tap, with NONE as zero.
/// </summary>
public enum eTutorialSwipe
{
	TUTORIAL_SWIPE_NONE,
	TUTORIAL_SWIPE_UP,
	TUTORIAL_SWIPE_DOWN,
	TUTORIAL_SWIPE_LEFT,
	TUTORIAL_SWIPE_RIGHT,
	TUTORIAL_BOOST,
	TUTORIAL_DOUBLE_TAP
}
