/*
 * Drives the tutorial overlay, made of one text label plus arrow, swipe-particle, tilt, stick and
 * button hint objects that Start finds by name and hides. Callers reach the panel through the
 * static I() accessor and call the Do methods. Each Do method starts a coroutine that shows one
 * hint object for a duration, or until its particles die, and then hides it again. Timed messages
 * from ShowTutorialMessage are faded out in Update once their expiry time passes, and
 * HasTutorialMessageFinished reports when that has happened. CleanupPanel stops every coroutine
 * and hides everything at once.
 */
using UnityEngine;
using System.Collections;

/**
 * GUI class to control the tutorial messages, animations and highlights.
 **/
public class TutorialPanel : MonoBehaviour
{
    private bool TutorialMessageFade = true;
    private bool TutorialMessageFinished = false;
    /// <summary>
    /// Lerp factor from the text colour to the fade colour; during a fade it grows by 4 per second,
    /// so a full fade takes about a quarter of a second.
    /// </summary>
    private float TutorialMessageFadeStep = 0;
    /// <summary>
    /// Absolute Time.time at which the current message starts to expire; 0 means the message has no
    /// expiry and Update leaves it alone.
    /// </summary>
    private float TutorialMessageTimer = 0;
    private int TutorialLineWidth;
    private Color TutorialMessageFadeColour;
    /// <summary>
    /// The fade target is the text colour with alpha 0, and SetTutorialMessageColour keeps the two
    /// in step.
    /// </summary>
    private Color TutorialMessageTextColour;

    private GameObject ArrowDown;
    private GameObject ArrowLeft;
    private GameObject ArrowRight;
    private GameObject ArrowUp;
    private GameObject Boost;
    private GameObject PowerUp;
    private GameObject SwipeDown;
    private GameObject SwipeLeft;
    private GameObject SwipeRight;
    private GameObject SwipeUp;
    private GameObject TiltPad;
    private GameObject TutorialLeftStick;
    private GameObject TutorialRightStick;
    private GameObject TutorialShoulderLeft;
    private GameObject TutorialShoulderRight;
    private GameObject TutorialButtonAB;
    private GameObject TutorialButtonA;
    private GameObject TutorialButtonY;

    public UILabel TutorialMessage;
    public ParticleSystem SwipeParticle;

    /// <summary>
    /// Set in Start, so I() returns null until this panel's Start has run.
    /// </summary>
    private static TutorialPanel TutorialPanelInstance = null;

    void Awake()
    {
        // The label's configured wrap width is saved because the swipe effect sets lineWidth to 0,
        // and ShowTutorialMessage restores this value on every call.
        this.TutorialLineWidth = TutorialMessage.lineWidth;
    }


    // Use this for initialization
    void Start()
    {
        TutorialPanelInstance = this;

        // tutorial arrows
        this.ArrowDown      = transform.Find("tutorial_arrow_D").gameObject;
        this.ArrowLeft      = transform.Find("tutorial_arrow_L").gameObject;
        this.ArrowRight     = transform.Find("tutorial_arrow_R").gameObject;
        this.ArrowUp        = transform.Find("tutorial_arrow_U").gameObject;

        // tutorial animtaions
        this.Boost          = transform.Find("tutorial_particle_touch1").gameObject;
        this.PowerUp        = transform.Find("tutorial_particle_touch2").gameObject;
        this.SwipeDown      = transform.Find("tutorial_particle_arrow_D").gameObject;
        this.SwipeLeft      = transform.Find("tutorial_particle_arrow_L").gameObject;
        this.SwipeRight     = transform.Find("tutorial_particle_arrow_R").gameObject;
        this.SwipeUp        = transform.Find("tutorial_particle_arrow_U").gameObject;
        this.TiltPad        = transform.Find("tutorial_HUD_ipad").gameObject;

        // As with the calls above, each name must exist under this transform, since .gameObject is
        // read on the result of transform.Find, which is null for a missing child.
        this.TutorialLeftStick          = transform.Find("tutorial_left_stick").gameObject;
        this.TutorialRightStick         = transform.Find("tutorial_right_stick").gameObject;
        this.TutorialShoulderLeft       = transform.Find("tutorial_shoulder_left").gameObject;
        this.TutorialShoulderRight      = transform.Find("tutorial_shoulder_right").gameObject;
        this.TutorialButtonAB           = transform.Find("tutorial_alternative_right_stick").gameObject;
        // These two are searched scene-wide with GameObject.Find, can be null and are not hidden
        // here, which is why CleanupPanel checks them for null.
        this.TutorialButtonY            = GameObject.Find("tutorial_button_x");
        this.TutorialButtonA            = GameObject.Find("tutorial_button_b");

        NGUITools.SetActive(ArrowDown, false);
        NGUITools.SetActive(ArrowLeft, false);
        NGUITools.SetActive(ArrowRight, false);
        NGUITools.SetActive(ArrowUp, false);

        NGUITools.SetActive(Boost, false);
        NGUITools.SetActive(PowerUp, false);
        NGUITools.SetActive(SwipeDown, false);
        NGUITools.SetActive(SwipeLeft, false);
        NGUITools.SetActive(SwipeRight, false);
        NGUITools.SetActive(SwipeUp, false);
        NGUITools.SetActive(TiltPad, false);

        NGUITools.SetActive(TutorialLeftStick, false);
        NGUITools.SetActive(TutorialRightStick, false);
        NGUITools.SetActive(TutorialShoulderLeft, false);
        NGUITools.SetActive(TutorialShoulderRight, false);
        NGUITools.SetActive(TutorialButtonAB, false);

        // Starts with white text and a transparent white fade target.
        SetTutorialMessageColour(Color.white);
    }

