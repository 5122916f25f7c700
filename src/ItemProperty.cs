/*
 * Wires an item's prefab parts at start. It fills the Object and Mesh references from children
 * with those names when they are unset, and gives each child collider tagged ItemCollider a
 * back-reference to this component through its ItemTrigger.
 */
using UnityEngine;

public class ItemProperty : MonoBehaviour {

     public enum eItemType { ITEM_NONE = 0, ITEM_BATTERY, ITEM_COIN };
     public eItemType ItemType;


     public ItemObjectDef TheItem;

     public Collider ItemCollider;
     public GameObject ItemMesh;
     public GameObject ItemObject;
	// Use this for initialization
	void Start () {

        if (ItemObject == null)
        {
            ItemObject = this.transform.FindChild("Object").gameObject;
        }

        if (ItemMesh == null)
        {
            ItemMesh = this.transform.FindChild("Mesh").gameObject as GameObject;

            if (ItemMesh != null)
            {
                ItemCollider = ItemMesh.collider;
            }
        }

        Object[] colliders = this.transform.GetComponentsInChildren(typeof(Collider));

        // Each tagged collider must carry an ItemTrigger, or the assignment throws.
        foreach (Collider c in colliders)
        {
            if (c.tag == "ItemCollider")
            {
                ItemTrigger ItemTrigger = c.gameObject.GetComponent<ItemTrigger>();
                ItemTrigger.Item = this;
            }
        }

	}
	
	// Update is called once per frame
	void Update () {
	}
}
