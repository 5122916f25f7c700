using UnityEngine;
using Prime31;

public class BlockPlayAnimationOnPlayer : MonoBehaviour
{	
	public GameObject AnimationObject;
	
	/// <summary>
	/// Only the player's turn collider starts the animation; any other trigger is ignored.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if(other.name == "TurnCollider")
		{
			AnimationObject.animation.Play();
		}
	}
	
	private void OnEnable()
	{
		// Reset and Sample to first frame and stop
		// Ensures animation is back to initial state when object gets recycled
		AnimationObject.animation.Rewind();
		// Play is needed before Sample so that the first frame of the clip is the one evaluated.
		AnimationObject.animation.Play();
		AnimationObject.animation.Sample();
		AnimationObject.animation.Stop();
	}
}
