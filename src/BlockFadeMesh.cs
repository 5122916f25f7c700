/*
 * Fades a renderer's material, or several materials, from opaque to transparent after FadeObject
 * is called. Start chooses the renderer's own material copies or the shared materials according to
 * CopyMaterial, forces their alpha to 1 and writes them back. FadeObject opens a 1.5 second window
 * in which Update lowers alpha by 2.5 per second. When the window ends, Update sets alpha to
 * exactly 0 and disarms. Ticking DebugStart in the inspector fires one fade.
 */
using UnityEngine;

public class BlockFadeMesh : MonoBehaviour
{
	private Material	ObjectMaterial;
	private Material[]	ObjectMaterialArray;
	
	/// <summary>
	/// This is the alpha used during the fade. Starting at 1 and dropping 2.5 per second, it
	/// reaches 0 after 0.4 seconds and keeps decreasing until the window closes.
	/// </summary>
	private float		FadeTimeAmount = 1.0f;
	private float		StartFadeTimer;
	private bool		StartFade;
	public bool			CopyMaterial;
	public bool			DebugStart;
		
	// Use this for initialization
	private void Start ()
	{
		if(CopyMaterial)
		{
			// More than one material goes into the array and a single one goes into
			// ObjectMaterial. All later code picks its path by testing whether the array is
			// non-null. renderer.materials returns a new array, which is why it is assigned back
			// below.
			if(renderer.materials.Length > 1)
				ObjectMaterialArray = renderer.materials;
			else
				ObjectMaterial = renderer.material;
		}
		else
		{
			// Shared materials are used by every renderer that references them, so their alpha
			// changes show on all of those renderers.
			if(renderer.sharedMaterials.Length > 1)
				ObjectMaterialArray = renderer.sharedMaterials;
			else	
				ObjectMaterial = renderer.sharedMaterial;
		}
		
		if(ObjectMaterialArray != null)
		{
			for(int c = 0; c < ObjectMaterialArray.Length; c++)
			{
				ObjectMaterialArray[c].color = new Color(ObjectMaterialArray[c].color.r,
					ObjectMaterialArray[c].color.g,
					ObjectMaterialArray[c].color.b,
					1.0f);
			}
		}
		else
		{
			ObjectMaterial.color = new Color(ObjectMaterial.color.r,
										ObjectMaterial.color.g,
										ObjectMaterial.color.b,
										1.0f);
		}
		
		if(CopyMaterial)
		{
			if(ObjectMaterialArray != null)
				renderer.materials = ObjectMaterialArray;
			else
				renderer.material = ObjectMaterial;
		}
		else
		{
			if(ObjectMaterialArray != null)
				renderer.sharedMaterials = ObjectMaterialArray;
			else
				renderer.sharedMaterial = ObjectMaterial;			
		}
	}
	
	// Method to start the fade up
	public void FadeObject()
	{
		// The window ends 1.5 seconds from now. Calling this again mid-fade restarts the fade from
		// full alpha.
		StartFadeTimer = Time.time + 1.5f;
		StartFade = true;
		FadeTimeAmount = 1.0f;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if(StartFade == true)
		{
			if(Time.time < StartFadeTimer)
			{
				FadeTimeAmount -= Time.deltaTime * 2.5f;
				if(ObjectMaterialArray != null)
				{
					for(int c = 0; c < ObjectMaterialArray.Length; c++)
					{
						ObjectMaterialArray[c].color = new Color(ObjectMaterialArray[c].color.r,
							ObjectMaterialArray[c].color.g,
							ObjectMaterialArray[c].color.b,
							FadeTimeAmount);
					}
					
					if(CopyMaterial)
						renderer.materials = ObjectMaterialArray;
					else
						renderer.sharedMaterials = ObjectMaterialArray;
				}
				else
				{
					// The single Material reference is edited in place, and no reassignment to the
					// renderer follows.
					ObjectMaterial.color = new Color(ObjectMaterial.color.r,
												ObjectMaterial.color.g,
												ObjectMaterial.color.b,
												FadeTimeAmount);
				}
			}
			else
			{
				// MATERIAL VERSION
				if(StartFadeTimer != 0)
				{
					if(ObjectMaterialArray != null)
					{
						for(int c = 0; c < ObjectMaterialArray.Length; c++)
						{
							ObjectMaterialArray[c].color = new Color(ObjectMaterialArray[c].color.r,
								ObjectMaterialArray[c].color.g,
								ObjectMaterialArray[c].color.b,
								0.0f);
						}
						
						if(CopyMaterial)
							renderer.materials = ObjectMaterialArray;
						else
							renderer.sharedMaterials = ObjectMaterialArray;
					}
					else
					{
						ObjectMaterial.color = new Color(ObjectMaterial.color.r,
													ObjectMaterial.color.g,
													ObjectMaterial.color.b,
													0.0f);
					}

					// Zeroing the timer and flag ends the fade, so later frames skip both branches
					// until FadeObject runs again.
					StartFadeTimer = 0;
					StartFade = false;
				}
			}
		}
		
		// This is an inspector toggle that starts one fade and then clears itself.
		if(DebugStart == true)
		{
			FadeObject();
			DebugStart = false;
		}
	}
}
