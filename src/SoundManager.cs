/*
 * Plays clips and named sound events on caller-supplied AudioSources and keeps each source's
 * volume at its base volume times its channel volume times a per-channel duck factor. Start loads
 * the event database from Resources and applies the profile volumes; sources are tracked in
 * ActiveSounds as they are played, and Update drops finished ones, recomputes ducking and
 * reapplies volumes every frame. Speech playback lowers most other channels and MUSIC2 silences
 * MUSIC while they play.
 */
using UnityEngine;
using System.Collections.Generic;


public class SoundManager : ManualSingleton<SoundManager> {
    
	public enum Channel {
		CHANNEL_MUSIC = 0,
		CHANNEL_SPEECH,
		CHANNEL_FX,
		CHANNEL_FX2,
		CHANNEL_AMBIENCE,
		CHANNEL_MUSIC2,
		NO_CHANNELS
	}

	/// <summary>
	/// Tracks one AudioSource: OriginalVolume is the base volume before channel scaling, and
	/// Ducking, when set, holds a factor for every channel that this sound imposes while it plays.
	/// </summary>
	public class Sound {
		public AudioSource Source;
		public float OriginalVolume;
		public SoundManager.Channel Channel;
		public float[] Ducking;
		
		public Sound(AudioSource source, SoundManager.Channel channel) {
			Source = source;
			OriginalVolume = source.volume;
			this.Channel = channel;
			Ducking = null;
		}
		
		public Sound(AudioSource source, SoundManager.Channel channel, float[] ducking) {
			Source = source;
			OriginalVolume = source.volume;
			this.Channel = channel;
			this.Ducking = ducking;
		}
	}
	
	
	protected Dictionary<AudioSource, Sound> ActiveSounds = new Dictionary<AudioSource, Sound>();
    protected Dictionary<string, List<SoundEvent>> SoundEvents;
    public bool LogMissingEvents = false;
    public bool LogAllEvents = false;
    public bool LogLookups = false;
	
	/// <summary>
	/// ChannelVolumes comes from settings, ManualChannelDucks from DuckChannel calls, and
	/// ChannelDucks is rebuilt in each Update from the manual values and the active sounds'
	/// ducking.
	/// </summary>
	private float[] ChannelVolumes = new float[(int)Channel.NO_CHANNELS];
	private float[] ChannelDucks = new float[(int)Channel.NO_CHANNELS];
	private float[] ManualChannelDucks = new float[(int)Channel.NO_CHANNELS];

	
	public void Start() {
		SoundEventDatabase storage = Resources.Load("Audio/AudioDatabase", typeof(SoundEventDatabase)) as SoundEventDatabase;
		SoundEvents = CreateSoundEventDictionary(storage);
		// All channels start at 1, so CHANNEL_FX2, which gets no profile volume below, stays at
		// full channel volume.
		for (int i = 0; i < (int)Channel.NO_CHANNELS; i++) {
			ChannelDucks[i] = 1.0f;
			ChannelVolumes[i] = 1.0f;
			ManualChannelDucks[i] = 1.0f;
		}
		
		SetChannelVolume(Channel.CHANNEL_MUSIC, PlayerProfile.I().MusicVolume);
		SetChannelVolume(Channel.CHANNEL_MUSIC2, PlayerProfile.I().MusicVolume);
		SetChannelVolume(Channel.CHANNEL_SPEECH, PlayerProfile.I().SpeechVolume);
		SetChannelVolume(Channel.CHANNEL_FX, PlayerProfile.I().SFXVolume);
		SetChannelVolume(Channel.CHANNEL_AMBIENCE, PlayerProfile.I().SFXVolume);
	}

	public void DuckChannel(Channel channel, float vol) {
		ManualChannelDucks[(int)channel]=vol;
	}

	public void UnDuckChannel(Channel channel) {
		ManualChannelDucks[(int)channel]=1;
	}
	
	/// <summary>
	/// Reapplies volume to every tracked source at once, so a settings change takes effect this
	/// frame rather than on the next Update.
	/// </summary>
	public void SetChannelVolume(Channel channel, float volume) {
		ChannelVolumes[(int)channel] = volume;

		foreach(Sound sound in ActiveSounds.Values) {
			UpdateSoundVolume(sound);
		}
	}

