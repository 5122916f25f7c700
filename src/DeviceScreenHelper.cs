/*
 * Adjusts the UI once at start from the screen's aspect ratio: an optional fixed UIRoot height, a
 * uniform panel scale for narrow screens and a camera field of view for narrow screens. Each
 * adjustment is skipped when its setting is zero.
 */
using UnityEngine;

public class DeviceScreenHelper : MonoBehaviour {
	public int AndroidUIPanelHeightManual;
	public float UIPanelPortraitXAdjustmentRatio;
	public float UIPanelPortraitXXAdjustmentValue;
	
	public float UICameraFOVAdjustScreenRatio;
	public float UICameraFOVAdjustFOV;
	
	// Use this for initialization
	void Start () {
		// The cast avoids integer division. A 480 by 800 portrait screen gives 0.6, which with a
		// threshold of 0.7 triggers the ratio-based adjustments.
		float screen_ratio = (float)Screen.width / Screen.height;
		
		if(AndroidUIPanelHeightManual > 0) {
			gameObject.GetComponent<UIRoot>().manualHeight = AndroidUIPanelHeightManual;
			gameObject.GetComponent<UIRoot>().automatic = false;
		}
		
		if(UIPanelPortraitXAdjustmentRatio != 0 && screen_ratio <= UIPanelPortraitXAdjustmentRatio) {
			gameObject.GetComponent<UIPanel>().transform.localScale = new Vector3(UIPanelPortraitXXAdjustmentValue, 
																				  UIPanelPortraitXXAdjustmentValue,
																				  1);
		}
		
		if(UICameraFOVAdjustScreenRatio != 0 && screen_ratio <= UICameraFOVAdjustScreenRatio) {
			gameObject.camera.fov = UICameraFOVAdjustFOV;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
