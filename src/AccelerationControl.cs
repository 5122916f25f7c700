/*
 * Each physics step during play, this reads the horizontal input axis and smooths it with a
 * low-pass filter scaled by the tilt gain. It maps the result to a target local x between -40 and
 * 40 and narrows that range by the current block's LimitLeft/LimitRight. It then moves the
 * object's local x toward the target and passes the clamped per-step change to BlendTurn. The tilt
 * gain comes from CloudPrefs in Awake and lives in static fields shared with SetTiltFactor.
 * Trigger callbacks cut speed while overlapping colliders whose names start with the Slow
 * prefixes, and restore the default speed on exit.
 */
using UnityEngine;

public class AccelerationControl : MonoBehaviour
{
    private const float LOW_PASS_FILTER_FACTOR = 0.1f;
    private const float MAX_POSITION_DELTA = 0.4f;
    private const float RUN_LIMIT = 40f;
    private const float TILT_LIMIT = 40;
    private const float TILT_FACTOR_BASE = 4.0f;

    //** WALLSLOWSTUFF
    private bool HitLeftWall = false;
    private bool HitRightWall = false;    

	public static float TiltAdjustmentFactor = 1.0f;
    public static float TiltFactor = TILT_FACTOR_BASE;
        
    private float CurrentPos = 0.0f;
    private Vector3 LowPassVectorTotal = Vector3.zero;
    private float LowPassTotal = 0.0f;
    private float PreviousPos = 0.0f;
    private float PreviousTiltPos = 0.0f;
    private PlayerControl ThePlayerControl;
    public static float AccelValue;

    private Transform cachedTransform;

    void Awake()
    {
        this.useGUILayout = false;
        // Reaches two levels up the hierarchy, so this object must sit at least two levels below a
        // parent whose children include a PlayerControl.
        ThePlayerControl = transform.parent.parent.GetComponentInChildren<PlayerControl>();

		float tilt_adj = CloudPrefs.getFloat("TILT");
		// fall back to the default when the stored value is invalid
		if (tilt_adj <= 0.05f) tilt_adj = 0.225f;
		SetTiltFactor(tilt_adj);
    }

	/// <summary>
	/// Static, so a new setting changes the gain for every instance; the stored value is tripled to
	/// become the input gain used in UpdateAccelerometer.
	/// </summary>
	public static void SetTiltFactor(float tune_val)
	{
		TiltAdjustmentFactor = tune_val * 3.0f;
		// From the base value each time, so repeated calls do not compound; with factor 0.675 it
		// gives 5.4.
		TiltFactor = TILT_FACTOR_BASE * TiltAdjustmentFactor * 2;
	}
    /// <summary>
    /// Linear remap with no clamping, so inputs outside the source range land outside the
    /// destination range. For 0.5 from [-1,1] to [-40,40]: (0.5+1)/2 = 0.75, then -40 + 0.75·80 =
    /// 20.
    /// </summary>
    private float NumberRangeTranslate(float src_range_value, float src_range_min, float src_range_max, float dst_range_min, float dst_range_max)
    {
        float dst_range_diff = dst_range_max - dst_range_min;
        float src_range_diff = src_range_max - src_range_min;
        float ret_value = (src_range_value - src_range_min) / src_range_diff;
        return dst_range_min + (ret_value * dst_range_diff);
    }

    /// <summary>
    /// Exponential smoothing: each call moves the stored total 10% of the way to the sample and
    /// keeps it for the next call.
    /// </summary>
    private Vector3 LowPassFilter(Vector3 sample)
    {
        return LowPassVectorTotal = MathS.Vector3Lerp(LowPassVectorTotal, sample, LOW_PASS_FILTER_FACTOR);
    }

    /// <summary>
    /// Same smoothing on a float; from 0 with repeated samples of 1 the total goes 0.1, 0.19,
    /// 0.271.
    /// </summary>
    private float LowPassFilter(float sample)
    {
        return LowPassTotal = Mathf.Lerp(LowPassTotal, sample, LOW_PASS_FILTER_FACTOR);
    }

    /// <summary>
    /// Only the play state updates the position; in every other state the object keeps its current
    /// x.
    /// </summary>
    void FixedUpdate()
    {
        switch (TheGame.GameState)
        {
            case TheGame.eGameState.STATE_PLAY:
                UpdateAccelerometer();

                break;
        }
    }

