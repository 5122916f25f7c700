/*
 * Plays the animation on AnimationObject when a collider on layer 20 or 11 enters this trigger,
 * and poses it at its start whenever enabled.
 */
using UnityEngine;

public class BlockPlayAnimationOnAll : MonoBehaviour {
	public GameObject AnimationObject;
	
	void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.layer == 20 || other.gameObject.layer == 11 )
		{
			AnimationObject.animation.Play();
		}
	}

	void OnEnable()
	{
		// Rewind, Play, Sample, then Stop applies the first frame at once and leaves the animation
		// idle.
		AnimationObject.animation.Rewind();
		AnimationObject.animation.Play();
		AnimationObject.animation.Sample();
		AnimationObject.animation.Stop();
	}
}
