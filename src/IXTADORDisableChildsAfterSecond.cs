using UnityEngine;

/// <summary>
/// Deactivate this object after a set amount of time
/// </summary>
public class IXTADORDisableChildsAfterSecond : MonoBehaviour
{
	/// <summary>
	/// Number of seconds to elapse before making this object inactive
	/// </summary>
	public float SecondsBeforeDeactivation;
	
	/// <summary>
	/// When do we deactivate?
	/// </summary>
	private float StartTimer;
	
	void Start()
	{
		// Both Start and OnEnable reset the deadline, so each re-activation waits the full
		// SecondsBeforeDeactivation again, in real time.
		StartTimer = Time.realtimeSinceStartup + SecondsBeforeDeactivation;
	}
	
	public void OnEnable()
	{
		StartTimer = Time.realtimeSinceStartup + SecondsBeforeDeactivation;
	}
	
	void Update()
	{
		if( Time.realtimeSinceStartup >= StartTimer )
		{
			this.gameObject.SetActive( false );
		}
	}
}
