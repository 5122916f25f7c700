#region

using System;
using UnityEngine;

#endregion

[Serializable]
public class SpeechLine
{
	/// <summary>
	/// Loaded from Resources under VO/ followed by this key.
	/// </summary>
	public string Key; // Path + Filename to the speech file, without extension
	public string Text; // (FOR TEXT ONLY) The raw speech text for this line
}

public class SpeechLineManager
{
	/// <summary>
	/// Plays the voice clip for the line on the speech channel. It returns null, playing nothing,
	/// when the key is empty or no clip is found.
	/// </summary>
	public static AudioClip PlaySpeechLine(AudioSource source,SpeechLine line)
	{
		AudioClip clip = null;

		if(clip == null)
		{
			if(line.Key != null && line.Key != string.Empty)
			{
				clip = Resources.Load("VO/" + line.Key,typeof(AudioClip)) as AudioClip;
			}
		}

		if(clip != null)
		{
			SoundManager.instance.Play(source,clip,SoundManager.Channel.CHANNEL_SPEECH);
		}

		return clip;
	}
}
