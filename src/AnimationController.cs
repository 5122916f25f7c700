/*
 * Drives a legacy Animation component from gameplay calls, mapping each AnimationIDs value to a
 * clip name registered through SetupAnimation. Action methods set a shared State, an Override flag
 * and a run Modifier, then play or cross-fade the chosen clip and usually queue the running or
 * boosting loop behind it. Animation events added to clips call SetRunningState and SetOverride
 * back by name, and the DeferRun coroutine returns to running after a delay, which Die and Stunned
 * cancel. Every ID a method plays must be registered through SetupAnimation before that method
 * runs.
 */
using UnityEngine;
using System;
using System.Collections;

/*
	The idea behind AnimationController is to centralise animation management.
	Every script that uses the animations controls independently is sequenced by this script
	In theory, this preserves a single point through which to query the status of the players
	animation at any time.
*/
public class AnimationController : MonoBehaviour
{
	/// <summary>
	/// Indexes the three per-animation arrays; ANIM_MAX only sets their size and is not a valid
	/// index.
	/// </summary>
	public enum AnimationIDs
    {
        ANIM_NONE = 0,
        ANIM_RUN,
        ANIM_RUN_CELEBRATE,
        ANIM_RUN_LOOK_BACK,
        ANIM_RUN_STUNNED,
        ANIM_RUN_SLIDE_LEFT,
        ANIM_RUN_SLIDE_RIGHT,
        ANIM_RUN_TURN_LEFT,
        ANIM_RUN_TURN_RIGHT,
        ANIM_RUN_DUCK,
        ANIM_RUN_JUMP,
        ANIM_RUN_SWIPE,
		ANIM_RUN_SWIPE_BIG,

		ANIM_BOOST,
		ANIM_BOOST_SLIDE_LEFT,
		ANIM_BOOST_SLIDE_RIGHT,
		ANIM_BOOST_TURN_LEFT,
		ANIM_BOOST_TURN_RIGHT,
		ANIM_BOOST_DUCK,
		ANIM_BOOST_JUMP,
		ANIM_BOOST_SWIPE,
		ANIM_BOOST_SWIPE_BIG,

		ANIM_CAUGHT,
		ANIM_COLLIDE_STUNNED,
		ANIM_COLLIDE_DIE,
		ANIM_COLLIDE_DIE2,
		ANIM_GET_READY,

		ANIM_MAX
    };

    public enum AnimationStates
    {
        AS_NONE = 0,
        AS_RUNNING,
        AS_DUCKING,
        AS_JUMPING,
        AS_LOOKING_BACK,
        AS_SLIDING,
        AS_STUNNED,
		AS_SWIPING,
		AS_SWIPING_BIG,
		AS_CELEBRATING,
		AS_GETTING_READY,
    };

	public enum RunModifiers
	{
		RM_NONE,
		RM_BOOSTING,
	};

	public enum SlideDirections
	{
		SD_LEFT,
		SD_RIGHT,
	};

	/// <summary>
	/// Read through CanOverride; actions that must finish set it false, and a SetOverride animation
	/// event can set it back to true partway through a clip.
	/// </summary>
	private bool 						Override           				= false;
	private Animation					TheAnimation					= null;

	private AnimationController.AnimationStates				State			= AnimationController.AnimationStates.AS_NONE;
	/// <summary>
	/// While RM_BOOSTING, Run, Duck, Jump, Swipe, Turn and Slide pick the ANIM_BOOST variants.
	/// </summary>
	private AnimationController.RunModifiers				Modifier		= AnimationController.RunModifiers.RM_NONE;

	/// <summary>
	/// Events from AddOverrideCallback and AddRunningStateCallback, stored per ID; the same objects
	/// are also attached to the clips.
	/// </summary>
	private AnimationEvent[]				OverrideEvents					= new AnimationEvent[(int)AnimationIDs.ANIM_MAX];
    private AnimationEvent[]                RunStateEvents                  = new AnimationEvent[(int)AnimationIDs.ANIM_MAX];
	/// <summary>
	/// Filled by SetupAnimation; an ID that was never set stays null here.
	/// </summary>
	private string[]						AnimationNames					= new string[(int)AnimationIDs.ANIM_MAX];