    public void CleanupPanel()
    {
        // Stopped coroutines never reach their own deactivation step, so every hint they may have
        // shown is explicitly hidden below.
        StopAllCoroutines();

        NGUITools.SetActive(ArrowDown, false);
        NGUITools.SetActive(ArrowLeft, false);
        NGUITools.SetActive(ArrowRight, false);
        NGUITools.SetActive(ArrowUp, false);

        NGUITools.SetActive(Boost, false);
        NGUITools.SetActive(PowerUp, false);
        NGUITools.SetActive(SwipeDown, false);
        NGUITools.SetActive(SwipeLeft, false);
        NGUITools.SetActive(SwipeRight, false);
        NGUITools.SetActive(SwipeUp, false);
        NGUITools.SetActive(TiltPad, false);

        NGUITools.SetActive(TutorialLeftStick, false);
        NGUITools.SetActive(TutorialRightStick, false);
        NGUITools.SetActive(TutorialShoulderLeft, false);
        NGUITools.SetActive(TutorialShoulderRight, false);
        NGUITools.SetActive(TutorialButtonAB, false);
        if (TutorialButtonY != null) NGUITools.SetActive(TutorialButtonY, false);
        if (TutorialButtonA != null) NGUITools.SetActive(TutorialButtonA, false);

        // An empty message with seconds 0 clears the text, restores colour and scale, and zeroes
        // the timer.
        this.ShowTutorialMessage(string.Empty);
    }


    // Update is called once per frame
    void Update()
    {
        // Fade out messages that have been displayed for longer than our setting.
        if (TutorialMessageTimer != 0 && Time.time >= TutorialMessageTimer)
        {
            // With fading disabled this stays true, so the message is cleared on the first frame
            // after expiry.
            bool remove_message = true;
            if (TutorialMessageFade)
            {
                // Color.Lerp clamps the step to 1; for white text the alpha is 1 - step, e.g. step
                // 0.5 gives alpha 0.5, and at 60 fps the step gains about 0.067 per frame, so
                // alpha reaches 0.01 or below after about 16 frames.
                Color new_colour = Color.Lerp(TutorialMessageTextColour, TutorialMessageFadeColour, TutorialMessageFadeStep);
                if (new_colour.a > 0.01f)
                {
                    remove_message = false;
                }
                TutorialMessage.color = new_colour;
                TutorialMessageFadeStep += (4.0f * Time.deltaTime);
            }

            // Zeroing the timer stops further fading; TutorialMessageFinished stays true until the
            // next ShowTutorialMessage.
            if (remove_message)
            {
                TutorialMessage.text = string.Empty;
                TutorialMessageTimer = 0;
                TutorialMessageFinished = true;
            }
        }
    }

    /// <summary>
    /// Play animation on meshes that might only require one particle effect.
    /// </summary>
    /// <param name="anim_object"></param>
    /// <returns></returns>
    private IEnumerator PlayTutorialParticles(GameObject anim_object, float start_delay = 0)
    {
        // An active object means a previous run is still in progress, so this call does nothing.
        if (!anim_object.active)
        {
            NGUITools.SetActive(anim_object, true);

            // Without a ParticleSystem in the children the rest is skipped and the object stays
            // active.
            ParticleSystem particles = anim_object.GetComponentInChildren<ParticleSystem>();
			if (particles != null)
	        {
	            // The delay runs after activation, so the object is visible but idle during it.
	            if (start_delay > 0)
	            {
	                yield return new WaitForSeconds(start_delay);
	            }
	
	            particles.Play();
	
	            // IsAlive stays true while any particle remains, so the object is hidden only once
	            // the last particle has died.
	            while (particles.IsAlive())
	            {
	                yield return null;
	            }
	
	            NGUITools.SetActive(anim_object, false);
	        }
		}
    }