	private void UpdateAccelerometer()
	{
		Vector3 accelerometerUpdate = Vector3.zero;

		accelerometerUpdate.x = Input.GetAxisRaw("Horizontal");
		
        // The raw axis in [-1,1] is multiplied by the gain first, so with the default gain of
        // 0.675 the filtered value tops out near 0.675. That maps to (1.675/2)·80 - 40 ≈ 27, not
        // the full 40.
        float dirFactor = LowPassFilter(accelerometerUpdate.x *TiltAdjustmentFactor);
		
        // Published statically so other code can read the filtered input without a reference to
        // this component.
        AccelValue = dirFactor;
        float minpos = -TILT_LIMIT;
        float maxpos = TILT_LIMIT;

        float newpos = 0.0f;

		
        // With tilt inactive the target is the centre line.
        if (ThePlayerControl.IsTiltActive())
        {
            newpos = NumberRangeTranslate(dirFactor, -1f, 1f, -TILT_LIMIT, TILT_LIMIT);
        }
        else
        {
            newpos = 0;
        }

        // MAKE SURE POSITION IS WITHIN LIMITS
        
        if (BlockIdentifier.CurrentBlockProperty.LimitLeft != 0)
        if (BlockIdentifier.CurrentBlockProperty.LimitLeft > minpos) minpos = BlockIdentifier.CurrentBlockProperty.LimitLeft;
        // As with LimitLeft just above, a zero limit means the block sets none; a non-zero limit
        // only ever narrows the ±40 range.
        if (BlockIdentifier.CurrentBlockProperty.LimitRight != 0)
        if (BlockIdentifier.CurrentBlockProperty.LimitRight < maxpos) maxpos = BlockIdentifier.CurrentBlockProperty.LimitRight;

        if (newpos < minpos)
        {
            newpos = minpos;
        }
        else
            if (newpos > maxpos)
            {
                newpos = maxpos;
            }
		
        // Read before the move so that CurrentPos - PreviousPos is this step's displacement.
        PreviousPos = transform.localPosition.x;
        // Inside FixedUpdate, Time.deltaTime is the fixed step; at 0.02 with TiltFactor 5.4 the
        // factor passed to MathS.Vector3Lerp is 0.108.
        transform.localPosition = MathS.Vector3Lerp(transform.localPosition, new Vector3(newpos, transform.localPosition.y, transform.localPosition.z), (Time.deltaTime * TiltFactor)); //how quick we lerp to new position
		
        CurrentPos = transform.localPosition.x;

        // The displacement is clamped to ±0.4, and 0.4 is passed alongside it as the bound.
        ThePlayerControl.BlendTurn(Mathf.Clamp(CurrentPos - PreviousPos, -MAX_POSITION_DELTA, MAX_POSITION_DELTA), MAX_POSITION_DELTA);
	}

    /// <summary>
    /// Hides the inherited transform property and caches the first GetComponent lookup.
    /// </summary>
    new public Transform transform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = GetComponent<Transform>();
            }
            return cachedTransform;
        }
    }

    /// <summary>
    /// A SlowLeft or SlowRight name sets the matching wall flag and clears the other. A
    /// SlowCollider name also disables power-ups, and all three cut speed with
    /// ReduceCurrentSpeed(5, 30).
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        
        bool do_slow = false;
        if (other.name.StartsWith("SlowLeft"))
        {
            HitLeftWall = true;
            HitRightWall = false;
            do_slow = true;
        }
        else if (other.name.StartsWith("SlowRight"))
        {
            HitLeftWall = false;
            HitRightWall = true;        
            do_slow = true;
        }          
		else if (other.name.StartsWith("SlowCollider"))
		{   
			do_slow = true;
			PowerUpManager.I().DisableAllPowerUps();
		}
        
        if (do_slow)
        {
            PlayerControl.I().ReduceCurrentSpeed(5, 30);
        }        
    }

    /// <summary>
    /// Runs every physics step while overlapping. Unlike entry, a SlowCollider here only disables
    /// power-ups and does not call ReduceCurrentSpeed.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {        
        bool do_slow = false;
        if (other.name.StartsWith("SlowLeft"))
        {
            HitLeftWall = true;
            HitRightWall = false;
            do_slow = true;
        }
        else if (other.name.StartsWith("SlowRight"))
        {
            HitLeftWall = false;
            HitRightWall = true;        
            do_slow = true;
        }          
		else if (other.name.StartsWith("SlowCollider"))
		{   
			PowerUpManager.I().DisableAllPowerUps();
		}
        
        if (do_slow)
        {
            PlayerControl.I().ReduceCurrentSpeed(5, 30);
        }
    }

    /// <summary>
    /// Leaving either wall clears both flags; leaving a wall or a SlowCollider restores the default
    /// speed.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.name.StartsWith("SlowLeft") || other.name.StartsWith("SlowRight"))
        {       
            HitLeftWall = false;
            HitRightWall = false;      
            PlayerControl.I().SetDefaultSpeed();
        }  
		else  if (other.name.StartsWith("SlowCollider"))
		{
			PlayerControl.I().SetDefaultSpeed();
		}
    }

}