	private float CalculateVolume(float original_volume, Channel channel) {
		// Example: base 0.5 on a channel at 0.8 while speech ducks it to 0.2 gives 0.5 × 0.8 × 0.2
		// = 0.08.
		return original_volume * ChannelVolumes[(int)channel] * ChannelDucks[(int)channel];
	}
	

	public void Stop(AudioSource source) {
		source.Stop();
		
		//if it exists remove it from updaing volumes
		ActiveSounds.Remove(source);
	}

	///<summary>
    //Stop the sound event if it still maintains this event
    ///</summary>
	public void Stop(AudioSource source, SoundEvent event_to_compare) {
		if (event_to_compare != null && event_to_compare.AudioClip == source.clip) {
			source.Stop();
			//if it exists remove it from updaing volumes
			ActiveSounds.Remove(source);
		}
	}


	public void Play(AudioSource source, AudioClip clip) {
		Play(source, clip, Channel.CHANNEL_FX);
	}

	public void Play(AudioSource source, AudioClip clip, Channel channel) {
		Sound snd = GetSoundForSource(source,channel);
		
		snd.Source.Stop();
		// The base volume is reset to 1, so later updates scale this source by the channel factors
		// only.
		snd.OriginalVolume = 1f;
		UpdateSoundVolume(snd);

		snd.Source.clip = clip;
		snd.Source.Play();
	}

	public void PlayOneShot(AudioSource source, AudioClip clip, float volume = 1.0f) {
        PlayOneShot(source, clip, volume, Channel.CHANNEL_FX);
	}

    public void PlayOneShot(AudioSource source, AudioClip clip, float volume, Channel channel) {
        Sound snd = GetSoundForSource(source, channel);
        // The one-shot volume is scaled once at play time; OriginalVolume is left as it was.
        snd.Source.PlayOneShot(clip, CalculateVolume(volume, channel));
    }

	///<summary>
	///Plays an event from the database. Returns the event, so that this can be stopped.
    ///</summary>
    public SoundEvent PlayEvent(AudioSource source, string ev) {
		return PlayEvent(source, ev, Channel.CHANNEL_FX, false);
	}

	public void PlayEventOneShot(AudioSource source, string ev) {
		PlayEvent(source, ev, Channel.CHANNEL_FX, true);
	}

	public void PlayEventOneShot(AudioSource source, string ev, Channel channel) {
		PlayEvent(source, ev, channel, true);
	}


	public void PlayEvent(AudioSource source, string ev, Channel channel) {
		PlayEvent(source, ev, channel, false);
	}

	/// <summary>
	/// Returns null when no event matches. Looped playback stops the source before resetting its
	/// volume and restarting, while one-shots layer over whatever it is already playing.
	/// </summary>
	protected SoundEvent PlayEvent(AudioSource source, string ev, Channel channel, bool one_shot) {
		if (LogAllEvents) {
		}
		
		SoundEvent soundev = GetSoundForEvent(ev);
		if (soundev != null) {
			if (soundev.AudioClip != null) {
				Sound snd = GetSoundForSource(source,channel);
	
				if (one_shot) {
					snd.Source.PlayOneShot(soundev.AudioClip, CalculateVolume(soundev.Volume, channel));
					UpdateSoundVolume(snd);
				}
				else {
					
					snd.Source.clip = soundev.AudioClip;
					snd.Source.loop = soundev.Loop;
					
					snd.OriginalVolume = soundev.Volume;
					
					snd.Source.Stop();
					UpdateSoundVolume(snd);
	
					snd.Source.Play();
				}
			}
		}
		else {
			if (LogMissingEvents) {
            }
        }

		return soundev;
	}
	
	private SoundEvent GetSoundForEvent(string ev) {
		if (LogLookups) {
        }

        List<SoundEvent> events;
		if (SoundEvents.TryGetValue(ev, out events)) {
			SoundEvent selected = null;
			if (events.Count > 1) {
				selected = GetRandomEvent(events);
			} else {
				selected = events[0];
			}
			if (LogLookups) {
            }
            return selected;
		}

        //try in the event that this was passed in as an alias; for example LIGHTORB;LIGHT_1 woudl proceed to try LIGHT_1
        int index = ev.IndexOf(";");
        if (index >= 0 && (index + 1) < ev.Length) {
            string sub_string = ev.Substring(index + 1);
            return GetSoundForEvent(sub_string);
        }
		return null;
	}

