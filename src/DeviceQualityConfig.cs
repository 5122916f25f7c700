/*
 * Holds static quality and store flags that Init resets at start-up: it logs device details, turns
 * off every billing and store flag, then lets DoDeviceChecks override the defaults. Because
 * DoDeviceChecks runs last and sets ShowGodRays false and LowQuality true with no conditions, both
 * end in that state after Init. ForestGodRaysAdjuster reads ShowGodRays in Awake, so Init has to
 * run before those objects awake.
 */
using UnityEngine;

public class DeviceQualityConfig {
	public static bool ShowGodRays = true;
	public static bool AndroidStoreAmazon;
	public static bool AndroidStoreGoogle;
	public static bool AndroidStoreSamsung;
	public static bool AmazonGameCircle;
	public static bool LowQuality;
	
	public static void Init() {
		Debug.Log("Device: " + SystemInfo.deviceModel);
		Debug.Log("GPU: " + SystemInfo.graphicsDeviceName);
		Debug.Log("GPU Version:  " + SystemInfo.graphicsDeviceVendorID);

		ShopItemPanelManager.UseAmazonBilling = false;
		ShopItemPanelManager.UseGoogleBilling = false;
		ShopItemPanelManager.UseSamsungBilling = false;
		
		AndroidStoreAmazon = false;
		AndroidStoreGoogle = false;
		AndroidStoreSamsung = false;
		ShowGodRays = true;
		
		DoDeviceChecks();
	}
	
	private static void DoDeviceChecks() {
		ShowGodRays = false;
		LowQuality = true;
	}
	
	private void SwitchGodRayShader() {
	}
}
