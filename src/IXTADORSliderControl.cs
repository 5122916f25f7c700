/*
 * While hovered, moves the UISlider on this object by 0.025 per frame while the left stick is held
 * left or right.
 */
using UnityEngine;

public class IXTADORSliderControl : MonoBehaviour {
	private bool IsActive = false;
	private UISlider TheSlider;
	
	void Start()
	{
		TheSlider = GetComponent<UISlider>();
	}
	
	void Update()
	{
		if( IsActive )
		{
			if( IXTADORInputControl.IsLeftStickLeftStill() )
			{
				TheSlider.sliderValue -= 0.025f;
			}
			if( IXTADORInputControl.IsLeftStickRightStill() )
			{
				TheSlider.sliderValue += 0.025f;
			}
		}
	}
	
	/// <summary>
	/// OnHover messages switch stick control of the slider on and off.
	/// </summary>
	public void OnHover( bool is_hover )
	{
		IsActive = is_hover;
	}
}
