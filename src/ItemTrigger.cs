/*
 * Handles collection. When a collider on layer 11 enters, it plays the item's clip through the
 * main camera, sets a despawn target by item type and flags the item to fly. Update then pulls the
 * item toward that target and hands it back to ObjectRecycler after 0.2 seconds.
 */
using UnityEngine;

public class ItemTrigger : MonoBehaviour {

    public ItemProperty Item;
    private Transform ItemTransform;
    private Transform ItemFinalDespawnPos;
    private bool FlyToFinish = false;
    private float FlyStart = 0.0f;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        if (FlyToFinish)
        {
            // The factor grows with frame time, about 0.33 at 60 fps. realtimeSinceStartup ignores
            // Time.timeScale, so the 0.2 s window runs in real time even when the game is slowed.
            float SmoothStep = Time.deltaTime * 20.0f;
            ItemTransform.position = MathS.Vector3Lerp(ItemTransform.transform.position, ItemFinalDespawnPos.position, SmoothStep);

            if (Time.realtimeSinceStartup - FlyStart > 0.2f)
            {

                Recycle();
                FlyToFinish = false;
                return;
            }
        }

    }

    void Awake()
    {
        useGUILayout = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 11)
        {
            ItemTransform = Item.gameObject.transform;

            // Other item types match neither branch, so nothing happens for them.
            if (Item.ItemType == ItemProperty.eItemType.ITEM_BATTERY)
            {
                ItemFinalDespawnPos = TheGameBehaviour.I().BatteryDespawn;
                Battery_ItemTriggerEnter(other);
            }
            else if (Item.ItemType == ItemProperty.eItemType.ITEM_COIN)
            {
                ItemFinalDespawnPos = TheGameBehaviour.I().CoinDespawn;
                Coin_ItemTriggerEnter(other);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    public void Recycle()
    {
        // Resets the flight state before despawning, so a pooled object that is reused later
        // starts idle.
        FlyToFinish = false;
        FlyStart = 0.0f;
        ObjectRecycler.Despawn(Item.gameObject);
    }

    void Coin_ItemTriggerEnter(Collider other)
    {
        if (Item != null && Item.gameObject != null)
        {
            Camera.main.audio.PlayOneShot(Item.gameObject.audio.clip);
        }

        FlyToFinish = true;
        FlyStart = Time.realtimeSinceStartup;
    }

    void Battery_ItemTriggerEnter(Collider other)
    {
        if (Item != null && Item.gameObject != null)
        {
            Camera.main.audio.PlayOneShot(Item.gameObject.audio.clip); 
        }

        FlyToFinish = true;
        FlyStart = Time.realtimeSinceStartup;
    }
}
