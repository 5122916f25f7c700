/*
 * Tracks which floor block the player is on by watching trigger and collision contacts with
 * objects tagged FloorBlock. Each contact is resolved to the block root three parents above the
 * touched collider. The result is published through the statics CurrentBlock, CurrentBlockProperty
 * and CurrentBlockID, so other code can read the current block or ask GetNextBlock for the one
 * after it. Entering a contact also raises MiniMissionManager.EventPlayerNewTileEntered, while a
 * lasting contact only refreshes the statics.
 */
using UnityEngine;

public class BlockIdentifier : MonoBehaviour 
{
	
	public 	static float 	CurrentBlockID;
	
	public 	static	GameObject	CurrentBlock = null;
	
	public	static BlockProperty	CurrentBlockProperty;

    /// <summary>
    /// Set on any trigger or collision exit, whatever object was left.
    /// </summary>
    public bool BeenPlayed = false;
	
	GameObject	CharacterObject = null;
    /// <summary>
    /// These remember the last FloorBlock collider and what it resolved to, so repeated contacts
    /// with the same collider skip the parent walk and the GetComponent call.
    /// </summary>
    BlockProperty CachedBlockProperty;
    GameObject CachedGameObject;
    GameObject CachedRootGameObject;
	
	// Use this for initialization
	void Start () 
	{
		CharacterObject = GameObject.Find("Avatar");
		// Statics outlive scene loads, so they are cleared here.
		CurrentBlockID = 0f;
		CurrentBlock = null;
	}
	public static	BlockProperty	GetNextBlock()
	{
		// Returns null until some floor block has been touched.
		if (CurrentBlock != null)
		{
  			BlockProperty node = CurrentBlock.GetComponent<BlockProperty>();
			return node.GetNextBlock();
		}
		return null;
	}
	void Update () 
	{
	
	}

    void OnTriggerEnter(Collider col_ref)
    {
        if (BlockCheck(col_ref.gameObject))
            MiniMissionManager.EventPlayerNewTileEntered(CurrentBlockProperty);
    }

    void OnTriggerExit(Collider col_ref)
    {
        BeenPlayed = true;
    }

    void OnTriggerStay(Collider col_ref)
    {
        BlockCheck(col_ref.gameObject);
    }

    void OnCollisionEnter(Collision col_ref)
    {
        if(BlockCheck(col_ref.gameObject))
            MiniMissionManager.EventPlayerNewTileEntered(CurrentBlockProperty);
    }

    bool BlockCheck(GameObject to_check)
    {
        if (to_check.CompareTag("FloorBlock"))
        {
            if (CachedGameObject != null && to_check.GetInstanceID() == CachedGameObject.GetInstanceID())
            {
                CurrentBlock = CachedRootGameObject;
                CurrentBlockProperty = (BlockProperty)CachedBlockProperty;
                    CurrentBlockID = CurrentBlockProperty.BlockID;


            }
            else
            {
                // Assumes the collider sits three levels below the object that holds
                // BlockProperty.
                CurrentBlock = to_check.transform.parent.parent.parent.gameObject;
                CurrentBlockProperty = CurrentBlock.GetComponent<BlockProperty>();
                CurrentBlockID = CurrentBlockProperty.BlockID;
                CachedGameObject = to_check;
                CachedBlockProperty = CurrentBlockProperty;
                CachedRootGameObject = CurrentBlock;

            }

            return true;
        }

        return false;

    }



    void OnCollisionExit(Collision col_ref)
    {
        BeenPlayed = true;
    }

    void Awake()
    {
        useGUILayout = false;
    }
	
}