		// Use this for initialization
		void Awake()
		{
			// Every other method uses TheAnimation, so this GameObject needs an Animation
			// component.
			TheAnimation = this.gameObject.GetComponent<Animation>();
		}

		void SetState(AnimationController.AnimationStates state, bool can_override = true)
		{
			State = state;
			Override = can_override;
		}

		/// <summary>
		/// Unlike SetState, also replaces Modifier; called with defaults it clears boosting and
		/// sets Override true.
		/// </summary>
		void SetStateAndModifier(AnimationController.AnimationStates state, bool can_override = true, AnimationController.RunModifiers mod = AnimationController.RunModifiers.RM_NONE)
		{
			State = state;
			Override = can_override;
			Modifier = mod;
		}

			// Callback for animations
		void SetRunningState()
		{
			// Invoked by name from events added by AddRunningStateCallback, so the name must match
			// that string. It only updates State and Override; the clip itself comes from the
			// queued calls.
			if(State != AnimationStates.AS_RUNNING)
			{
				SetState(AnimationController.AnimationStates.AS_RUNNING);
			}
		}

			// Callback for animations
		void SetOverride()
		{
			// Invoked by name from events added by AddOverrideCallback, letting a non-overridable
			// action be interrupted once the event time is reached.
			Override = true;
		}

		IEnumerator DeferRun(float seconds = 4.0f)
		{
			yield return new WaitForSeconds(seconds);

			// Resets Modifier to RM_NONE, so the plain ANIM_RUN clip is cross-faded even if
			// boosting was set before the wait.
			SetStateAndModifier(AnimationStates.AS_RUNNING);
			TheAnimation.CrossFade(AnimationNames[(int)AnimationIDs.ANIM_RUN]);
		}

		// Public Functions
		public void SetupAnimation(AnimationIDs anim_id, string name_ref, bool running_callback = false, bool override_callback = false, float override_time = 0.0f, float anim_speed = 1.0f)
        {
            // Stored first because both callback helpers look the clip up through AnimationNames.
            AnimationNames[(int)anim_id] = name_ref;

            if(anim_speed != 1.0f)
            {
                SetAnimationSpeed(AnimationNames[(int)anim_id], anim_speed);
            }

            if(running_callback)
            {
                // Places the running-state event near the end, at 95% of the clip length by
                // default.
                AddRunningStateCallback(anim_id, true);
            }

            if(override_callback)
            {
                AddOverrideCallback(anim_id, override_time);
            }
        }

		public void StopAnimations()
		{
			if (TheAnimation.isPlaying)
			{
				TheAnimation.Stop();
			}
		}

		public void SetAnimationSpeed(string anim_name, float speed)
		{
			foreach (AnimationState state in TheAnimation)
			{
				// Prefix match: a speed set for "Run" also applies to any state whose name starts
				// with "Run".
				if (state.name.StartsWith(anim_name))
				{
					state.speed = speed;
				}
			}
		}

		public void AddRunningStateCallback(AnimationIDs anim_id, bool at_end = false, float amt = 0.95f)
        {
            AnimationState anim = TheAnimation[AnimationNames[(int)anim_id]];

            if (anim != null)
            {
                AnimationEvent running_set = new AnimationEvent();

                if (running_set != null)
                {
                    running_set.functionName = "SetRunningState";
                    // With at_end, a 2 second clip and amt 0.95 give an event at 1.9 seconds;
                    // otherwise the event sits at the clip start.
                    running_set.time = (at_end == true?anim.length * amt:0.0f);
                    // The event is added to the clip itself, so calling again for the same ID adds
                    // another event; the array only keeps the latest.
                    anim.clip.AddEvent(running_set);

                    RunStateEvents[(int)anim_id] = running_set;
                }
            }
        }