    /// <summary>
    /// Play animation on meshes that might only require one legacy animation.
    /// </summary>
    /// <param name="anim_object"></param>
    /// <returns></returns>
    private IEnumerator PlayTutorialAnimation(GameObject anim_object, float time)
    {
        if (!anim_object.active)
        {
            NGUITools.SetActive(anim_object, true);
            // Needs a legacy Animation component in the children; time is how long the object
            // stays visible, not a wait before it starts.
            anim_object.GetComponentInChildren<Animation>().Play();

            yield return new WaitForSeconds(time);

            NGUITools.SetActive(anim_object, false);
        }
    }

    /// <summary>
    /// Show a sprite for a period of time.
    /// </summary>
    /// <param name="sprite_object"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator ShowTutorialSprite(GameObject sprite_object, float time)
    {
        // Calls made while the sprite is already showing are ignored rather than extending its
        // time.
        if (!sprite_object.active)
        {
            NGUITools.SetActive(sprite_object, true);
            yield return new WaitForSeconds(time);
            NGUITools.SetActive(sprite_object, false);
        }
    }

    /// <summary>
    /// Make the message appear in particle style
    /// </summary>
    /// <returns></returns>
    public IEnumerator MakeMessageAppearEffect()
    {
        this.SwipeParticle.Play();
        float t = 0.0f;
		// Captures the x scale that ShowTutorialMessage has just set to size, used as the target
		// width.
		float current_x = this.TutorialMessage.cachedTransform.localScale.x;
        while (t < 1.0f)
        {
			Vector3 local_size = TutorialMessage.cachedTransform.localScale;
            // t * 4 reaches 1 after a quarter second and Mathf.Lerp clamps, so with size 100 the x
            // scale is 40 at t = 0.1 and 100 from t = 0.25; the loop then idles until t reaches 1.
            local_size.x = Mathf.Lerp(0, current_x, t * 4.0f);
			TutorialMessage.cachedTransform.localScale = local_size;
			

	        t += Time.deltaTime;
            yield return null;
        }
    }

	/// <summary>
	/// Show a GUI message.
	/// </summary>
	/// <param name="message"></param>
	/// <param name="seconds"></param>
	/// <param name="to_upper"></param>
	/// <param name="size"></param>
	/// <param name="swipe_effect"></param>
    public void ShowTutorialMessage(string message, float seconds = 0, bool to_upper = true, float size = 100.0f, bool swipe_effect = false)
    {
        // Resetting the finished flag, fade step and colour lets a new message replace one that is
        // mid-fade.
        TutorialMessageFinished = false;
        TutorialMessageFadeStep = 0.0f; // Reset the fade amount.
        TutorialMessage.color = TutorialMessageTextColour; // Reset the message colur ready to fade out.
        TutorialMessage.text = (to_upper) ? message.ToUpper() : message;
        TutorialMessage.cachedTransform.localScale = new Vector3(size, size, 1.0f);
		// Restores the wrap width saved in Awake, undoing any earlier swipe effect.
		TutorialMessage.lineWidth = this.TutorialLineWidth;

        if (swipe_effect && message != string.Empty)
        {
            // NGUI treats a line width of 0 as no wrapping limit while the label is stretched from
            // zero width.
            TutorialMessage.lineWidth = 0;
            // This colour lasts only until the fade begins, because Update lerps from
            // TutorialMessageTextColour.
            TutorialMessage.color = new Color(1.0f, 0.8235294f, 0.039215688f);
            // Started by name, so StopAllCoroutines in CleanupPanel stops it too; if cut short,
            // the x scale stays partial until the next call resets it.
            StartCoroutine("MakeMessageAppearEffect");
        }

        // Set a time on the message so it can fade out.
        if (seconds == 0)
        {
            // Zero means no expiry: the text stays until another ShowTutorialMessage or
            // HideTutorialMessage.
            TutorialMessageTimer = 0.0f; // Clear the message.
        }
        else
        {
            // Example: called at Time.time 10 with seconds 3, Update begins fading at 13.
            TutorialMessageTimer = Time.time + seconds;
        }
    }

    /// <summary>
    /// Hine the message by waiting until it fades out.
    /// </summary>
    public void HideTutorialMessage()
    {
        // Expiry is set to now, so the next Update starts the normal fade, or clears the text at
        // once when fading is off.
        TutorialMessageTimer = Time.time;
    }

