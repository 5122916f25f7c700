/*
 * Serializable sound entry; Clone copies every field into a new instance that shares the same
 * AudioClip reference.
 */
using UnityEngine;

[System.Serializable]
public class SoundEvent
{
	public AudioClip AudioClip;
	public string EventName;
	public bool Loop;
	public float Weight = 1.0f;
	public float Volume = 1.0f;
	
	public SoundEvent Clone()
	{
		return new SoundEvent{Weight=this.Weight, Volume=this.Volume, AudioClip=this.AudioClip, EventName=this.EventName, Loop=this.Loop};
	}
}