	public void Update() {
		List<AudioSource> toRemove = new List<AudioSource>();
		
		for (int i = 0; i < (int)Channel.NO_CHANNELS; i++) {
			ChannelDucks[i] = ManualChannelDucks[i];
		}
		foreach(Sound sound in ActiveSounds.Values) {
			// A source that has stopped is still scanned for ducking this frame and removed
			// afterwards, since the dictionary cannot change during the loop.
			if (sound.Source == null || !sound.Source.isPlaying) {
				toRemove.Add(sound.Source);
			}

			//handle ducking
			if (sound.Ducking != null) {
				for (int j = 0; j < (int)Channel.NO_CHANNELS; j++) {
					// Taking the minimum means the strongest duck wins when several sounds duck
					// the same channel.
					ChannelDucks[j] = Mathf.Min(ChannelDucks[j],sound.Ducking[j]);
				}
			}
		}
		
		foreach(AudioSource remove in toRemove) {
			ActiveSounds.Remove(remove);
		}
		
		foreach(Sound sound in ActiveSounds.Values) {
			UpdateSoundVolume(sound);
		}
	}
	
	#region utility
	
	protected SoundEvent GetRandomEvent(List<SoundEvent> events) {
		float total_weight = 0;
		Utils.Apply(events, e => total_weight += e.Weight);
		
		// Weighted pick: weights 1 and 3 give a total of 4; a roll below 1 picks the first,
		// anything from 1 up the second. If the total is 0 no entry passes the test and null is
		// returned.
		float rand = UnityEngine.Random.Range(0f, total_weight);
		double current_weight = 0;
		foreach(SoundEvent e in events) {
			current_weight += e.Weight;
			
			if (rand < current_weight) {
				return e;
			}
		}
		
		return null;
	}
	
	protected void UpdateSoundVolume(Sound snd) {
		snd.Source.volume = CalculateVolume(snd.OriginalVolume, snd.Channel);
	}
	
	private Sound GetSoundForSource(AudioSource source,Channel channel) {
		Sound snd;

		if (!ActiveSounds.TryGetValue(source,out snd)) {
			snd = new Sound(source,channel);
			ActiveSounds[source] = snd;
		}

		// Channel and ducking are reset on every lookup, so a source reused on another channel
		// takes on that channel's behaviour.
		snd.Channel = channel;
		snd.Ducking = null;
		if (channel == Channel.CHANNEL_SPEECH) {
			snd.Ducking = new float[(int)Channel.NO_CHANNELS];
			for (int i = 0; i < (int)Channel.NO_CHANNELS; i++) {
				// Speech ducks every other channel to 20% but leaves speech and FX2 untouched.
				snd.Ducking[i] = 0.2f;
			}

			snd.Ducking[(int)Channel.CHANNEL_SPEECH] = 1;
			snd.Ducking[(int)Channel.CHANNEL_FX2] = 1;
		}

		if (channel == Channel.CHANNEL_MUSIC2) {
			snd.Ducking = new float[(int)Channel.NO_CHANNELS];
			for (int i = 0; i < (int)Channel.NO_CHANNELS; i++) {
				snd.Ducking[i] = 1;
			}

			snd.Ducking[(int)Channel.CHANNEL_MUSIC] = 0;
		}

		return snd;
	}
	
	
	protected static Dictionary<string, List<SoundEvent>> CreateSoundEventDictionary(SoundEventDatabase storage) {
		Dictionary<string, List<SoundEvent>> dict = new Dictionary<string, List<SoundEvent>>();
		
		foreach(SoundEvent ev in storage.SoundEvents) {
			// Entries sharing an EventName become weighted variants of one event.
			if (!dict.ContainsKey(ev.EventName)) {
				dict[ev.EventName] = new List<SoundEvent>();
			}

			dict[ev.EventName].Add(ev);
		}
		
		return dict;
	}
	#endregion
}
