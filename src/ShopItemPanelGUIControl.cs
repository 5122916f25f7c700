/*
 * Drives one row of the shop list: a category header, an item or in-app product panel, or an
 * upgrade row nested under an item. Init locates the child panels, builds upgrade rows through
 * SetupUpgrades and CreateUpgradePanel, then fills the labels with UpdateItemDetails.
 * UpdateItemDetails is the single refresh point, and the click, upgrade and social handlers call
 * it again after changing player state. Each upgrade row keeps its owning item in ParentGUIControl
 * and refreshes that parent after a purchase. Layout and message boxes are handled by
 * ShopItemPanelManager; this class only sets target heights and asks it to reposition.
 */
using UnityEngine;

public class ShopItemPanelGUIControl : MonoBehaviour
{
	/// <summary>
	/// Second argument given to ShowMessageBox after a successful buy or upgrade; failures pass
	/// MESSAGE_BOX_WAIT + 2, which is 3.15.
	/// </summary>
	const float MESSAGE_BOX_WAIT = 1.15f;
	
	// Public Variables
    public string	CategoryName		    = string.Empty;
	/// <summary>
	/// Height the panel targets when expanded. Init replaces the default of 120 with 250 for in-app
	/// panels and 350 for in-game spawn items.
	/// </summary>
	public float    ExpandedSize            = 120;
	/// <summary>
	/// Headers skip Init's sub-panel setup and label clearing, report a fixed height of 100, and
	/// are skipped by Start's highlight check.
	/// </summary>
	public bool		IsCategoryHeader	    = false;
	/// <summary>
	/// Marks an upgrade row under an item. Such rows report height 0, ignore SetItemLocked, skip
	/// Init's sub-panel lookup and use ParentGUIControl's SelectedPanel in Start.
	/// </summary>
	public bool		IsUpgradePanel		    = false;
    /// <summary>
    /// In-app panels take their text from InAppProduct instead of ItemData and buy through the
    /// store billing calls in OnClickBuy.
    /// </summary>
    public bool     IsInAppPanel            = false;
    public bool     DebugClick              = false;

    public Transform    BackgroundPanel     = null;
    public ItemBase     ItemData            = null;
    public UILabel      ItemTitle           = null;
    public UILabel		ItemCost            = null;
    public UISprite     ItemCoin            = null;
    public UISprite     ItemHasBoughtTick   = null;
    public UILabel      ItemAmount          = null;
    public UISprite     ItemThumb           = null;
    public UISprite     ItemPreview         = null;
    public UILabel      ItemDesc            = null;
    public UILabel      ItemBuyButton       = null;
    public GameObject   ItemBuyBackgroundRoot   = null;
    public GameObject   ItemBuyBackground       = null;
    public GameObject   ItemBuyBackgroundLabel  = null;
    /// <summary>
    /// One button handler whose ReceiverObject and ActionFunction are rewired by UpdateItemDetails
    /// to equip, unequip, buy or upgrade, depending on the item's state.
    /// </summary>
    public IXTADORButtonMessage ItemBuyButtonControl = null;
    public GameObject   ItemInternalUpdate  = null;
    public GameObject   ItemInternalUpgradeButton = null;
    public UILabel      ItemInternalCost = null;
    public GameObject   ItemInternalCoin=null;
    public UILabel      ItemLockedStars     = null;
    public UISprite     ItemLockedSprite    = null;
    public UISprite     ItemLockedBackground = null;
    public UILabel      ItemLevelLabel      = null;
    public UILabel      ItemLevelCostLabel  = null;
    public UILabel      Level1Label = null;
    public UISprite     Level1Background = null;
    public UILabel      Level2Label = null;
    public UISprite     Level2Background = null;
    public UILabel      Level3Label = null;
    public UISprite     Level3Background = null;
    public UILabel      Level4Label = null;
    public UISprite     Level4Background = null;
    public UILabel      Level5Label = null;
    public UISprite     Level5Background = null;
    /// <summary>
    /// Color given to each level background up to the item's current level by UpdateUpgradeLevels.
    /// </summary>
    public Color        UpgradeColor;
    /// <summary>
    /// Shown while the panel is highlighted (OnHover). The click handlers test activeSelf, so only
    /// the highlighted panel responds to a press.
    /// </summary>
    public GameObject   SelectedPanel = null;
    /// <summary>
    /// On upgrade rows this is shown only when the row can be bought. SetupUpgrades remaps the
    /// first row's button to the controller X button.
    /// </summary>
    public GameObject   UpgradeActionButton = null;
    public GameObject   ItemInformation = null;

    /// <summary>
    /// Must be filled in before Init for in-app panels. Its title, description, formatted price and
    /// identifier feed the labels and the purchase call.
    /// </summary>
    [HideInInspector]public StoreProduct InAppProduct = null;

    /// <summary>
    /// True when every dependent upgrade item is fully upgraded, and also when there are none.
    /// SetupUpgrades sets it, a child's OnClickUpgrade recomputes it, and UpdateItemDetails reads
    /// it to choose the UpgradesAvailable marker.
    /// </summary>
    [HideInInspector] public bool ItemFullyUpgraded   = false;
	/// <summary>
	/// Mirrors the last SetItemLocked call. While it is set, OnHeaderTouch shows a message instead
	/// of expanding the panel.
	/// </summary>
	[HideInInspector] public bool IsLocked;
	
