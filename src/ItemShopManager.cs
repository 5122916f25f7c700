/*
 * Builds and refreshes the shop's scrolling list of item cards and the in-app product list, and
 * keeps each card's selection and equipped markers in step with the player profile. Start reads
 * the golden-card flag, fills the list for the static CurrentFilterType, then highlights the
 * matching tab. Tabs later change that filter and call FillShop or LoadInAppPurchaseData again.
 * FillShopDetails is the one routine that writes a card's labels, colours and CanBeBought flag,
 * and UpdateShopItem reruns it over every card. The static Instance set in Awake lets cards and
 * tabs reach this manager through I().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemShopManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the chosen category outlives this object. FillShop reads it and ItemShopTab
    /// writes it, and its enum names must match the TabName strings that ActivateTab parses.
    /// </summary>
    public static ItemBase.eItemType CurrentFilterType = ItemBase.eItemType.ITEM_GADGET;

    public GameObject ItemEntryPrefab;
    public GameObject InAppPreFab;

    public Transform ItemParents;

    public UIDraggablePanel DragablePanel;

    public UILabel CurrentItemTitle;
    public UILabel CurrentItemDescription;
    public UILabel CurrentItemLevel;

    public UILabel BuyButtonText;
    public UILabel BuyCost;

    public UILabel UpgradeButtonText;
    public UILabel UpgradeCost;

    public UILabel LoadingInApp;

    public GameObject BuyButton;
    public GameObject UpgradeButton;
    public GameObject EquipButton;

    // products available for purchase from store
    private List<StoreProduct> _products;

    public bool HasPlayerGoldenShopCard = false;

    /// <summary>
    /// Assigned in Awake, so I() returns null until this component has woken. With several
    /// managers, the last one to wake is the one returned.
    /// </summary>
    public static ItemShopManager Instance;

    public static ItemShopManager I()
    {
        return Instance;
    }

    /// <summary>
    /// Static: the card most recently passed to SelectItem.
    /// </summary>
    public static ItemShopDisplay SelectedItem;

    private void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }

    /// <summary>
    /// The golden-card flag is read before the list is built, and tabs are coloured last to match
    /// the filter the list was built from.
    /// </summary>
    void Start()
    {
        CheckProfileForGoldenStoreCard();

        FillShop();

        ActivateTab();
    }

    public bool CheckProfileForGoldenStoreCard()
    {
        this.HasPlayerGoldenShopCard = PlayerProfile.I().HasPlayerGoldenStoreCard();

        return HasPlayerGoldenShopCard;
    }

    /// <summary>
    /// Walks the direct children of this manager's own transform. It hides every other card's
    /// selection sprite and clears the equipped marker on cards that are neither the equipped
    /// weapon nor always equipped. It re-enables every card's collider, because a card turns its
    /// own collider off when clicked. It then highlights my_item and copies its upper-case name and
    /// description into the detail labels.
    /// </summary>
    public void SelectItem(ItemShopDisplay my_item)
    {
        string equipped_weapon_hash = PlayerProfile.I().GetCurrentSpecialWeaponID();

        // Find selected and un select
        foreach (Transform t in transform)
        {
            ItemShopDisplay display = t.gameObject.GetComponent<ItemShopDisplay>();

            if (display != null)
            {
                if (display != my_item)
                {
                    display.SelectionSprite.gameObject.SetActiveRecursively(false);

                    if (display.ItemData.ItemUniqueHash != equipped_weapon_hash && !display.ItemData.AlwaysEquipped)
                    {
                        // When we switch, make sure that all images are deselected        
                        display.HasEquipped.gameObject.SetActiveRecursively(false);
                    }
                }

                // Change batk collider of the unselected items        
                display.gameObject.collider.enabled = true;
            }
        }

        // Select this one
        my_item.SelectionSprite.SetActiveRecursively(true);

        this.CurrentItemTitle.text = my_item.ItemData.ItemName.ToUpper();
        this.CurrentItemDescription.text = my_item.ItemData.ItemDescription;

        SelectedItem = my_item;

        // The equipped marker shows only when the item's hash equals the profile's current special
        // weapon or the item is always equipped; both other branches hide it.
        if (my_item.ItemData.ItemUniqueHash == equipped_weapon_hash || my_item.ItemData.AlwaysEquipped)
        {
            // This item is equipped correctly
            my_item.HasEquipped.gameObject.SetActiveRecursively(true);
        }
        else
            if (my_item.ItemData.PlayerHasItem())
            {
                // This item is not equipped but player has it, so set the equipped text

                my_item.HasEquipped.gameObject.SetActiveRecursively(false);
            }
            else
            {
                // Handle regular selection of item
                my_item.HasEquipped.gameObject.SetActiveRecursively(false);
            }
    }

    /// <summary>
    /// Writes one card from item_data, stores item_data on the card for OnBuyClick and
    /// UpdateShopItem, and decides CanBeBought. Consumables show a count and ItemCost, and turn red
    /// and unbuyable when that cost exceeds the player's money. Non-consumables show BOUGHT or
    /// their first price, plus the upgrade cost for the current level.
    /// </summary>
    public void FillShopDetails(ItemShopDisplay item_shop_card, ItemBase item_data)
    {
        // Set data
        item_shop_card.Title.text = item_data.ItemName.ToUpper();

        item_shop_card.ItemData = item_data;

        // The shown level is always the stored level plus one: stored 0 shows lvl 1, and stored 2
        // shows lvl 3.
        if (item_data.GetItemCurrentLevel() != 0)
            item_shop_card.CurrentLevel.text = "lvl " + (item_data.GetItemCurrentLevel() + 1);
        else
            item_shop_card.CurrentLevel.text = "lvl 1";


        // An empty image name keeps whatever sprite the prefab already has.
        if (!string.IsNullOrEmpty(item_data.ItemImage))
        {
            item_shop_card.Image.spriteName = item_data.ItemImage;
        }

        if (item_data.ItemConsumeable)
        {
            item_shop_card.Cost.text = item_data.ItemCost.ToString("N0");

            // The comparison is strict: with 500 money, an item costing 500 stays buyable and one
            // costing 501 does not.
            if (item_data.ItemCost > PlayerProfile.I().GetTotalMoneyRemaining())
            {
                item_shop_card.CanBeBought = false;
                item_shop_card.Cost.color = Color.red;
            }
            else
            {
                // Can still do upgrade more...
                item_shop_card.BuyButton.text = "BUY";

                item_shop_card.CanBeBought = true;
            }

            // The upgrade price is shown only when the player holds at least one and can afford
            // the item, and only while the current level is a valid index into
            // ItemUpgradeLevelCost. For example, level 1 with three costs shows
            // ItemUpgradeLevelCost[1].
            if (item_data.GetItemCount() == 0 || !item_shop_card.CanBeBought)
            {
                // Do this for consumeables too
                item_shop_card.UpgradeCost.text = "---";
            }
            else
                if (item_data.GetItemCurrentLevel() < item_data.ItemUpgradeLevelCost.Length)
                {
                    item_shop_card.UpgradeCost.text = item_data.ItemUpgradeLevelCost[item_data.GetItemCurrentLevel()].ToString("N0");
                }

            item_shop_card.BuyButton.text = "BUY";

            item_shop_card.PlayerOwnsObjectSprite.gameObject.SetActiveRecursively(false);

            // Concatenating with string.Empty turns the count into text, so a count of 3 shows as
            // 3.
            item_shop_card.PlayerOwnsAmount.text = string.Empty + item_data.GetItemCount();

            item_shop_card.ItemAmountBackground.gameObject.SetActiveRecursively(true);
        }
        else
        {
            // Show BOUGHT for bought item
            if (item_data.PlayerHasItem())
            {
                // For an owned non-consumable, the owned marker is shown and BOUGHT replaces the
                // price.
                item_shop_card.PlayerOwnsObjectSprite.gameObject.SetActiveRecursively(true);
                item_shop_card.Cost.text = "BOUGHT";
            }
            else
            {
                // For an unowned item, the price is the first upgrade-level cost when that array
                // has entries, otherwise GetItemCost(). N0 adds group separators, so 12500 shows
                // as 12,500 under an English culture.
                item_shop_card.PlayerOwnsObjectSprite.gameObject.SetActiveRecursively(false);
                item_shop_card.UpgradeCost.text = "---";
                item_shop_card.CanBeBought = true;

                // Show the cost...
                item_shop_card.Cost.text = (item_data.ItemUpgradeLevelCost.Length > 0 ? item_data.ItemUpgradeLevelCost[0] : item_data.GetItemCost()).ToString("N0");
            }

            // While upgrade levels remain, the upgrade price is the cost at the current level
            // index. An item that is not always equipped and whose GetItemCost() exceeds the
            // player's money is then marked unbuyable, with a red price and no upgrade cost. Once
            // all levels are used up but costs exist, the price shows ---.
            if (item_data.GetItemCurrentLevel() < item_data.ItemUpgradeLevelCost.Length)
            {
                item_shop_card.UpgradeCost.text = item_data.ItemUpgradeLevelCost[item_data.GetItemCurrentLevel()].ToString("N0");

                // handle unbuyable cases
                if (!item_data.AlwaysEquipped &&
                    item_data.GetItemCost() > PlayerProfile.I().GetTotalMoneyRemaining())
                {
                    item_shop_card.CanBeBought = false;
                    item_shop_card.BuyButton.text = "BUY";
                    item_shop_card.Cost.color = Color.red;
                    item_shop_card.UpgradeCost.text = "---";
                }

            }
            else if (item_data.ItemUpgradeLevelCost.Length > 0)
            {
                // A upgrade button iwh what was before the limit
                item_shop_card.Cost.text = "---";
            }

            // Non-consumables show no count and hide the count background.
            item_shop_card.PlayerOwnsAmount.text = string.Empty;

            item_shop_card.ItemAmountBackground.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Reruns FillShopDetails on every child of ItemParents, using the item each card already
    /// holds, so prices and affordability reflect the current money. Every child there must carry
    /// an ItemShopDisplay.
    /// </summary>
    public void UpdateShopItem()
    {
        // This method will update all items in shop, used when amout of money changes....
        foreach (Transform t in ItemParents)
        {
            ItemShopDisplay display = t.gameObject.GetComponent<ItemShopDisplay>();

            FillShopDetails(display, display.ItemData);
        }
    }

    /// <summary>
    /// Rebuilds the list for CurrentFilterType. Old cards are destroyed, then one card is made for
    /// each item that is sold in the shop and depends on nothing or on an item the player has. Each
    /// card is filled and given its equipped marker. Its lock is hidden when it can be bought or is
    /// always equipped, and the grid and scroll panel are reset afterwards.
    /// </summary>
    public void FillShop()
    {
        // Delete children
        foreach (Transform t in ItemParents)
        {
            // Destroy takes effect at the end of the frame, so the old children still sit under
            // ItemParents while the new ones are added.
            GameObject.Destroy(t.gameObject);
        }

        List<ItemBase> item_list = ItemBaseManager.GetItems(CurrentFilterType);
        string equipped_weapon_hash = PlayerProfile.I().GetCurrentSpecialWeaponID();

        for (int i = 0; i < item_list.Count; i++)
        {
            // If is sold in shop,
            if (item_list[i].ItemSoldInShop)
            {
                // Some items depend on others...
                if (item_list[i].ItemDependsOn == string.Empty
                    || ItemBaseManager.HasPlayerItem(item_list[i].ItemDependsOn))
                {
                    GameObject entry = (GameObject)GameObject.Instantiate(ItemEntryPrefab);

                    // Place in gamescene
                    entry.transform.parent = ItemParents;
                    // Setting parent keeps the world transform, so scale is reset to 1 and local z
                    // to 0 to sit the card flat in the grid.
                    entry.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, entry.transform.localPosition.y, 0.0f);

                    // get reference to behave
                    ItemShopDisplay behave = entry.GetComponent<ItemShopDisplay>();

                    // This sets CanBeBought, which the lock test below reads.
                    FillShopDetails(behave, item_list[i]);

                    // Override equipped weapon
                    if (behave.ItemData.ItemUniqueHash == equipped_weapon_hash || behave.ItemData.AlwaysEquipped)
                    {
                        behave.HasEquipped.gameObject.SetActiveRecursively(true);
                    }
                    else
                    {
                        behave.HasEquipped.gameObject.SetActiveRecursively(false);
                    }


                    // Locked ?
                    if (behave.CanBeBought || behave.ItemData.AlwaysEquipped)
                        behave.LockedObject.SetActiveRecursively(false);
                }
            }
        }

        // Reposition lays the grid out now and repositionNow flags another layout pass;
        // ResetPosition then scrolls the panel back to its start.
        UIGrid grid = GetComponent<UIGrid>();
        grid.Reposition();
        grid.repositionNow = true;

        DragablePanel.ResetPosition();
    }

    /// <summary>
    /// Finds every ItemShopTab in the scene, parses its TabName into an item type, and highlights
    /// only the tab equal to CurrentFilterType. Enum.Parse throws ArgumentException for a TabName
    /// that names no eItemType member.
    /// </summary>
    public void ActivateTab()
    {
        Object[] tabs = GameObject.FindObjectsOfType(typeof(ItemShopTab));

        for (int i = 0; i < tabs.Length; i++)
        {
            ItemShopTab tab = (ItemShopTab)tabs[i];

            if ((ItemBase.eItemType)System.Enum.Parse(typeof(ItemBase.eItemType), tab.TabName) == CurrentFilterType)
            {
                tab.MarkActive();
            }
            else
            {
                tab.MarkInactive();
            }
        }
    }


    /// <summary>
    /// Replaces the item cards with the in-app list. It clears the cards and shows the loading
    /// label, then requests products when none are cached, or builds entries from the cached list
    /// at once.
    /// </summary>
    public void LoadInAppPurchaseData()
    {
        // Clean/remove the shop items and list credits/golden card instead
        // Delete children
        foreach (Transform t in ItemParents)
        {
            GameObject.Destroy(t.gameObject);
        }

        // Loading text
        LoadingInApp.text = "Loading products.\nPlease wait...";
        LoadingInApp.gameObject.SetActiveRecursively(true);

        // Request the products if they are not loaded yet
        if (_products == null)
        {
            // Queue request
            RequestProductData();
        }
        else
        {
            FillInAppDetails(_products);
        }
    }

    private void RequestProductData()
    {
    }

    /// <summary>
    /// The parameter hides the _products field, so only the list passed in is used and it is not
    /// stored. A null list keeps the loading label visible with an error text. Otherwise each
    /// product gets one entry with its upper-case title, description, formatted price and the
    /// product itself. The grid and panel are reset in both cases.
    /// </summary>
    public void FillInAppDetails(List<StoreProduct> _products)
    {
        if (_products != null)
        {
            LoadingInApp.gameObject.SetActiveRecursively(false);

            for (int i = 0; i < _products.Count; i++)
            {
                GameObject entry = (GameObject)GameObject.Instantiate(InAppPreFab);

                // NOTE: Could be that the prefab is just deleted here and there is no more additinal product references!
                if (entry != null)
                {
                    // Place in gamescene
                    entry.transform.parent = ItemParents;
                    entry.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, entry.transform.localPosition.y, 0.0f);

                    // Get ref
                    ItemShopInApp behave = entry.GetComponent<ItemShopInApp>();

                    if (behave != null)
                    {
                        behave.Title.text = _products[i].title.ToUpper();
                        behave.Description.text = _products[i].description;
                        behave.Cost.text = _products[i].formattedPrice;
                        behave.Product = _products[i];
                    }
                }

            }
        }
        else
        {
            LoadingInApp.text = "Error from Apple Server! Could not load products!\n";
        }

        UIGrid grid = GetComponent<UIGrid>();
        grid.Reposition();
        grid.repositionNow = true;

        DragablePanel.ResetPosition();            
    }

    /// <summary>
    /// Compares product_id with two fixed ids lowered by ToLower, so the incoming id must be lower
    /// case to match. The credit pack adds 5000 money and refreshes the funds display. The golden
    /// card sets the profile flag and re-reads it into HasPlayerGoldenShopCard. Any other id
    /// changes nothing.
    /// </summary>
    public void InAppPurchaseSuccessful(string product_id)
    {
        // Credit pack 1 bought
        if (product_id == "com.MelraRa.TheHunt.CreditPack1".ToLower())
        {
            PlayerProfile.I().EarnMoney(5000);

            TheShop.I().UpdateFunds();
        }
        else if (product_id == "com.MelraRa.TheHunt.golden_store_card".ToLower())
        {
            PlayerProfile.I().SetPlayerGoldenStoreCard(true);

            // Update the UI check...
            CheckProfileForGoldenStoreCard();
        }
    }


}
