/*
 * Sets up a level's look and sound by world theme. Each SetupWorld method sets linear fog, camera
 * clearing and an ambience event for its theme, and most of them also move the spawn controller
 * along z. The methods share one scene object found by the name "ForestFogPlane": Forest and Candy
 * create it under the player if it is missing, and Ice and Ghost destroy it. The I() accessor
 * finds this component by searching the scene.
 */
using UnityEngine;

public class WorldScripts : MonoBehaviour {
	public GameObject Forest_Prefab;
	public Camera GameCamera;	
	public GameObject FloorPlane;
	public Material IceLowMaterial;
	/// <summary>
	/// Searches the scene on every call instead of caching, and gives null when no WorldScripts
	/// exists.
	/// </summary>
	public static WorldScripts I() { return (WorldScripts)FindObjectOfType(typeof(WorldScripts)); }

	/// <summary>
	/// Lava keeps the skybox as the camera background, so it sets no background color and leaves
	/// the far clip plane as it was.
	/// </summary>
	private void SetupWorld_Lava( int level_no )
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogDensity = .01f;
		RenderSettings.fogStartDistance = 254.4f;
		RenderSettings.fogEndDistance = 298.9f;
		RenderSettings.fogColor = new Color(1.0f,226.0f/255.0f,61.0f/255.0f);

		AudioManager.I().PlayAmbienceEvent("LAVA;AMBIENCE");

		GameCamera.clearFlags = CameraClearFlags.Skybox;
		
