using UnityEngine;

public class FPS : MonoBehaviour {
	public float updateInterval = 0.5F;
	
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	void Start() {
		// Needs a GUIText on the same object, otherwise the counter turns itself off.
		if( !guiText )
		{
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}
	
	void Update() {
		timeleft -= Time.deltaTime;
		// timeScale/deltaTime gives real frames per second while scaled. At 60 fps and time scale
		// 0.3, 0.3/0.005 = 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
		    // display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = string.Format("{0:F2} FPS",fps);
			guiText.text = format;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
