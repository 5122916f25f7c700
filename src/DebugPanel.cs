/*
 * Turns a slider value from 0 to 1 into a delay from 0.25 to 1.5 and rounds it to two decimals. It
 * shows the result on the label and stores it as the player's PowerUp1TouchDelay.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour 
{
	public UILabel TouchPressValue;
	
	private float NumberRangeTranslate(float input_value, float leftMin, float leftMax, float rightMin, float rightMax)
	{
		// This is the source span, and the division fails if it is zero. For example, input 0.5
		// scales to 0.5 × 1.25 + 0.25 = 0.875.
		float rightRange = leftMax - leftMin;
		float result_range = rightMax - rightMin;
 		float value_scaled = (input_value - leftMin) / rightRange;
    	return rightMin + (value_scaled * result_range);
	}
	
	public void OnSliderChange(float slider_value)
	{
		float value_RangeTranslated = NumberRangeTranslate(slider_value, 0f, 1f, .25f, 1.5f);
		// The rounding turns 0.875 into 87.5, then 88, then 0.88.
		value_RangeTranslated = Mathf.Round(value_RangeTranslated * 100.0f) / 100.0f;
		TouchPressValue.text = string.Empty + value_RangeTranslated;
		
		PlayerControl.I().PowerUp1TouchDelay = value_RangeTranslated;
	}
}