	// Link to my root panel
	[HideInInspector] public ShopItemPanelGUIControl ParentGUIControl  = null;

    // My height - used for ordering the panels
	protected float YSize               = 0.0f;
	/// <summary>
	/// Collapsed height, captured once in Init from BackgroundPanel's y scale. RetractPanel returns
	/// YSize to this value.
	/// </summary>
	protected float DefaultYSize        = 0.0f;
	/// <summary>
	/// Set by ExpandPanel and cleared by RetractPanel.
	/// </summary>
	protected bool  Expanded	        = false;

    // Am I being resized?
    protected bool IsResizing  = false;

    // Pointers to sub panels
    protected GameObject ExpandedPanel  = null;
    /// <summary>
    /// Its y scale drives GetHeight. Init points both this and HeaderPanel at the same "Middle"
    /// child.
    /// </summary>
    protected GameObject MiddlePanel    = null;
    protected GameObject HeaderPanel    = null;
    protected GameObject UpgradePanel   = null;
	
	// Recalculate Y pos on resize
	protected float YPos               = 0;
	protected int   AutoScrollDirection = 0;

	public static ShopItemPanelGUIControl Instance = null;
	
	public static ShopItemPanelGUIControl I()
	{
		return Instance;
	}
	


	void Awake()
	{
		Instance = this;		
	}
	
	// Use this for initialization
	void Start () 
	{
		
		// Every tagged action button starts hidden. The highlight call that follows re-shows them
		// for a panel that is already selected, so the two steps must stay in this order.
		SetControlButtonsActive( false );
		// The highlighted item (or the item of a new upgrade) shows its buttons again.
		if (!IsCategoryHeader && (IsUpgradePanel ? ParentGUIControl : this).SelectedPanel.activeSelf) ShopItemPanelManager.I().GetComponent<IXTADORShopItemsSelect>().HighlightCurrent();
		
	}
	
	/// <summary>
	/// Rebuilds the upgrade rows after a purchase so their lock, cost and button state reflect the
	/// new ownership. Unity's Destroy takes effect at the end of the frame, so the old rows remain
	/// beside the new ones until then.
	/// </summary>
	public void RegenerateUpgradePanels()
	{
		
		// Recreate Upgrade panels
		foreach (Transform child in UpgradePanel.transform) 
		{
			Destroy(child.gameObject);
		}
		SetupUpgrades(true);
		
	}
	
	/// <summary>
	/// Must run after ItemData (or InAppProduct) and the inspector references are set. For plain
	/// item panels it finds the child panels, builds upgrade rows, records the collapsed height and
	/// picks the expanded height; for every panel it then clears and refills the labels.
	/// </summary>
	public void Init()
	{
		if (SelectedPanel != null)
		{
			SelectedPanel.SetActive(false);
		}
		
		// Merge Panels
		if(!IsCategoryHeader && !IsUpgradePanel)
		{
			// Find returns null when a child is missing, and .gameObject then throws. Item panels
			// therefore need "Middle", "Extended" and "Upgrades" children.
			HeaderPanel     = transform.Find("Middle").gameObject;
			ExpandedPanel   = transform.Find("Extended").gameObject;
			MiddlePanel     = transform.Find("Middle").gameObject;
			UpgradePanel    = transform.Find("Upgrades").gameObject;

            if (IsInAppPanel)
            {
                // In-app products have no upgrades, so their upgrade rows are left untouched.
                ExpandedSize = 250;
            }
            else
            {
                // Clear Upgrade Panel
            	if (UpgradePanel != null)
            	{
            		// Clear
            		foreach (Transform child in UpgradePanel.transform) 
            		{
            			Destroy(child.gameObject);
            		}

                    // SetupUpgrades creates the rows and sets ItemFullyUpgraded before
                    // UpdateItemDetails, further down, reads it.
                    SetupUpgrades(false);
            	}
            }

			IsResizing  = false;
            ItemInternalUpdate.SetActive(false);


            // Both heights start equal, so the panel begins collapsed.
            DefaultYSize = YSize = BackgroundPanel.localScale.y;
			YPos = transform.localPosition.y;

            // ItemData is read here for in-app panels too, so it must be assigned for them as
            // well.
            if (ItemData.ItemType == ItemBase.eItemType.ITEM_INGAME_SPAWN)
            {
                ExpandedSize = 350;
            }

        }

		// Clear
        ClearItemLabels();

		// Populate
		UpdateItemDetails();
	}
	
    /// <summary>
    /// Only sets the target height and flags a resize; no layout happens here. OnClickBuy follows
    /// it with ShopItemPanelManager.PositionPanels.
    /// </summary>
    public void ExpandPanel()
    {
        YSize = ExpandedSize;

        Expanded    = true;
        IsResizing  = true;
    }
    
    /// <summary>
    /// Mirror of ExpandPanel, targeting DefaultYSize.
    /// </summary>
    public void RetractPanel()
    {
        YSize = DefaultYSize;

        Expanded    = false;
        IsResizing  = true;
    }

	public bool IsExpanded()
	{
        return true;
	}
	
	void Update()
	{
		if (DebugClick)
		{
			DebugClick = false;

		}
	}

    /// <summary>
    /// Hands this panel and its new size to ShopItemPanelManager.MovePanels, which moves the panels
    /// around it.
    /// </summary>
    public void BroadcastNewY(float size)
    {
        ShopItemPanelManager.I().MovePanels(this, size);
    }

