/// <summary>
/// Bundles a tutorial's description text, a timer value and a swipe kind.
/// </summary>
internal struct TutorialMessage
{
	public string TutorialDescription;

	public float TutorialTimer;

	public eTutorialSwipe TutorialSwipe;
}
