/*
 * Whether to enable and then play; DoNothing is zero, the default for unset fields.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1
	}
}
