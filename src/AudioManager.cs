/*
 * Plays music, ambience, UI and general effects through four AudioSources it adds to its own
 * GameObject, routing all playback through SoundManager with a channel per category. Background
 * music runs as a random playlist: PlayRandom sets a flag and stops the music source, and Update
 * starts a random clip from BackgroundMusic whenever that source is idle. PlayCharacterMusic fills
 * BackgroundMusic from the player's avatar type, so the playlist has clips only after it has run.
 * A static instance set in Awake is reached through I().
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	public bool PlayOnStartup = true;

	public AudioClip MenuMusic;	
	public AudioClip[] RobotGirlMusic;	
	public AudioClip[] RockaDudeMusic;	

	public AudioClip[] WorldAmbientMusic;	

	private AudioSource AudioSourceObject,WorldAmbienceAudioSource,GeneralSoundEffects,UIEffects;
	private AudioClip[] BackgroundMusic;

	/// <summary>
	/// Avatar whose playlist is loaded; AT_NONE makes the next PlayCharacterMusic reselect.
	/// </summary>
	private AvatarCharacter.AvatarTypes CurrentCharacterMusic = AvatarCharacter.AvatarTypes.AT_NONE;
	/// <summary>
	/// Checked by PlayTrack and PlayClip only; the playlist in Update does not read it.
	/// </summary>
	private bool MusicActive = true;
	private bool JustKeepPlaying = false;
	
	
	public static AudioManager I()
	{
		// Null until Awake has run; a later Awake on another instance replaces it.
		return Instance;
	}
	
	void Awake()
	{
		// Sources are created here instead of being assigned in the inspector; only the music and
		// ambience sources have playOnAwake turned off.
		AudioSourceObject = (AudioSource) gameObject.AddComponent("AudioSource");
		WorldAmbienceAudioSource = (AudioSource) gameObject.AddComponent("AudioSource");
		GeneralSoundEffects = (AudioSource) gameObject.AddComponent("AudioSource");
		UIEffects = (AudioSource) gameObject.AddComponent("AudioSource");

		AudioSourceObject.playOnAwake = false;
		WorldAmbienceAudioSource.playOnAwake = false;

		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		if (PlayOnStartup)
		{		
			PlayRandom();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
			// Runs only while the playlist flag is set and the music source is idle, so
			// non-looping tracks follow one another.
			if (JustKeepPlaying && !AudioSourceObject.isPlaying)
			{
				AudioClip clip_to_play = PickRandomClip();

				// One re-pick avoids repeating the previous track name; the second pick can still
				// repeat it.
				if(AudioSourceObject.clip != null && clip_to_play.name == AudioSourceObject.clip.name)
				{
					clip_to_play = PickRandomClip();
				}

				SoundManager.instance.Play(AudioSourceObject,clip_to_play, SoundManager.Channel.CHANNEL_MUSIC);
			}
	}	
	
	AudioClip PickRandomClip()
	{
		return (AudioClip)Utils.RandomChoice(BackgroundMusic);
	}
	
	public void PlayRandom()
	{
		JustKeepPlaying = true;
		// Stopping the source lets the next Update start a fresh random clip.
		SoundManager.instance.Stop (AudioSourceObject);
	}
	
	public void StopRandom()
	{
		JustKeepPlaying = false;
	}		
	
	public void PlayTrack(string name, bool loop)
	{
		if(MusicActive == false)
		{
			return;
		}

		foreach (AudioClip clip in BackgroundMusic)
		{
			// Names are compared case-insensitively; with no match nothing plays.
			if (clip.name.ToLower() == name.ToLower())
			{
				AudioSourceObject.loop = loop;
				AudioSourceObject.volume = 0.85f;
				SoundManager.instance.Play(AudioSourceObject, clip, SoundManager.Channel.CHANNEL_MUSIC);
			}
		}
	}

	public void PlayClip(AudioClip aclip, bool loop)
	{
		if(MusicActive == false)
		{
			return;
		}

		AudioSourceObject.loop = loop;
		AudioSourceObject.volume = 0.85f;
		SoundManager.instance.Play(AudioSourceObject, aclip, SoundManager.Channel.CHANNEL_MUSIC);
	}

	public void StopBackgroundClip()
	{
		if(AudioSourceObject != null)
		{
			SoundManager.instance.Stop (AudioSourceObject);		
		}
	}

	public void PlayMenuMusic()
	{
		// Skips restarting while the loaded clip is named "Menu", so repeated calls keep the track
		// going.
		if (AudioSourceObject.clip == null || AudioSourceObject.clip.name != "Menu")
		{
			PlayClip (MenuMusic, true);

			// Reset even when music is off, so the next PlayCharacterMusic loads a playlist again.
			CurrentCharacterMusic = AvatarCharacter.AvatarTypes.AT_NONE;
		}
	}	

	public void PlayffRockabilliy()
	{
		if (AudioSourceObject.clip == null || AudioSourceObject.clip.name != "Rockabilly")
		{
			PlayTrack ("Rockabilly", true);
		}
	}	


	//
	// Ambience Music
	//
	public void PlayAmbienceEvent(string ambience_event)
	{
		SoundManager.instance.PlayEvent(WorldAmbienceAudioSource, ambience_event, SoundManager.Channel.CHANNEL_AMBIENCE);
	}


	public void PlayUIEvent(string ev)
	{
		SoundManager.instance.PlayEventOneShot(UIEffects, ev, SoundManager.Channel.CHANNEL_FX);
	}

	public void PlayAmbienceMusic(string trackname)
	{
		foreach (AudioClip clip in WorldAmbientMusic)
		{
			if (clip.name.ToLower() == trackname.ToLower())
			{
				WorldAmbienceAudioSource.loop = true;
				WorldAmbienceAudioSource.volume = 0.7f;
				SoundManager.instance.Play(WorldAmbienceAudioSource, clip, SoundManager.Channel.CHANNEL_AMBIENCE);
			}
		}
	}

	public void StopAmbienceMusic()
	{
		SoundManager.instance.Stop(WorldAmbienceAudioSource);
	}	
	
	//
	// SFX
	//
	public void PlayGeneralSoundEffect(AudioClip effect)
	{
		SoundManager.instance.Play(GeneralSoundEffects, effect, SoundManager.Channel.CHANNEL_FX);
	}	
	
	public void PlayGeneralSoundEvent(string name)
	{
		SoundManager.instance.PlayEvent(GeneralSoundEffects, name, SoundManager.Channel.CHANNEL_FX);
	}

	public void PlayGeneralSoundEvent(string name, SoundManager.Channel channel)
	{
		SoundManager.instance.PlayEvent(GeneralSoundEffects, name, channel);
	}

	public void StopGeneralSoundEvent()
	{
		SoundManager.instance.Stop(GeneralSoundEffects);
	}

	public void PlayGeneralSoundEventOneShot(string name)
	{
		SoundManager.instance.PlayEventOneShot(GeneralSoundEffects, name, SoundManager.Channel.CHANNEL_FX);
	}

	public void PlayGeneralSoundEventOneShot(string name, SoundManager.Channel channel)
	{
		SoundManager.instance.PlayEventOneShot(GeneralSoundEffects, name, channel);
	}	
	
	
	public void PlayCharacterMusic()
	{
		AvatarCharacter.AvatarTypes TheType = PlayerProfile.I().GetPlayerCharacterType();

		if (TheType != CurrentCharacterMusic)
		{
			StopBackgroundClip	();

			switch (TheType)
			{
				case AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL:
				{
					BackgroundMusic = RobotGirlMusic;
				}
				break;				
				case AvatarCharacter.AvatarTypes.AT_ROCKABILLY:
				{
					BackgroundMusic = RockaDudeMusic;
				}
				break;				
				// Any other avatar type falls back to the RockaDudeMusic list.
				default:
				{
					BackgroundMusic = RockaDudeMusic;
				}
				break;
			}
			
			CurrentCharacterMusic = TheType;
		}			
		
		if (!AudioSourceObject.isPlaying)
		{
			// Turning looping off lets the track end, so Update moves on to the next random clip.
			AudioSourceObject.loop = false;		
			PlayRandom();
		}
	}
	
	public void SetMusicOn(bool music_on)
	{
		// Stores the setting in the player profile as well as the in-memory flag.
		PlayerProfile.I().SetMusicOn(music_on);
		MusicActive = music_on;
	}
}
