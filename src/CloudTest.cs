/*
 * Debug panel that adds 10 to the DevTestMoney value through CloudPrefs on a button press and,
 * every frame, shows that value beside the plain PlayerPrefs value and the cloud status.
 */
using UnityEngine;
using System;

public class CloudTest : MonoBehaviour {
	public UILabel CloudStatus;
	public UILabel TestValue;
	public UILabel LocalTestValue;

	public void OnCloudButton()
	{
	}

	public void OnValueButton()
	{
		int newvalue = CloudPrefs.getInt("DevTestMoney");
		newvalue += 10;
		CloudPrefs.setInt("DevTestMoney", newvalue);
	}

	public void Update()
	{
		TestValue.text = String.Format("Cloud {0}", CloudPrefs.getInt("DevTestMoney"));
		LocalTestValue.text = String.Format("Local {0}", PlayerPrefs.GetInt("DevTestMoney"));

		if (true == CloudPrefs.GetCloudStatus())
		{
			CloudStatus.text = "Cloud ON";
		}
		else
		{
			CloudStatus.text = "Cloud OFF";
		}
	}

}
