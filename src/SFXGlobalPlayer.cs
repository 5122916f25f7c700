/*
 * Plays player voice, power-up and sting sounds through SoundManager, building event names from a
 * character prefix and a suffix. Update reads the current avatar type each frame and keeps the
 * prefix in step, so "DUDE;" plus "EFFORT" becomes "DUDE;EFFORT". Start sets the static instance
 * and adds four AudioSources for effort, power-up intro, power-up loop and stings; voice events go
 * to the component's own audio source.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Clip paired with an integer weight; CreateClipArrayFromWeithedArray repeats the clip Weight
/// times.
/// </summary>
[System.Serializable]
public class SFXEffect
{
	public AudioClip Clip = null;
	public int Weight = 10;
}

public class SFXGlobalPlayer : MonoBehaviour
{
	public static SFXGlobalPlayer SFXInstance;

	public AudioClip CatchSuccessClip;
	public AudioClip Pickup10SuccessClip;
	public AudioClip LevelEndClip;

	public SFXEffect[] PlayerEffortRockaDude;
	public SFXEffect[] PlayerEffortRoboGirl;

	public SFXEffect[] PlayerDuckRockaDude;
	public SFXEffect[] PlayerDuckRoboGirl;

	public AudioSource EffortTrack;

	public AudioSource PowerupIntroTrack;
	public AudioSource PowerupLoopTrack;

	public AudioSource StingTrack;				// Used for stings played over music

	private AudioClip[] PlayerEffort, PlayerDuck;
	private SoundEvent SlideTurnEffect = null;

	/// <summary>
	/// Empty until Update first sees one of the two listed avatar types; any other type keeps the
	/// previous prefix.
	/// </summary>
	private string PlayerEventPreamble = string.Empty;
	private string PlayerEventPreambleGirl = "GIRL;";
	private string PlayerEventPreambleDude = "DUDE;";

	private bool SoundActive = true;

	public static SFXGlobalPlayer I()
	{
		return SFXInstance;
	}

	void Start()
	{
		// Set in Start, so I() returns null to callers that run earlier; the added sources replace
		// any assigned in the inspector.
		SFXInstance = this;
		EffortTrack = (AudioSource) gameObject.AddComponent("AudioSource");
		PowerupIntroTrack = (AudioSource) gameObject.AddComponent("AudioSource");
		PowerupLoopTrack = (AudioSource) gameObject.AddComponent("AudioSource");
		StingTrack = (AudioSource) gameObject.AddComponent("AudioSource");
		Init();
	}

	void Update()
	{
		switch(PlayerControl.I().GetCurrentCharacterType())
		{
			case AvatarCharacter.AvatarTypes.AT_ROCKABILLY:
			{
				PlayerEventPreamble = PlayerEventPreambleDude;
			}break;
			case AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL:
			{
				PlayerEventPreamble = PlayerEventPreambleGirl;
			}break;
			default:
			break;
		}	
	}

	# region dances
	public void PlayCatchSuccessClip()
	{
		// Plays only when the count is a multiple of 10, zero included.
		if(TheGame.I().Aliens % 10 == 0)
		{
			SoundManager.instance.PlayOneShot(this.audio, I().CatchSuccessClip);
		}
	}

	public void PlayClip(AudioSource the_source, AudioClip the_clip, bool does_loop)
	{
		if(the_source != null && the_clip != null)
		{
			the_source.loop = does_loop;
			SoundManager.instance.Play(the_source, the_clip, SoundManager.Channel.CHANNEL_FX);
		}
	}
	#endregion						

	# region Player SFX

	public void PlaySFXEffort()
	{
		if(this.audio != null)
		{
			SoundManager.instance.PlayEvent(this.audio, PlayerEventPreamble + "EFFORT");
		}
	}

	public void PlaySFXPowerUpFail()
	{
		if(this.audio != null)
		{
			SoundManager.instance.PlayEvent(this.audio, "POWERUP_FAIL");
		}
	}

	public void PlaySFXPowerupActivate(string powerup_name)
	{
		// Intro and loop start together on separate sources; a name X gives "X;ACTIVATE;POWERUP"
		// and "X;LOOP;POWERUP".
		SoundManager.instance.PlayEvent(PowerupIntroTrack, powerup_name + ";ACTIVATE;POWERUP");
		SoundManager.instance.PlayEvent(PowerupLoopTrack, powerup_name + ";LOOP;POWERUP");
	}

	public void StopSFXPowerup(string powerup_name)
	{
		// The loop source is always stopped; an empty name skips the deactivate event.
		SoundManager.instance.Stop(PowerupLoopTrack);

		if(powerup_name != string.Empty)
		{
			SoundManager.instance.PlayEvent(PowerupIntroTrack, powerup_name + ";DEACTIVATE;POWERUP");
		}
	}	

	public void PlaySFXCelebration()
	{
		if(this.audio != null)
		{
			SoundManager.instance.PlayEvent(this.audio, PlayerEventPreamble + "CELEBRATION");
		}

		if(StingTrack != null)
		{
			// Stings go to their own source on CHANNEL_MUSIC2, apart from the voice events.
			SoundManager.instance.PlayEvent (StingTrack, PlayerEventPreamble + "WINSTING", SoundManager.Channel.CHANNEL_MUSIC2);
		}
	}

	public void PlaySFXHitWall()
	{
		if(this.audio != null)
		{
			SoundManager.instance.PlayEvent(this.audio, PlayerEventPreamble + "HITWALL");
		}
	}	

	public void PlaySFXDeath()
	{
		if(this.audio != null)
		{
			SoundManager.instance.PlayEvent(this.audio, PlayerEventPreamble + "DEATH");
		}

		if (StingTrack != null)
		{
			SoundManager.instance.PlayEvent(StingTrack, PlayerEventPreamble + "DEATHSTING", SoundManager.Channel.CHANNEL_MUSIC2);
		}
	}

	public void PlaySFXDuck()
	{
		if(this.audio != null)
		{
			SoundManager.instance.PlayEvent(this.audio, PlayerEventPreamble + "DUCK");
		}
	}

	public void PlaySFXTurnSlide(bool play)
	{
		if(this.audio != null)
		{
			if(play == true)
			{
				// The returned event is kept so the stop branch can stop that event on the shared
				// source.
				SlideTurnEffect = SoundManager.instance.PlayEvent(this.audio, "TURNSLIDE");
			}
			else
			{
				SoundManager.instance.Stop(this.audio, SlideTurnEffect);
				SlideTurnEffect = null;
			}
		}
	}
	#endregion

	public void ResetLevel()
	{
		Init();
	}

	/// <summary>
	/// Expands weights into repeats: A weight 3 and B weight 1 give A,A,A,B, so a uniform pick
	/// chooses A three times in four. A weight of zero or less leaves the clip out; null entries
	/// are skipped.
	/// </summary>
	public AudioClip[] CreateClipArrayFromWeithedArray(SFXEffect[] effects)
	{
		List<AudioClip> temp_list = new List<AudioClip>(50);

		if(effects != null)
		{
			for(int i = 0; i < effects.Length; i++)
			{
				if(effects[i] != null)
				{
					for(int j = 0; j < effects[i].Weight; j++)
					{
						temp_list.Add(effects[i].Clip);
					}
				}
			}
		}	
		return temp_list.ToArray();
	}

	public void Init()
	{
	}
}