    /// <summary>
    /// Shifts the stored Y position by a delta. For example, YPos 100 with y_size -40 becomes 60.
    /// </summary>
    public void EventReAdjustYPos(float y_size)
    {
        YPos += y_size;
    }

    /// <summary>
    /// Height used for stacking panels. Upgrade rows add nothing, headers a fixed 100, and other
    /// panels the Middle child's y scale plus 25; a scale of 120 gives 145.
    /// </summary>
    public float GetHeight()
    {
        if (IsUpgradePanel == true)
            return 0;

        if (IsCategoryHeader == true)
            return 100;

        if (IsExpanded() == true)
        {
            return (MiddlePanel.transform.localScale.y + 25);
        }
        else
        {
            return (MiddlePanel.transform.localScale.y + 25);
        }
    }

	/// <summary>
	/// Headers are left alone. Upgrade rows clear title, cost and description but not ItemAmount or
	/// the bought tick.
	/// </summary>
	public void ClearItemLabels()
	{
		if (!IsCategoryHeader)
		{
			ItemTitle.text			            = string.Empty;
			ItemCost.text							= string.Empty;
			ItemDesc.text				= string.Empty;

            if (!IsUpgradePanel)
            {
                ItemAmount.text			= string.Empty;
                ItemHasBoughtTick.gameObject.SetActive(false);
            }
		}
		
	}

	/// <summary>
	/// Upgrade rows return at once. Locking hides the coin and amount and shows the stars needed,
	/// so ItemStarsToUnlock 12 shows "12". Unlocking only hides the lock visuals and leaves coin
	/// and amount for UpdateItemDetails to set.
	/// </summary>
	public void SetItemLocked(bool set_to_locked)
	{
		if (IsUpgradePanel == true)
			return;

		if (set_to_locked == true)
		{
			ItemCoin.gameObject.SetActive(false);
			ItemAmount.text		= string.Empty;

			ItemLockedStars.gameObject.SetActive(true);
			ItemLockedSprite.gameObject.SetActive(true);
			ItemLockedBackground.gameObject.SetActive(true);

			ItemLockedStars.text = string.Empty + ItemData.ItemStarsToUnlock;

			IsLocked = true;
		}
		else
		{
			ItemLockedBackground.gameObject.SetActive(false);
			ItemLockedStars.gameObject.SetActive(false);
			ItemLockedSprite.gameObject.SetActive(false);
			IsLocked = false;
		}

	}

	public void SetCategoryTitle(string title)
	{
		ItemTitle.text = title;
	}