		public void AddOverrideCallback(AnimationIDs anim_id, float time)
		{
            AnimationState anim = TheAnimation[AnimationNames[(int)anim_id]];

			if (anim != null)
			{
				AnimationEvent override_set = new AnimationEvent();

				if (override_set != null)
				{
					override_set.functionName = "SetOverride";
					// time is a fraction of the length: 0.5 on a 2 second clip fires SetOverride
					// at 1 second.
					override_set.time = anim.length * time;
					anim.clip.AddEvent(override_set);

                    OverrideEvents[(int)anim_id] = override_set;
				}
			}
		}

			// Starts the running animation, cancelling anything currently playing
		public void Run()
		{
			SetState(AnimationStates.AS_RUNNING);
			// State is set before the cross-fade, so Turn blending works again straight away.
			TheAnimation.CrossFade(AnimationNames[(int)(Modifier == AnimationController.RunModifiers.RM_BOOSTING?AnimationIDs.ANIM_BOOST:AnimationIDs.ANIM_RUN)]);
		}

		public void Boost(bool boost_state)
		{
			if(boost_state)
			{
				// Both branches set Modifier before calling Run, so Run picks the matching loop.
				Modifier = RunModifiers.RM_BOOSTING;
				Run();
			}
			else
			{
				Modifier = RunModifiers.RM_NONE;
				Run();
			}
		}
		
			// Starts the celebration animation, queueing up running
		public void Celebrate()
		{
			SFXGlobalPlayer.I().PlaySFXCelebration();
			// Boosting is cleared and Override blocked for the celebration; DeferRun restores
			// running after 4 seconds.
			SetStateAndModifier(AnimationStates.AS_CELEBRATING, false, RunModifiers.RM_NONE);
			TheAnimation.CrossFade(AnimationNames[(int)AnimationIDs.ANIM_RUN_CELEBRATE]);
			StartCoroutine(DeferRun(4.0f));
		}

			// Plays the death animation
		public void Die()
		{
			// Cancels any pending DeferRun so it can't cross-fade back to running over the death
			// clip; State is left unchanged.
			StopAllCoroutines();
			TheAnimation.Play(AnimationNames[(int)AnimationIDs.ANIM_COLLIDE_DIE2]);
		}

			// plays the duck animation
			// blend causes it to blend with the current animation rather than cutting
		public void Duck(bool blend = false)
		{
			int anim_id = (int)AnimationIDs.ANIM_RUN_DUCK;
			int queued_anim = (int)AnimationIDs.ANIM_RUN;

			// Override stays false until a SetOverride event or a later action changes it.
			SetState(AnimationStates.AS_DUCKING, false);

			if(Modifier == RunModifiers.RM_BOOSTING)
			{
				anim_id = (int)AnimationIDs.ANIM_BOOST_DUCK;
				queued_anim = (int)AnimationIDs.ANIM_BOOST;
			}

			// Rewind restarts the clip from its first frame when ducking again while it still
			// plays.
			TheAnimation.Rewind(AnimationNames[anim_id]);

			// Blending cross-fades in and out; otherwise Play cuts in, and PlayQueued starts the
			// loop once the duck clip finishes.
			if(blend == true)
			{
				TheAnimation.CrossFade(AnimationNames[anim_id]);
				TheAnimation.CrossFadeQueued(AnimationNames[queued_anim]);
			}
			else
			{
					// Stop anything playing already
				TheAnimation.Play(AnimationNames[anim_id]);
				TheAnimation.PlayQueued(AnimationNames[queued_anim]);
			}
		}

			// Plays the get ready animation.
		public void GetReady()
		{
			SetState(AnimationStates.AS_GETTING_READY);
			TheAnimation.Rewind(AnimationNames[(int)AnimationIDs.ANIM_GET_READY]);
			TheAnimation.Play(AnimationNames[(int)AnimationIDs.ANIM_GET_READY]);
		}

