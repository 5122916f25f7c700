/*
 * Reacts to named calls from the avatar's animation by playing sounds, particles and game actions,
 * and runs a timer in Update that stops the duck particle 0.75 seconds after StartDuckParticle.
 * Sounds go through the shared SoundManager on this object's AudioSource. Footsteps, growl,
 * explode and duck ease-out act only when the object is on layer 8; the other methods have no
 * layer check.
 */
using UnityEngine;

public class AvatarAnimEvents : MonoBehaviour {
	 
	public AudioClip FootStep1;
	public AudioClip FootStep2;
	public AudioClip Growl;
	public AudioClip Explode;
	public AudioClip[] SwipeSounds;
    public AudioClip AlienCatch;
    public AudioClip SuccessClip;
    public ParticleSystem DuckParticle;
    public ParticleSystem CatchParticle;	
	
	/// <summary>
	/// Time.time when the duck particle was started; 0 means no timed stop is pending, and both
	/// StartDuckParticle and StopDarkParticle set it.
	/// </summary>
	private float 	DuckParticleTimerStart = 0;

	void Update () {
		// stop the duck particle after 0.75 sec
		float time_sin_start = Time.time - DuckParticleTimerStart;
		if (   DuckParticleTimerStart != 0 
			&& time_sin_start > 0.75f 
			&& DuckParticle.isPlaying) {
			DuckParticle.Stop();
			DuckParticleTimerStart = 0;
		}
	}
	
	void Awake()
    {
		useGUILayout = false;
    }
	
	public void DuckEaseOut() {

		if (gameObject.layer == 8){
        PlayerControl.I().DuckEaseOut();
		}       
	}
	
	public void PlayFootStep1(){
        if (gameObject.layer != 8){
            return;
        }

		if (CharacterObject.IsGrounded()){
			// use weaklized sound system
            ManualSingleton<SoundManager>.instance.PlayOneShot(audio, FootStep1, 1.0f);
		}

	}
	public void PlayFootStep2(){
        if (gameObject.layer != 8){
            return;
        }

		if (CharacterObject.IsGrounded()){
			// use weaklized sound system
			ManualSingleton<SoundManager>.instance.PlayOneShot(audio, FootStep2, 1.0f);
		}

	}

	public void PlayGrowlFall(){
        if (gameObject.layer != 8){
            return;
        }

		// use weaklized sound system
		ManualSingleton<SoundManager>.instance.PlayOneShot(audio, Growl, 1.0f);
	}
	
	public void PlayExplode(){
        if (gameObject.layer != 8){
            return;
            }

		// use weaklized sound system
            ManualSingleton<SoundManager>.instance.PlayOneShot(audio, Explode, 1.0f);
    }

	public void BulletTimeOn(){
		TheGame.BulletTime(true);
	}
    public void BulletTimeOff() { 
		TheGame.BulletTime(false);
	}
	
	public void PlaySuckAlienIn() {
        
    }
	
	public void PlaySwipeSound() {
		// Random.Range with int bounds excludes the upper one, so any index from 0 to Length - 1
		// can be picked.
		ManualSingleton<SoundManager>.instance.PlayOneShot(audio, SwipeSounds[Random.Range(0, SwipeSounds.Length)], 1.0f);
	}

    public void AlienCaught()
    {
        // With no alien in the catchment area nothing happens, neither catch nor miss; only a
        // failed catch attempt is reported as a miss.
        if (PlayerControl.I().CurrentAlienInCatchmentArea != null)
        {
            if (PlayerControl.I().CatchCurrentTargetAlien())
            {
                ManualSingleton<SoundManager>.instance.PlayOneShot(audio, AlienCatch, 1.0f);
                CatchParticle.Play();
            }
            else
            {
                //assume miss
                MiniMissionManager.EventPlayerMiss();
            }
        }
    }
	
	public void PlayPickUpSuccess() {
		ManualSingleton<SoundManager>.instance.PlayOneShot(audio, SuccessClip,1.0f);	
	}
	
	public void StartDuckParticle() {
		DuckParticle.Play ();
		DuckParticleTimerStart = Time.time;
	}
	
	public void StopDarkParticle() {
		DuckParticle.Stop ();
		DuckParticleTimerStart = 0;
	}
}
