/*
 * Drives a character's legacy animation during dialogue. It loops a random idle clip, switches to
 * a random speaking clip for a given duration, and plays each tag's clip once on an upper layer as
 * the speech progresses. Update advances the tags each frame and reverts to idle when the duration
 * ends.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class Speaker : MonoBehaviour
{
	public bool BlendIdleWithTalk = false;

	public string[] IdleAnims;
	public string[] SpeakingAnims;

	protected SpeechLine SpeechLine;
	protected List<SpeechTag> SpeechTags;

	protected float SpeechDuration;
	protected float SpeechStartTime;
	protected bool PlayingSpeech;

	public void Awake()
	{
		PlayIdleAnim();
	}

	public void PlaySpeechLine(SpeechLine line, List<SpeechTag> stags, float duration)
	{
		SpeechLine = line;
		// The list is held by reference and passed tags are removed from it, so the caller's list
		// empties as the speech plays.
		SpeechTags = stags;
		SpeechDuration = duration;
		SpeechStartTime = Time.time;

		PlaySpeechAnim();

		PlayingSpeech = true;
	}

	public void Update()
	{
		if(PlayingSpeech)
		{
			if(Time.time < SpeechStartTime + SpeechDuration)
			{
                if (SpeechTags != null)
                {
                    // Progress runs from 0 to 1 over the duration; with a 4 second duration, 1
                    // second in gives 0.25.
                    float speech_progress = (Time.time - SpeechStartTime) / SpeechDuration;

                    foreach (SpeechTag e in SpeechTags)
                    {
                        if (speech_progress > e.ActivatePercentage)
                        {
                            DoTag(e);
                        }
                        else
                        {
                            // Tags must be sorted by ascending percentage, because the loop stops
                            // at the first tag not yet reached while RemoveAll below drops every
                            // passed tag, whether it fired or not.
                            break;
                        }
                    }

                    SpeechTags.RemoveAll(delegate(SpeechTag e)
                    {
                        return (e.ActivatePercentage < speech_progress);
                    });
                }
			}
			else
			{
				StopPlaying();
			}
		}
	}

	public void StopPlaying()
	{
		PlayingSpeech = false;
		PlayIdleAnim();
	}

	protected void DoTag(SpeechTag stag)
	{
		string anim_name = stag.AnimName.ToLower();

		AnimationState anim_state = animation[anim_name];

		// Names with no matching clip are ignored.
		if(anim_state)
		{
			// Play SubPose on top of base pose
			anim_state.layer = 1;
			anim_state.wrapMode = WrapMode.Once;
			animation.CrossFade(anim_name);
		}
	}

	protected void PlayIdleAnim()
	{
		string anim_name = Utils.RandomChoice(IdleAnims);

		AnimationState anim_state = animation[anim_name];

		if(anim_state)
		{
			anim_state.layer = 0;
			anim_state.wrapMode = WrapMode.Loop;
			animation.CrossFade(anim_name);
		}
	}

	protected void PlaySpeechAnim()
	{
		string anim_name = Utils.RandomChoice(SpeakingAnims);

		AnimationState anim_state = animation[anim_name];

		if(anim_state)
		{
			anim_state.layer = 0;
			anim_state.wrapMode = WrapMode.Loop;

			if(BlendIdleWithTalk)
			{
				animation.Blend(anim_name,0.6f);
				// This blends with a clip named idle1, not with one from IdleAnims.
				animation.Blend("idle1",0.4f);
			}
			else
			{
				animation.CrossFade(anim_name);
			}
		}
	}
}