			// plays the jump animation
			// blend causes it to blend with the current animation rather than cutting
		public void Jump(bool blend = false)
		{
			int anim_id = (int)AnimationIDs.ANIM_RUN_JUMP;
			int queued_anim = (int)AnimationIDs.ANIM_RUN;

			SetState(AnimationStates.AS_JUMPING, false);

			if(Modifier == RunModifiers.RM_BOOSTING)
			{
				anim_id = (int)AnimationIDs.ANIM_BOOST_JUMP;
				queued_anim = (int)AnimationIDs.ANIM_BOOST;
			}

			TheAnimation.Rewind(AnimationNames[anim_id]);
			if(blend == true)
			{
				TheAnimation.CrossFade(AnimationNames[anim_id]);
			}
			else
			{
				TheAnimation.Play(AnimationNames[anim_id]);
			}

			// Unlike Duck, the return to the loop is always cross-faded, however the jump started.
			TheAnimation.CrossFadeQueued(AnimationNames[queued_anim]);
		}

		// Plays a looks back animation.
            // Delay - time to spend looking back.
		public void LookBack(float delay)
		{
			// Default arguments clear boosting and leave Override true, so other actions can cut
			// the look back short; DeferRun returns to ANIM_RUN after delay seconds.
			SetStateAndModifier(AnimationStates.AS_LOOKING_BACK);

            TheAnimation.Rewind(AnimationNames[(int)AnimationIDs.ANIM_RUN_LOOK_BACK]);
            TheAnimation.CrossFade(AnimationNames[(int)AnimationIDs.ANIM_RUN_LOOK_BACK]);
			StartCoroutine(DeferRun(delay));
		}

			// Performs a swipe animation, queueing up running
		public void Swipe()
		{
            int anim_id = (int)AnimationIDs.ANIM_RUN_SWIPE;
			int queued_anim = (int)AnimationIDs.ANIM_RUN;

			// Swiping leaves Override true, so the swipe can be interrupted at once.
			SetState(AnimationStates.AS_SWIPING);

			if(Modifier == RunModifiers.RM_BOOSTING)
			{
				anim_id = (int)AnimationIDs.ANIM_BOOST_SWIPE;
				queued_anim = (int)AnimationIDs.ANIM_BOOST;
			}

			TheAnimation.Rewind(AnimationNames[anim_id]);
			TheAnimation.CrossFade(AnimationNames[anim_id]);
			TheAnimation.CrossFadeQueued(AnimationNames[queued_anim]);
		}

		public void SwipeBig()
		{
			// There is no boost variant: the big swipe and a queued ANIM_RUN are used even while
			// boosting, and Modifier keeps its value.
			SetState(AnimationStates.AS_SWIPING_BIG, false);

			TheAnimation.Rewind(AnimationNames[(int)AnimationIDs.ANIM_RUN_SWIPE_BIG]);
			TheAnimation.CrossFade(AnimationNames[(int)AnimationIDs.ANIM_RUN_SWIPE_BIG]);
			TheAnimation.CrossFadeQueued(AnimationNames[(int)AnimationIDs.ANIM_RUN]);
		}