    /// <summary>
    /// Set the colour of the tutorial message.
    /// </summary>
    /// <param name="c"></param>
    public void SetTutorialMessageColour(Color c)
    {
        // Example: for Color.white the fade target is (1, 1, 1, 0), so fading changes only the
        // opacity.
        this.TutorialMessageTextColour = c;
        this.TutorialMessageFadeColour = this.TutorialMessageTextColour;
        this.TutorialMessageFadeColour.a = 0.0f;
    }

    /// <summary>
    /// Play an animation on the right stick.
    /// </summary>
    /// <param name="anim"></param>
    public void RightStickAnimPlay(string anim)
    {
        // Plays the named clip on the legacy Animation component of the right stick object.
        TutorialRightStick.animation.Play(anim);
    }

    /// <summary>
    /// Get access to the right stick tranform.
    /// </summary>
    /// <returns></returns>
    public Transform GetRightStickTransform()
    {
        return TutorialRightStick.transform;
    }

    /// <summary>
    /// Tells the GUI message if it should fade.
    /// </summary>
    /// <param name="f"></param>
    public void SetTutorialMessageFade(bool f)
    {
        // Read by Update each frame once a message has expired.
        TutorialMessageFade = f;
    }
    
    /// <summary>
    /// Return true if the GUI message should finish fading.
    /// </summary>
    /// <returns></returns>
    public bool HasTutorialMessageFinished()
    {
        // Only Update sets this to true, when a timed or hidden message is cleared, so a message
        // shown with seconds 0 never finishes on its own.
        return TutorialMessageFinished;
    }

    // ----------------------------------------------------------------
    // animation setting/ configuring

    public void DoArrowDown(float delay)
    {
        // Here and in the other sprite helpers, the delay argument is how long the hint stays
        // visible.
        StartCoroutine(ShowTutorialSprite(ArrowDown, delay));
    }

    public void DoArrowLeft(float delay)
    {
        StartCoroutine(ShowTutorialSprite(ArrowLeft, delay));
    }

    public void DoArrowRight(float delay)
    {
        StartCoroutine(ShowTutorialSprite(ArrowRight, delay));
    }

    public void DoArrowUp(float delay)
    {
        StartCoroutine(ShowTutorialSprite(ArrowUp, delay));
    }

    /// <summary>
    /// For particle hints, start_delay is a wait before Play while the object is already shown.
    /// </summary>
    public void DoBoost(float start_delay)
    {
        StartCoroutine(PlayTutorialParticles(Boost, start_delay));
    }

    public void DoPowerUp(float start_delay)
    {
        StartCoroutine(PlayTutorialParticles(PowerUp, start_delay));
    }

    public void DoSwipeDown()
    {
        // Swipe hints have a fixed display time of 2 seconds.
        StartCoroutine(ShowTutorialSprite(SwipeDown, 2.0f));
    }

    public void DoSwipeLeft()
    {
        StartCoroutine(ShowTutorialSprite(SwipeLeft, 2.0f));
    }

    public void DoSwipeRight()
    {
        StartCoroutine(ShowTutorialSprite(SwipeRight, 2.0f));
    }

    public void DoSwipeUp()
    {
        StartCoroutine(ShowTutorialSprite(SwipeUp, 2.0f));
    }

    /// <summary>
    /// Passed on as the animation's display time, not as a wait before it starts.
    /// </summary>
    public void DoTiltingDevice(float delay)
    {
        StartCoroutine(PlayTutorialAnimation(TiltPad, delay));
    }

    public void DoRightStick(float delay)
    {
        StartCoroutine(ShowTutorialSprite(TutorialRightStick, delay));
    }

    public void DoLeftStick(float delay)
    {
        StartCoroutine(ShowTutorialSprite(TutorialLeftStick, delay));
    }

    public void DoShoulderLeft(float delay)
    {
        StartCoroutine(ShowTutorialSprite(TutorialShoulderLeft, delay));
    }

    public void DoShoulderRight(float delay)
    {
        StartCoroutine(ShowTutorialSprite(TutorialShoulderRight, delay));
    }

    public void DoRightStickAlternative()
    {
        StartCoroutine(ShowTutorialSprite(TutorialButtonAB, 3.0f));
    }
    
    public void DoButtonY()
    {
        StartCoroutine(ShowTutorialSprite(TutorialButtonY, 2.0f));
    }

    public void DoButtonA()
    {
        StartCoroutine(ShowTutorialSprite(TutorialButtonA, 2.0f));
    }

    // ----------------------------------------------------------------
    public static TutorialPanel I() {
        // Returns the panel whose Start ran last, or null if none has run yet.
        return TutorialPanelInstance;
    }
}