		// Vector3 is a struct, so the position is copied, edited and assigned back; writing
		// localPosition.z directly would not compile.
		Vector3 temppos = SpawnControl.I().gameObject.transform.localPosition;
		temppos.z = 370.0f;
		SpawnControl.I().gameObject.transform.localPosition = temppos;
	}

	
	private void SetupWorld_Ice( int level_no )
	{		
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogDensity = .01f;
		RenderSettings.fogStartDistance = 248.3f;
		RenderSettings.fogEndDistance = 302.2f;
		RenderSettings.fogColor = new Color(1.0f,1.0f,1.0f);
		GameCamera.backgroundColor = new Color( 1.0f, 1.0f, 1.0f );
		GameCamera.clearFlags = CameraClearFlags.SolidColor;
	
		AudioManager.I().PlayAmbienceEvent("ICE;AMBIENCE");

		// Disable forest fog plane effects
		//	
		GameObject fog_plane = GameObject.Find( "ForestFogPlane" );
		// Removes a fog plane left parented to the player by an earlier Forest or Candy setup.
		if ( fog_plane != null )
			Destroy( fog_plane );
		FloorPlane.active = true;

		// Look for the low quality option from the device config
		//
		if ( DeviceQualityConfig.LowQuality == true )
		{
			Debug.Log( "QUALITY ADJUSTMENT" );
			// Shader.Find gives null when the shader is not in the build, and then the material
			// keeps its current shader.
			Shader faster_shader = Shader.Find( "Mobile/Unlit/Tint" );
			if ( faster_shader != null )
			{
				Debug.Log ( "SHADER ADJUSTMENT" );
				// The shader is changed on the shared material asset, so every renderer using
				// IceLowMaterial changes too.
				IceLowMaterial.shader = faster_shader;
			}
		}

		Vector3 temppos = SpawnControl.I().gameObject.transform.localPosition;
		temppos.z = 370.0f;
		SpawnControl.I().gameObject.transform.localPosition = temppos;
	}
	
	
	private void SetupWorld_Forest( int level_no )
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;

		// Low quality puts the far clip one unit past fog end (226 to 227), so geometry is fully
		// fogged before it is clipped; otherwise fog ends at 248.3 with the clip at 329.8.
		if ( DeviceQualityConfig.LowQuality == true )
		{
			Debug.Log( "Quality Setting: SPECIAL_MODE" );
			RenderSettings.fogDensity = 1.0f;
			RenderSettings.fogStartDistance = 110.2f;
			RenderSettings.fogEndDistance = 226.0f;
			GameCamera.farClipPlane = 227.0f;
		}
		else
		{
			RenderSettings.fogDensity = 1.0f;
			RenderSettings.fogStartDistance = 163.1f;
			RenderSettings.fogEndDistance = 248.3f;
			GameCamera.farClipPlane = 329.8f;
		}

		RenderSettings.fogColor = new Color(19.0f/255.0f,30.0f/255.0f,19.0f/255.0f);
				
		GameObject fog_plane = GameObject.Find( "ForestFogPlane" );		
		// The name lookup keeps repeated calls from stacking planes, and the name set below is
		// what later Find calls match.
		if ( fog_plane == null )
		{
			fog_plane = (GameObject)Instantiate( Forest_Prefab );
			fog_plane.transform.parent = PlayerControl.I().gameObject.transform;
			fog_plane.name = "ForestFogPlane";
		}

		// The background uses the fog color, so distant fog fades into the cleared screen.
		GameCamera.backgroundColor = new Color( 19.0f/255.0f, 30.0f/255.0f, 19.0f/255.0f );
		GameCamera.clearFlags = CameraClearFlags.SolidColor;
		AudioManager.I().PlayAmbienceEvent("FOREST;AMBIENCE");

		FloorPlane.active = true;
		
		Vector3 temppos = SpawnControl.I().gameObject.transform.localPosition;
		temppos.z = 270.0f;
		SpawnControl.I().gameObject.transform.localPosition = temppos;
	}

	/// <summary>
	/// Candy never moves the spawn controller, so its z stays wherever the previous setup left it.
	/// </summary>
	private void SetupWorld_Candy( int level_no )
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogDensity = 1.0f;
		RenderSettings.fogStartDistance = 182.1f;
		RenderSettings.fogEndDistance = 297.4f;
		RenderSettings.fogColor = new Color( 1.0f, 193.0f/255.0f, 188.0f/255.0f );
		GameCamera.farClipPlane = 329.8f;
		AudioManager.I().PlayAmbienceEvent("CANDY;AMBIENCE");
		
		GameObject fog_plane = GameObject.Find( "ForestFogPlane" );		
		if ( fog_plane == null )
		{
			fog_plane = (GameObject)Instantiate( Forest_Prefab );
			fog_plane.transform.parent = PlayerControl.I().gameObject.transform;
			fog_plane.name = "ForestFogPlane";
		}

		GameCamera.backgroundColor = new Color( 1.0f, 193.0f/255.0f, 188.0f/255.0f );
		GameCamera.clearFlags = CameraClearFlags.SolidColor;
		FloorPlane.active = true;
	}
	
	private void SetupWorld_Ghost( int level_no )
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogDensity = .01f;
		RenderSettings.fogColor = new Color( 249.0f/255.0f, 211.0f/255.0f, 211.0f/255.0f );
		GameCamera.backgroundColor = new Color( 249.0f/255.0f, 211.0f/255.0f, 211.0f/255.0f );
		RenderSettings.fogStartDistance = 139.6f;
		RenderSettings.fogEndDistance = 300.4f;
		GameCamera.clearFlags = CameraClearFlags.SolidColor;


		GameCamera.clearFlags = CameraClearFlags.SolidColor;
		AudioManager.I().PlayAmbienceEvent("GHOST;AMBIENCE");

		// Disable forest fog plane effects
		//	
		GameObject fog_plane = GameObject.Find( "ForestFogPlane" );
		if ( fog_plane != null )
			Destroy( fog_plane );


		// Ghost lowers the floor to a fixed height, stops its UV scrolling, and does not set it
		// active.
		Vector3 pp = FloorPlane.transform.position;
		pp.y = -3.808781f;
		FloorPlane.transform.position = pp;
		FloorPlane.GetComponent<UVScroller>().enabled = false;


		// Ghost uses spawn z 370 like Lava and Ice, while Forest uses 270.
		Vector3 temppos = SpawnControl.I().gameObject.transform.localPosition;
		temppos.z = 370.0f;
		SpawnControl.I().gameObject.transform.localPosition = temppos;
	}
}
