/*
 * Forwards named sound events to SoundManager.instance using the assigned AudioSource and channel;
 * Start plays StartEvent once when it is non-null, and both public methods request one-shot
 * playback.
 */
using UnityEngine;

public class AnimationAudioEvent : MonoBehaviour {

	public AudioSource SourceToUse;
	public string StartEvent = null;
	public SoundManager.Channel Channel = SoundManager.Channel.CHANNEL_FX;

	// Use this for initialization
	public void Start () {
		if(StartEvent != null)
		{
			SoundManager.instance.PlayEvent(SourceToUse, StartEvent, Channel);
		}
	}

	public void PlayEventOneShot(string event_name)
	{
		SoundManager.instance.PlayEventOneShot(SourceToUse, event_name, Channel);
	}

	public void PlayEvent(string event_name)
	{
		SoundManager.instance.PlayEventOneShot(SourceToUse, event_name, Channel);
	}
}
