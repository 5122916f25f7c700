/*
 * Gives the renderer a random but matched pair of materials, using one index for both lists.
 */
using UnityEngine;

//----------------------------------------------------------------------------//
/**
 * @class   DebugMaterialSetup
 * @brief   DebugController for \p Functions.
 */
//----------------------------------------------------------------------------//
public class DebugMaterialSetup : MonoBehaviour 
{
	public Material[] MaterialListMeshOne;
	public Material[] MaterialListMeshTwo;
	public Renderer ObjectRenderer;
	
	void Start()
	{
		// The upper bound is exclusive, and the second list must be at least as long as the first.
		// An empty first list yields index 0, and indexing it throws.
		int RandomMaterial = Random.Range(0, MaterialListMeshOne.Length);
		Material[] mats = new Material[2];
		mats[0] = MaterialListMeshOne[RandomMaterial];
		mats[1] = MaterialListMeshTwo[RandomMaterial];
		ObjectRenderer.renderer.materials = mats;
	}
}
