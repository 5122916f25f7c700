/*
 * Play direction as a signed value: minus one reverse, zero toggle, plus one forward.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}
}
