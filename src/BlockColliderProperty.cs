/*
 * Lets a collider object carry the BlockProperty handed to it through SetBlockProperty.
 */
using UnityEngine;

public class BlockColliderProperty : MonoBehaviour 
{
    public BlockProperty MasterBlockProperty;

	// Use this for initialization
	void Start () 
    {

	}

    public void SetBlockProperty(BlockProperty property)
    {
        MasterBlockProperty = property;
    }
}
