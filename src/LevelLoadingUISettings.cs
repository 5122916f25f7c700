/*
 * Builds the invader model shown on the loading screen for the current world. Start empties
 * InvaderContainer, picks one of four prefabs by comparing the lower-cased world name with fixed
 * names, and instantiates it under the container with a reset local transform. A world name that
 * matches none of them leaves the container empty. The ghost model gets its own offset and scale,
 * and the whole model is moved to one layer.
 */
using UnityEngine;

public class LevelLoadingUISettings : MonoBehaviour {
    public Material ForestMaterial;
    public Material IceMaterial;
    public Material LavaMaterial;

    public UITexture BackgroundHeader;
    public UITexture BackgroundTexture;

    public Color ForestColor;
    public Color IceColor;
    public Color LavaColor;

    public GameObject InvaderContainer;

    public GameObject ForestPrefab;
    public GameObject IcePrefab;
    public GameObject LavaPrefab;
    public GameObject GhostPrefab;

    // Use this for initialization
	void Start () {
        GameObject targetModel = null;
        // Clearing the container first keeps a model already placed there from stacking with the
        // new one.
        foreach(Transform t in InvaderContainer.transform)
        {
            Destroy(t.gameObject);
        }
        // ToLower makes the match case-insensitive, so "Forest" and "FOREST" both select
        // ForestPrefab.
        if (WorldManager.CurrentWorld.WorldName.ToLower() == "forest")
        {
            targetModel = ForestPrefab;
        }
        else if (WorldManager.CurrentWorld.WorldName.ToLower() == "ice")
        {
            targetModel = IcePrefab;
        }
        else if (WorldManager.CurrentWorld.WorldName.ToLower() == "lava")
        {
            targetModel = LavaPrefab;
        }
        else if (WorldManager.CurrentWorld.WorldName.ToLower() == "ghost")
        {
            targetModel = GhostPrefab;
        }

        if (targetModel != null)
        {
            GameObject invader = (GameObject)GameObject.Instantiate(targetModel);
            // After parenting, local position, scale and rotation are reset so the model sits
            // exactly at the container's origin, whatever transform the prefab carries.
            invader.transform.parent = InvaderContainer.transform;
            invader.transform.localPosition = Vector3.zero;
            invader.transform.localScale = Vector3.one;
            invader.transform.localRotation = Quaternion.identity;

            // Stopping the animation leaves the model still.
            if (invader.animation != null)
            {
                invader.animation.Stop();
            }
            // The ghost model overrides the reset above with an offset and 0.8 scale.
            if (WorldManager.CurrentWorld.WorldName.ToLower() == "ghost")
            {
                invader.transform.localPosition = new Vector3(0.25f, -1.5f, 0.5f);
                invader.transform.localScale = new Vector3(0.8f, 0.8f,0.8f);
                
            }

            // GetComponentsInChildren includes the root, so every object in the model, the root
            // too, goes to layer 10.
            Object[] subs = invader.GetComponentsInChildren<Transform>();
            for (int i = 0; i < subs.Length; i++)
            { // set layers
                ((Transform)subs[i]).gameObject.layer = 10;
            }
        }
    }

    // Update is called once per frame
	void Update () {
	
	}
}
