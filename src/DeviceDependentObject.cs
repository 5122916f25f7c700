/*
 * Hides or shifts this object depending on whether the screen is at least 1136 pixels tall; the
 * offset is applied only from Start, so re-enabling never moves it again.
 */
using UnityEngine;
public class DeviceDependentObject : MonoBehaviour
{
	public bool Hide;
	public Vector3 AdditivePosition;
	public bool Above1136; // true is above, false is below
	
	bool TransformDone;
	
	private void CheckIt(bool make_all = true)
	{
		if (Above1136 && Screen.height >= 1136)
		{ MakeItHappen(make_all); }
		else if (!Above1136 && Screen.height < 1136)
		{ MakeItHappen(make_all); }
	}
	
	void Start()
	{
		CheckIt(true);
	}
	
	void OnEnable() 
	{
		CheckIt(false);
	}
	
	void MakeItHappen(bool make_all=true)
	{
		// Hide takes precedence, so a hidden object never gets the offset.
		if (Hide && !TransformDone)
		{
			gameObject.SetActive(false);
		}
		
		else if (make_all)
		{
			transform.localPosition += AdditivePosition;
		}
	}
}
