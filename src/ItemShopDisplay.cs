using UnityEngine;

/// <summary>
/// One shop card. It buys, upgrades, equips and selects the item in ItemData.
/// </summary>
public class ItemShopDisplay : MonoBehaviour
{
    public UILabel BuyButton;
    public UILabel UpgradeButton;
    public UILabel EquipButton;

    public UILabel PlayerOwnsAmount;
    public UISprite PlayerOwnsObjectSprite;
    public UILabel Cost;
    public UILabel UpgradeCost;

    public UILabel Title;
    public UILabel Description;
    public UISprite Image;
    public UILabel Discount;
    public UILabel CurrentLevel;
    public UISprite HasEquipped;

    public UISprite ItemAmountBackground;

    public GameObject LockedObject;

    public GameObject SelectionSprite = null;

    public string BuyButtonText;

    public ItemBase ItemData;

    public bool CanBeBought = true;

    private void Init()
    {
        PlayerOwnsAmount.text = string.Empty;
        Cost.text = string.Empty;
        Title.text = string.Empty;
        Description.text = string.Empty;
        Discount.text = string.Empty;
    }
	// Use this for initialization
	void Start () 
    {
        // The selection highlight starts hidden; it is shown by ItemShopManager.SelectItem.
        SelectionSprite.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void OnBuyClick()
    {
        if (CanBeBought)
        {
            // Consumables can be bought repeatedly; other items only while the player does not own
            // them.
            if (ItemData.ItemConsumeable ||
                !ItemData.PlayerHasItem())
            {
                // Handle server logic for buying the item
                ItemBaseManager.BuyItem(ItemData);

                // Update view
                ItemShopManager.I().FillShopDetails(this, ItemData);

                // Update funds
                TheShop.I().UpdateFunds();

                // Update bought object
                ItemShopManager.I().UpdateShopItem();
            }
        }
    }

    /// <summary>
    /// No CanBeBought check is made here before calling UpgradeItem.
    /// </summary>
    public void OnUpgradeItem()
    {
        // Handle server logic for buying the item
        ItemBaseManager.UpgradeItem(ItemData);

        // Update view
        ItemShopManager.I().FillShopDetails(this, ItemData);

        // Update funds
        TheShop.I().UpdateFunds();

        // Update bought object
        ItemShopManager.I().UpdateShopItem();
    }

    public void OnEquipItem()
    {
        // Always-equipped items cannot be equipped manually.
        if (ItemData.PlayerHasItem() && !ItemData.AlwaysEquipped)
        {
            // Set the current weapon
            PlayerProfile.I().SetCurrentSpecialWeaponID(ItemData.ItemUniqueHash);

            // Update view
            ItemShopManager.I().SelectItem(this);
        }
    }

    private void OnClick()
    {
        // Update SHOP
        ItemShopManager.I().SelectItem(this);

        // Prevent raycast from finding me.
        gameObject.collider.enabled = false;
    }
}
