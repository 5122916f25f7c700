/*
 * Measures game time elapsed since the last Reset, with an On flag that Reset sets and Stop
 * clears.
 */
using UnityEngine;

public class QuickTimer 
{
	public QuickTimer()
	{
		On = false;
		RecTime = 0.0f;
	}

	public bool On {get; set;}
	public float RecTime {get; set;}

	public void Reset()
	{
		RecTime =  Time.time;
		On = true;
	}

	public void Stop()
	{
		On = false;
		RecTime = 0;
	}

	public float Difference()
	{
		// After Stop or construction RecTime is 0, so this returns the total game time.
		return Time.time - RecTime;
	}
}