		public void Turn(float turn_amt, float max_amt)
		{
			// Blending only happens while running; in any other state the call does nothing.
			if (State == AnimationStates.AS_RUNNING)
			{
				// A negative turn_amt selects the clip held in right_turn_anim, which is the
				// TURN_LEFT ID; a positive one selects TURN_RIGHT.
				int right_turn_anim = (int)AnimationIDs.ANIM_RUN_TURN_LEFT;
				int left_turn_anim = (int)AnimationIDs.ANIM_RUN_TURN_RIGHT;

				int run_anim = (int)AnimationIDs.ANIM_RUN;

				// Fraction of the maximum: turn_amt -3 with max_amt 10 gives 0.3. Keeping
				// |turn_amt| within max_amt keeps both weights between 0 and 1.
				float turn_val = Mathf.Abs(turn_amt) / max_amt;

				if(Modifier == RunModifiers.RM_BOOSTING)
				{
					run_anim = (int)AnimationIDs.ANIM_BOOST;
					right_turn_anim = (int)AnimationIDs.ANIM_BOOST_TURN_LEFT;
					left_turn_anim = (int)AnimationIDs.ANIM_BOOST_TURN_RIGHT;
				}

					// normalise to allow for rounding errors
				float run_val = 0.0f;

				// Below 1% the turn weight snaps to 0 and the run clip gets full weight.
				if(turn_val < 0.01f)
				{
					turn_val = 0.0f;
					run_val = 1.0f;

				}
				else
				{
					// The weights sum to 1: for 0.3 the run clip gets 0.7.
					run_val = 1.0f - turn_val;
				}

				int turn_anim = (turn_amt < 0?right_turn_anim:left_turn_anim);

				// Both weights fade over 0.1 seconds, so calling every frame moves smoothly
				// between clips.
				TheAnimation.Blend(AnimationNames[run_anim], run_val, 0.1f);
				TheAnimation.Blend(AnimationNames[turn_anim], turn_val, 0.1f);
			}
		}

			// Plays the sliding animation
        public void Slide(SlideDirections dir)
        {
			int left_anim = (int)AnimationIDs.ANIM_RUN_SLIDE_LEFT;
			int right_anim = (int)AnimationIDs.ANIM_RUN_SLIDE_RIGHT;

			// Nothing is queued after the slide clip; State stays AS_SLIDING until a
			// SetRunningState event or another action changes it.
			SetState(AnimationStates.AS_SLIDING, false);

			if(Modifier == RunModifiers.RM_BOOSTING)
			{
				left_anim = (int)AnimationIDs.ANIM_BOOST_SLIDE_LEFT;
				right_anim = (int)AnimationIDs.ANIM_BOOST_SLIDE_RIGHT;
			}

			int anim_id = (dir == AnimationController.SlideDirections.SD_LEFT?left_anim:right_anim);

            TheAnimation.Rewind(AnimationNames[anim_id]);
			TheAnimation.CrossFade(AnimationNames[anim_id]);
		}

			// Plays the stunned animation, return to running afterwards
        public void Stunned()
        {
			StopAllCoroutines();
			SetStateAndModifier(AnimationStates.AS_STUNNED, false, RunModifiers.RM_NONE);

			// Play cuts to the collision clip, then the stunned run and plain ANIM_RUN follow in
			// order, each cross-faded.
			TheAnimation.Play(AnimationNames[(int)AnimationIDs.ANIM_COLLIDE_STUNNED]);
			TheAnimation.CrossFadeQueued(AnimationNames[(int)AnimationIDs.ANIM_RUN_STUNNED]);
			TheAnimation.CrossFadeQueued(AnimationNames[(int)AnimationIDs.ANIM_RUN]);
        }

		// Property getters
		public bool CanOverride()
		{
			// False while an action that passed false to SetState is in progress, until a
			// SetOverride event or a later action sets it again.
			return Override;
		}

		public bool IsBoosting()
		{
			return Modifier == RunModifiers.RM_BOOSTING;
		}

		public bool IsDucking()
		{
			return State == AnimationStates.AS_DUCKING;
		}

		public bool IsJumping()
		{
			return State == AnimationStates.AS_JUMPING;
		}

		public bool IsLookingBack()
		{
			return State == AnimationStates.AS_LOOKING_BACK;
		}

		public bool IsRunning()
		{
			return State == AnimationStates.AS_RUNNING;
		}

		public bool IsStunned()
		{
			return State == AnimationStates.AS_STUNNED;
		}

		public bool IsSwiping()
		{
			return State == AnimationStates.AS_SWIPING;
		}

		public string GetStateString()
		{
			return State.ToString();
		}
}