    /// <summary>
    /// Refreshes every label and button from current state. In-app panels read InAppProduct. Items
    /// are either locked, shown as an upgrade row (dependent items), shown as owned with equip or
    /// upgrade controls, or shown as buyable. Social network items are then rewired to their follow
    /// or like handlers. Headers and panels with no ItemData are left unchanged.
    /// </summary>
    public void UpdateItemDetails()
    {
        // Is a category header ?
        if (IsCategoryHeader == false)
        {
            // In-app panels hide the coin, upgrade rows and ownership markers, and are never shown
            // as locked.
            if (IsInAppPanel)
            {
                ItemTitle.text = InAppProduct.title;

                if (ShopItemPanelManager.UseGoogleBilling == true)
                {
                    // Android titles have " (Catcha Catcha Aliens!)" on the end, so remove!
                    ItemTitle.text = InAppProduct.title.Replace("(Catcha Catcha Aliens!)", string.Empty);
                }

                ItemDesc.text = InAppProduct.description;
                ItemCost.text = InAppProduct.formattedPrice;

                ItemCoin.gameObject.SetActive(false);

                UpgradePanel.SetActive(false);

				// SetItemLocked
				SetItemLocked(false);
				
				// SetItemHasBought
				transform.FindChild("Equipped").gameObject.SetActive(false);
				transform.FindChild("UpgradesAvailable").gameObject.SetActive(false);
            }
            else if (ItemData != null)
            {
                ItemTitle.text = ItemData.GetItemName();
            	
            	// Set item icon
            	if (ItemPreview != null)
            	{
            		// Keeps the base sprite name without any "2" prefix, so the costume suffixes
            		// below are added to the right name.
            		string preview_atlas = ItemData.ItemPreviewImage;

            		// A leading "2" selects the second shop atlas and is stripped from the sprite
            		// name, so "2hat" shows sprite "hat" from that atlas.
            		if(ItemData.ItemPreviewImage.StartsWith("2"))
            		{
            			ItemPreview.atlas = ShopItemPanelManager.I().GetSecondShopAtlas();
            			ItemPreview.spriteName = ItemData.ItemPreviewImage.Substring(1);

						preview_atlas = ItemData.ItemPreviewImage.Substring(1);
            		}
            		else
            		{
            			ItemPreview.spriteName = ItemData.ItemPreviewImage;
            		}
            		// Special case - costume parts
            		if(ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE && ItemData.CustomisableType == ItemBase.eCustomisable.eC_EXTRAS && ItemData.CustomisableName.ToLower()!="redbilly" && ItemData.CustomisableName.ToLower()!="school")
            		{
            			// Costume extras other than "redbilly" and "school" (compared in lower
            			// case) have two previews: "_M" for the rockabilly avatar type and "_G"
            			// for any other.
            			if(PlayerProfile.I().GetPlayerCharacterType() == AvatarCharacter.AvatarTypes.AT_ROCKABILLY)
            			{
							ItemPreview.spriteName = preview_atlas+"_M";
						}
						else
						{
							ItemPreview.spriteName = preview_atlas+"_G";
						}
            		}

                    ItemThumb.spriteName = ItemData.ItemImage;
            	}

                // Is it locked?
                if (PlayerProfile.I().GetPlayerStars() < ItemData.ItemStarsToUnlock)
                {
                    // Items the player lacks stars for show the lock and skip everything after it,
                    // including the social network wiring.
                    SetItemLocked(true);
                }
                else
                {
                    SetItemLocked(false);

                    // A non-empty ItemDependsOn other than "-1" marks a dependent item, drawn as
                    // an upgrade row with its level and next-level cost. ToLower changes neither
                    // comparison.
                    if (ItemData.ItemDependsOn.ToLower() != string.Empty &&
                        ItemData.ItemDependsOn.ToLower() != "-1")
                    {
                        // dropdown
                        UpdateUpgradeLevels();

                        // At current level 2 this shows "LEVEL 2", and if the item is not maxed
                        // the cost label below shows "LEVEL 3".
                        ItemLevelLabel.text = "LEVEL " + ItemData.GetItemCurrentLevel();

                        // Check if fully upgraded
                        if (ItemData.IsFullyUpgraded() == true)
                        {
                            ItemCost.text = string.Empty;
                            ItemCoin.gameObject.SetActive(false);
                            UpgradeActionButton.SetActive(false);

                            if ( ItemData.ItemType == ItemBase.eItemType.ITEM_INGAME_SPAWN )
								ItemLevelCostLabel.text = "FULLY\nUPGRADED!";
							else
								ItemLevelCostLabel.text = "FULLY UPGRADED!";
                        }
                        else
                        {
                            // Upgrades cannot be bought until the parent item is owned or always
                            // equipped, so cost and button are hidden. ParentGUIControl must be
                            // set on any row that reaches this point.
                            if (ParentGUIControl.ItemData.GetItemCount() == 0 && !ParentGUIControl.ItemData.AlwaysEquipped)
                            {
                                ItemLevelCostLabel.text = string.Empty;
                                ItemCost.text = string.Empty;
                                ItemCoin.gameObject.SetActive(false);
                                UpgradeActionButton.SetActive(false);
                            }
                            else
                            {
                                ItemLevelCostLabel.text = "LEVEL " + (ItemData.GetItemCurrentLevel() + 1);
                                // "N0" adds group separators and drops decimals, so 12500 becomes
                                // "12,500" in an English culture.
                                ItemCost.text = string.Empty + ItemData.GetLevelUpgradeCost().ToString("N0");
                                UpgradeActionButton.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        // SetItemHasBought
                        transform.FindChild("Equipped").gameObject.SetActive(false);
                        // Both markers start hidden and are turned back on further down only for
                        // owned items that are not spawn items.
                        transform.FindChild("UpgradesAvailable").gameObject.SetActive(false);

                        // Owned non-consumable items, and in-game spawn items whether owned or
                        // not, show the bought tick. Everything else, including every consumable,
                        // falls to the buy branch.
                        if (ItemData.ItemConsumeable == false && (ItemData.PlayerHasItem() == true || ItemData.ItemType == ItemBase.eItemType.ITEM_INGAME_SPAWN))
                        {
                            ItemHasBoughtTick.gameObject.SetActive(true);
                            ItemCoin.gameObject.SetActive(false);
                            ItemCost.text = string.Empty;

                            if ((ItemData.ItemType == ItemBase.eItemType.ITEM_GADGET || ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE))
                            {
                                if (IsExpanded() == true && ItemData.AlwaysEquipped == false)
                                {
                                    ItemBuyBackgroundRoot.SetActive(true);
                                    ItemBuyButton.gameObject.SetActive(true);

                                    // The same button serves both equip and unequip. Only the
                                    // sprite, the label and the method name sent to this object
                                    // change.
                                    IXTADORButtonMessage gm = ItemBuyButtonControl;
                                    gm.ReceiverObject = this.gameObject;

                                    if (ItemData.PlayerHasEquippedItem())
                                    {
                                        ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip";
                                        ItemBuyButton.text = "UNEQUIP";

                                        if (ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
                                        {
                                            gm.ActionFunction = "OnClickUnEquipWearable";
                                        }
                                        else
                                        {
                                            gm.ActionFunction = "OnClickUnEquip";                                            
                                        }
                                    }
                                    else
                                    {
                                        ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip_off";
                                        ItemBuyButton.text = "EQUIP";

                                        if (ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
                                        {
                                            gm.ActionFunction = "OnClickEquipWearable";
                                        }
                                        else
                                        {
                                            gm.ActionFunction = "OnClickEquip";                                            
                                        }
                                    }
                                }
                                else
                                {
                                    ItemBuyBackgroundRoot.SetActive(false);
                                }
                            }
                            else
                            {
                                ItemBuyBackgroundRoot.SetActive(false);
                            }

                            // Special case - in game spawn upgrade
                            if (ItemData.ItemType == ItemBase.eItemType.ITEM_INGAME_SPAWN)
                            {
                                // Spawn items show progress out of five levels, such as "LEVEL 3 /
                                // 5", matching the five level backgrounds.
                                ItemCost.text = "LEVEL " + ItemData.GetItemCurrentLevel() + " / 5";

                                if (IsExpanded() == true)
                                {
                                    ItemInternalUpdate.SetActive(true);

                                    UpdateUpgradeLevels();

                                    if (ItemData.IsFullyUpgraded() == true)
                                    {
                                        ItemCoin.gameObject.SetActive(false);
                                        ItemBuyButton.text = string.Empty;
                                        ItemBuyBackgroundRoot.SetActive(false);

                                        ItemLevelLabel.text = string.Empty;
                                        ItemLevelCostLabel.text = string.Empty;
                                        ItemInternalCoin.SetActive(false);
                                    }
                                    else
                                    {
                                        ItemLevelLabel.text = "LEVEL " + (ItemData.GetItemCurrentLevel() + 1);
                                        ItemLevelCostLabel.text = string.Empty + ItemData.GetLevelUpgradeCost().ToString("N0");

                                        ItemBuyButton.text = "UPGRADE";
                                        ItemBuyBackgroundRoot.SetActive(true);

                                        ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_buy";
                                        
                                        ItemBuyButtonControl.ReceiverObject = this.gameObject;
                                        ItemBuyButtonControl.ActionFunction = "OnClickUpgrade";
                                    }
                                }

                                // Weapon color
                                if (ItemData.GetItemCurrentLevel() > 0)
                                {
                                    // Removing "_off" switches the thumbnail to its lit sprite
                                    // once the spawn item reaches at least level 1.
                                    ItemThumb.spriteName = ItemThumb.spriteName.Replace("_off", string.Empty);
                                }
                            }
                            else
                            {
                                // Weapon color
                                ItemThumb.spriteName = ItemThumb.spriteName.Replace("_off", string.Empty);

                                // An equipped item that is not always equipped shows the Equipped
                                // marker. Otherwise UpgradesAvailable shows while any dependent
                                // upgrade is not maxed.
                                if (ItemData.PlayerHasEquippedItem() == true && ItemData.AlwaysEquipped == false)
                                {
                                    transform.FindChild("Equipped").gameObject.SetActive(true);
                                }
                                else if (ItemFullyUpgraded == false)
                                {
                                    transform.FindChild("UpgradesAvailable").gameObject.SetActive(true);
                                }
                                else
                                {
                                    transform.FindChild("UpgradesAvailable").gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            if (ItemData.ItemConsumeable == true)
                            {
                                // Consumables show how many the player holds and stay buyable.
                                ItemAmount.text = string.Empty + ItemData.GetItemCount();
                                ItemHasBoughtTick.gameObject.SetActive(false);
                                ItemTitle.text = "            " + ItemData.GetItemName();
                            }

                            // SetActiveRecursively turns on the buy root and every child under it.
                            ItemBuyBackgroundRoot.gameObject.SetActiveRecursively(true);
                            ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_buy";
                            ItemBuyBackgroundLabel.GetComponent<UILabel>().text = "BUY";

                            ItemBuyButtonControl.ReceiverObject = this.gameObject;
                            ItemBuyButtonControl.ActionFunction = "OnClickBuy";

                            ItemCoin.gameObject.SetActive(true);
                            ItemCost.text = string.Empty + ItemData.GetItemCost().ToString("N0");
                        }

                        ItemDesc.text = ItemData.GetItemDesc();
                    }

                    // Social Network View updatw
                    if (ItemData.ItemType == ItemBase.eItemType.ITEM_SOCIAL_NETWORK)
                    {
                        // Social network items are wired through both this UIButtonMessage and the
                        // IXTADOR handler. An item named "Follow Us" calls OnTwitterFollow; any
                        // other calls OnFacebookLike.
                        UIButtonMessage bm = ItemBuyBackground.GetComponent<UIButtonMessage>();
                        bm.target = ItemBuyButtonControl.ReceiverObject = this.gameObject;
                        bm.functionName = ItemBuyButtonControl.ActionFunction = (ItemData.ItemName == "Follow Us") ? "OnTwitterFollow" : "OnFacebookLike";

                        ItemThumb.spriteName = "shop_orb_fiver_off";
                        // Each channel is divided by 255 into the 0..1 range, giving (1, about
                        // 0.82, 0, 1).
                        ItemThumb.color = new Color(255f / 255f, 210f / 255f, 0f / 255f, 255f / 255f);

						ItemCost.text = string.Empty + ItemData.ItemCost.ToString("N0");
                    }

                }
            }
        }
    }

    /// <summary>
    /// Refreshes each child of UpgradePanel that carries this component. Headers, upgrade rows and
    /// panels with no UpgradePanel return at once.
    /// </summary>
    public void CallUpdateOnUpgradePanels()
    {
        if ((IsCategoryHeader == true) || (IsUpgradePanel == true) || (UpgradePanel == null))
            return;

        for(int i=0; i < UpgradePanel.transform.GetChildCount(); ++i)
        {
            ShopItemPanelGUIControl upgrade_panel = UpgradePanel.transform.GetChild(i).GetComponent<ShopItemPanelGUIControl>();
            if (upgrade_panel != null)
            {
                upgrade_panel.UpdateItemDetails();
            }
        }
    }

    // Setup upgrade panel
    public void SetupUpgrades(bool make_visible)
    {
        // Create Upgrade panels
        System.Collections.Generic.List<ItemBase> dependent_items = ItemBaseManager.GetDependedItems(ItemData);
        // ItemFullyUpgraded starts true and is only cleared when a dependent item is not fully
        // upgraded, so an item with no dependents counts as fully upgraded.
        ItemFullyUpgraded = true;

        // Rows sit side by side, 300 units apart on x: index 0 at 0, index 2 at 600.
        for (int i = 0; i < dependent_items.Count; ++i)
        {
            Transform new_trans = CreateUpgradePanel(dependent_items[i]);

            // Setting transform.parent in CreateUpgradePanel keeps the world scale and position,
            // so the local values are reset here before the row is placed.
            new_trans.localScale = new Vector3(1, 1, 1);
            new_trans.localPosition = Vector3.zero;

            Vector3 new_pos = Vector3.zero;
            new_pos.x = i * 300;
            new_trans.localPosition = new_pos;

            new_trans.gameObject.SetActive(true);

            // fix buttons
            if (i == 0)
            {
                // First button is the X button
                new_trans.GetComponent<ShopItemPanelGUIControl>().UpgradeActionButton.GetComponent<UISprite>().spriteName = "button_x_white";
                // The first row's action button is remapped to the controller X button, with a
                // sprite to match.
                new_trans.GetComponent<ShopItemPanelGUIControl>().UpgradeActionButton.GetComponent<IXTADORButtonMessage>().GameStickButton = eIXTADORButtonEnum.IXTADOR_BUTTON_X;
            }

            // A single dependent that is not maxed clears ItemFullyUpgraded for the whole item.
            if (!dependent_items[i].IsFullyUpgraded())
            {
                ItemFullyUpgraded = false;
            }
        }


    }

    /// <summary>
    /// ItemData and ParentGUIControl are assigned before UpdateItemDetails because the refresh
    /// reads the parent's item to decide whether the upgrade can be bought.
    /// </summary>
    public Transform CreateUpgradePanel(ItemBase item_data)
    {
        GameObject new_panel_obj = (GameObject)GameObject.Instantiate(ShopItemPanelManager.I().UpgradeItemPrefab);
        new_panel_obj.transform.parent = UpgradePanel.transform;

        ShopItemPanelGUIControl panel = new_panel_obj.GetComponent<ShopItemPanelGUIControl>();
        panel.ItemData = item_data;
        panel.ParentGUIControl = this;

        panel.UpdateItemDetails();

        return (new_panel_obj.transform);
    }

    /// <summary>
    /// Colors backgrounds 1 through n for current level n; level 3 colors 1 to 3. Higher
    /// backgrounds keep whatever color they already have, and any level of 5 or more colors all
    /// five. Panels without Level1Background return at once.
    /// </summary>
    public void UpdateUpgradeLevels()
    {
        if (Level1Background == null)
            return;

        int ac = ItemData.GetItemCurrentLevel();

        if (ac >= 5)
        {
            Level5Background.color = UpgradeColor;
        }

        if (ac >= 4)
        {
            Level4Background.color = UpgradeColor;
        }

        if (ac >= 3)
        {
            Level3Background.color = UpgradeColor;
        }

        if (ac >= 2)
        {
            Level2Background.color = UpgradeColor;
        }

        if (ac >= 1)
        {

            Level1Background.color = UpgradeColor;
            Level1Background.Update();
        }
    }

	/// <summary>
	/// Locked items explain the star requirement instead of toggling between expanded and
	/// retracted.
	/// </summary>
	public void OnHeaderTouch()
	{
		if (IsLocked)
		{
            ShopItemPanelManager.I().ShowMessageBox("Oh no!\n You need to complete more challenges\nto unlock this item!", 3f, false);
        }
        else
        {
            if (IsExpanded() == true)
            {
                RetractPanel();
            }
            else
            {
                ExpandPanel();
            }
        }
	}
	
	/// <summary>
	/// Saves this costume part as the character's choice for its customisable type, refreshes all
	/// panels through the manager, and logs the action with the item cost.
	/// </summary>
	public void OnClickEquipWearable()
	{
		if( !SelectedPanel.activeSelf )
			return;
		
		PlayerProfile.I().CharacterSaveCustomisable( ItemData.CustomisableType, ItemData.CustomisableName );
        ShopItemPanelManager.I().UpdatePanels();
        AnalyticsManager.StoreAction( ItemData.GetItemName(), ItemData.ItemUniqueHash, "equip_wear", string.Empty + ItemData.GetItemCost(), false);
	}

	/// <summary>
	/// Makes this gadget the current special weapon. It refreshes itself first, then the rest
	/// through UpdatePanels, and logs the action with the item cost.
	/// </summary>
	public void OnClickEquip()
	{
		if( !SelectedPanel.activeSelf )
			return;
		
        PlayerProfile.I().SetCurrentSpecialWeaponID(ItemData.ItemUniqueHash);
        UpdateItemDetails();

        ShopItemPanelManager.I().UpdatePanels();

        AnalyticsManager.StoreAction( ItemData.GetItemName(), ItemData.ItemUniqueHash, "equip", string.Empty + ItemData.GetItemCost(), false);
    }

    /// <summary>
    /// Empties the slot by saving an empty name for this item's customisable type.
    /// </summary>
    public void OnClickUnEquipWearable()
    {
		if( !SelectedPanel.activeSelf )
			return;
		
		PlayerProfile.I().CharacterSaveCustomisable(ItemData.CustomisableType, string.Empty);

        ShopItemPanelManager.I().UpdatePanels();
        AnalyticsManager.StoreAction( ItemData.GetItemName(), ItemData.ItemUniqueHash, "unequip_wear", string.Empty + ItemData.GetItemCost(), false);
    }

    /// <summary>
    /// Clears the current special weapon by setting an empty ID.
    /// </summary>
    public void OnClickUnEquip()
    {
		if( !SelectedPanel.activeSelf )
			return;
		
		PlayerProfile.I().SetCurrentSpecialWeaponID(string.Empty);
        UpdateItemDetails();

        ShopItemPanelManager.I().UpdatePanels();
        AnalyticsManager.StoreAction( ItemData.GetItemName(), ItemData.ItemUniqueHash, "unequip", string.Empty + ItemData.GetItemCost(), false);
    }

    /// <summary>
    /// Ignored unless this panel is highlighted and no message box is up. Credits and achievements
    /// are refreshed afterwards whatever the outcome, in-app purchases included.
    /// </summary>
    public void OnClickBuy()
    {
		if( !SelectedPanel.activeSelf )
			return;

        if (ShopItemPanelManager.I().IsMessageBoxActive())
            return;

        ShopItemPanelManager.I().PurchaseMade = true;

        if (IsInAppPanel)
        {
            // This flag and the "Please wait..." box, shown with -1, mark the purchase as pending.
            // The store's result is not handled in this method.
            ShopItemPanelManager.I().InAppPurchaseInProgress = true;

            ShopItemPanelManager.I().ShowMessageBox("Please wait...", -1, false);

            if (ShopItemPanelManager.UseGoogleBilling == true)
            {
                // Google Store Item Purchase
                GoogleIAB.purchaseProduct(InAppProduct.productIdentifier);
            }
            else if (ShopItemPanelManager.UseAmazonBilling == true)
            {
                // When neither billing flag is set, no store call is made.
                AmazonIAP.initiatePurchaseRequest(InAppProduct.productIdentifier);
            }
        }
        else
        {
            // BuyItem decides whether the purchase goes through. On success, gadgets become the
            // active special weapon and costume parts are equipped at once.
            if (ItemBaseManager.BuyItem(ItemData))
            {
                // Special Case
                if (ItemData.ItemType == ItemBase.eItemType.ITEM_GADGET)
                {
                    PlayerProfile.I().SetCurrentSpecialWeaponID(ItemData.ItemUniqueHash);
                }
				else if(ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
				{
					PlayerProfile.I().CharacterSaveCustomisable( ItemData.CustomisableType, ItemData.CustomisableName );
				}
				
                // Update item info - mainly state change and cost
                UpdateItemDetails();

                // Regen Upgrade panels
                RegenerateUpgradePanels();

                // The panel expands after a purchase so the owned-item controls and upgrade rows
                // show. PositionPanels then lays the list out again.
                ExpandPanel();

                // IF SpawnItem
                ShopItemPanelManager.I().PositionPanels();

                // Update parent if sub-panel
                if (ParentGUIControl != null)
                {
                    // Upgrade rows refresh their parent so its markers and button state follow the
                    // purchase.
                    ParentGUIControl.UpdateItemDetails();
                }

                // Successful item purchase
                AnalyticsManager.StoreAction( ItemData.GetItemName(), ItemData.ItemUniqueHash, "buy", string.Empty + ItemData.GetItemCost(), false);

                ShopItemPanelManager.I().ShowMessageBox(TextManager.GetText("SHOP_PURCHASE_SUCCESSFULL"), MESSAGE_BOX_WAIT, false);
            }
            else
            {
                // Failed to make item purchase
                ShopItemPanelManager.I().ShowMessageBox(TextManager.GetText("SHOP_NOT_CASH"), MESSAGE_BOX_WAIT + 2, true);
            }
        }

        // Update credits held text
        ShopItemPanelManager.I().UpdatePlayerCredits();

        // Check for achievements
        GameCenterManager.I().CheckForShopAchievements();
    }

    /// <summary>
    /// Unlike the buy and equip handlers, this one does not check SelectedPanel. UpgradeItem
    /// decides whether the upgrade goes through, and the analytics entry records the new level
    /// instead of the cost.
    /// </summary>
    public void OnClickUpgrade()
    {
        // Ignore if message box is up
        if (ShopItemPanelManager.I().IsMessageBoxActive())
            return;

        ShopItemPanelManager.I().PurchaseMade = true;

        // Buy Item
        if (ItemBaseManager.UpgradeItem(ItemData))
        {
            // Update item info - mainly state change and cost
            UpdateItemDetails();


            // Update parent if sub-panel, its upgrades marker with it
            if (ParentGUIControl != null)
            {
                // TrueForAll returns true on an empty list, which matches SetupUpgrades' default.
                // The parent refresh that follows updates its UpgradesAvailable marker.
                ParentGUIControl.ItemFullyUpgraded = ItemBaseManager.GetDependedItems(ParentGUIControl.ItemData).TrueForAll(item => item.IsFullyUpgraded());
                ParentGUIControl.UpdateItemDetails();
            }

            // Successful item purchase
            AnalyticsManager.StoreAction(ItemData.GetItemName(), ItemData.ItemUniqueHash, "upgrade", string.Empty + ItemData.GetItemCurrentLevel(), false);
            ShopItemPanelManager.I().ShowMessageBox(TextManager.GetText("SHOP_PURCHASE_SUCCESSFULL"), MESSAGE_BOX_WAIT, false);
        }
        else
        {
            // Failed to make item purchase
            ShopItemPanelManager.I().ShowMessageBox(TextManager.GetText("SHOP_NOT_UPGRADE"), MESSAGE_BOX_WAIT + 2, true);
        }

        // Update credits held text
        ShopItemPanelManager.I().UpdatePlayerCredits();

        // Check for achievements
        GameCenterManager.I().CheckForShopAchievements();
    }

    /// <summary>
    /// Opens the service in its app when the device reports it can open the app URL, and otherwise
    /// in the browser. It then grants the item once.
    /// </summary>
    public void OnTwitterFollow()
    {
        // Check for app and open
        if (EtceteraBinding.applicationCanOpenUrl("twitter://user?screen_name=catchacatcha"))
        {
            UnityEngine.Application.OpenURL("twitter://user?screen_name=examplestudio");
        }
        else
        {
        	UnityEngine.Application.OpenURL("http://twitter.com/examplestudio");
        }

        // Give item - check for already have
        if (ItemData.GetItemCount() < 1)
        {
            // The item is granted only while the count is below 1, so repeated taps give nothing
            // more. UpdateItemDetails then redraws the panel.
            ItemBaseManager.EarnItem(ItemData, 1000);
            UpdateItemDetails();
        }
    }

    /// <summary>
    /// Same flow as OnTwitterFollow, for the Facebook page.
    /// </summary>
    public void OnFacebookLike()
    {
        // Check for app and open
        if (EtceteraBinding.applicationCanOpenUrl("fb://profile/100000000000001"))
        {
            UnityEngine.Application.OpenURL("fb://profile/100000000000001");
        }
        else
        {
        	UnityEngine.Application.OpenURL("http://www.facebook.com/ExampleStudio");
        }

        // Give item - check for already have
        if (ItemData.GetItemCount() < 1)
        {
            ItemBaseManager.EarnItem(ItemData, 1000);
            UpdateItemDetails();
        }
    }

	/// <summary>
	/// Includes inactive children and toggles only buttons tagged "ShopActionButton".
	/// </summary>
	public void SetControlButtonsActive(bool set_active)
	{
		Object[] control_buttons = transform.GetComponentsInChildren<IXTADORButtonMessage>(true);
		for(int i = 0; i < control_buttons.Length; i++)
		{
			IXTADORButtonMessage bm = (IXTADORButtonMessage)control_buttons[i];
			
			if(bm != null)
			{
				if(bm.gameObject.tag == "ShopActionButton")
				{
					bm.gameObject.SetActive( set_active );
				}
			}
		}
	}

	/// <summary>
	/// Used when a panel is highlighted, so it shows only the action buttons that can be used at
	/// that moment.
	/// </summary>
	public void SetControlButtonsActiveOnlyIfUpgradesApplicable(bool set_active)
	{
		Object[] control_buttons = transform.GetComponentsInChildren<IXTADORButtonMessage>(true);
		for(int i = 0; i < control_buttons.Length; i++)
		{
			IXTADORButtonMessage bm = (IXTADORButtonMessage)control_buttons[i];
			
			if(bm != null)
			{
				if(set_active)
				{
					if(bm.gameObject.tag == "ShopActionButton")
					{
						// upgrade button special case
						if(bm.name == "UpgradeActionButton")
						{
							// An upgrade button needs this panel's item owned or always equipped,
							// and the panel directly above the button not fully upgraded.
							// Otherwise the button is left as it was.
							if(ItemData.GetItemCount()>0 || ItemData.AlwaysEquipped)
							{
								if(!bm.transform.parent.GetComponent<ShopItemPanelGUIControl>().ItemData.IsFullyUpgraded())
								{
									bm.gameObject.SetActive( set_active );
								}
							}
						}
						else
						{
							bm.gameObject.SetActive( set_active );
						}
					}
				}
				else
				{
					// Hiding ignores the tag and turns off every button found.
					bm.gameObject.SetActive( false );
				}
			}
		}
	}

    /// <summary>
    /// Gaining the highlight shows the selection frame and the usable buttons, and previews
    /// costumes. Losing it hides the frame, every tagged button and the costume information.
    /// </summary>
    public void OnHover(bool is_hovered)
    {
        if( is_hovered )
		{
			SelectedPanel.SetActive(true);
			SetControlButtonsActiveOnlyIfUpgradesApplicable(true);
			
			// Show model if Customisable
			if(ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
			{
				ShowCostume();
				ItemInformation.SetActive(true);
			}
		}
		else
		{
			SelectedPanel.SetActive(false);
			SetControlButtonsActive(false);
			
			if(ItemData.ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
			{
				ItemInformation.SetActive(false);
			}
		}
    }
	
	/// <summary>
	/// OutfitFullMode decides between previewing the whole outfit and only this part. The item name
	/// is passed in lower case.
	/// </summary>
	public void ShowCostume()
	{
		// Show whole character or just an item
		if(ShopItemPanelManager.I().OutfitFullMode)
		{
			ShopItemPanelManager.I().UpdateAvatar( ItemData.CustomisableName.ToLower() );
		}
		else
		{
			ShopItemPanelManager.I().UpdateAvatarParts( ItemData.CustomisableName.ToLower(), ItemData.CustomisableType );
		}
	}
	
	/// <summary>
	/// The mode is stored on the shared manager, so the toggle applies to every panel, not just
	/// this one.
	/// </summary>
	public void OnSwitchOutfitOrItem()
	{
		// Switch
		ShopItemPanelManager.I().OutfitFullMode = !ShopItemPanelManager.I().OutfitFullMode;
		
		// Update
		ShowCostume();
	}
}
