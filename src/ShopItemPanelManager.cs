/*
 * Runs the in-game shop screen. It builds a vertical list of item panels under its own transform
 * for one of three tabs: gadget-type items, wearable customisables, or store purchases. It stacks
 * those panels by height and keeps the credit label, avatar preview and store-card badges in step
 * with the player profile. Each tab switch runs ClearItemPanel, then a Fill method that spawns
 * headers and panels from prefabs, then RegisterPanels and PositionPanels, so the panel list
 * mirrors the current children in sibling order. Store purchases arrive through billing callbacks
 * that cache products, grant items through InternalInAppPurchaseSuccessful and rebuild the list.
 * One message box, driven by coroutines and the shared MessageBoxActive flag, reports progress; a
 * box opened with a wait of -1 stays up until some caller clears that flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shop controller reached through the static Instance. It owns the panel list, the message box
/// coroutines and the handlers for the billing callbacks. Most public methods assume that Awake and
/// Start have already run.
/// </summary>
public class ShopItemPanelManager : MonoBehaviour
{
	/// <summary>
	/// Zhillings added by InternalInAppPurchaseSuccessful for each credit pack product. For
	/// example, a pack-two purchase calls EarnMoney(300000).
	/// </summary>
	private const int ZHILLINGS_FOR_INAPP_ITEM_SHOP_CREDIT_PACK_ONE = 20000;
	private const int ZHILLINGS_FOR_INAPP_ITEM_SHOP_CREDIT_PACK_TWO = 300000;
	private const int ZHILLINGS_FOR_INAPP_ITEM_SHOP_CREDIT_PACK_THREE = 1000000;

	public GameObject UpgradeItemPrefab;
	/// <summary>
	/// Prefab used by both SpawnPanel and SpawnInAppItem; it must carry a ShopItemPanelGUIControl,
	/// or the spawned object gets no item setup.
	/// </summary>
	public GameObject ShopItemPrefab;
	/// <summary>
	/// Prefab for header rows. It is also used with an empty title as a spacer at the top and
	/// bottom of every list.
	/// </summary>
	public GameObject CategoryPrefab;
	/// <summary>
	/// Rewritten every frame by UpdatePlayerCredits, so balance changes made elsewhere show without
	/// an explicit refresh.
	/// </summary>
	public UILabel PlayerCredits;

	/// <summary>
	/// Shown by ShowMessageBox and hidden again by whichever waiter coroutine ends the box.
	/// </summary>
	public GameObject MessagePanel;
	public UILabel MessagePanelMessage;
	public GameObject MessagePanelGetCoins;

	/// <summary>
	/// Scroll view holding the panels. Each rebuild resets it and then forces its local y to -78.
	/// </summary>
	public UIDraggablePanel DraggablePanelObject;
	/// <summary>
	/// Hidden by every category switch in this class.
	/// </summary>
	public GameObject RestoreButton;

	public bool GoldCardMention;
	/// <summary>
	/// While true, Update never plays the delayed outfit voice line.
	/// </summary>
	public bool GoldCardHasMentioned;

	[HideInInspector]
	private float MESSAGE_BOX_WAIT_TIMER = 2.0f;
	
	/// <summary>
	/// When set true, the next Update re-registers and re-stacks all panels, then clears the flag.
	/// </summary>
	public bool DebugClick;

	/// <summary>
	/// Real-time deadline, in seconds since startup, for the outfit voice line; 0 means none is
	/// scheduled. Update clears it after one attempt.
	/// </summary>
	public float HasMentionedOutfit;

	/// <summary>
	/// Badge sprites for the store cards. Card2Object shows a single card; with both cards, Card1
	/// is tinted white and Card2 gold.
	/// </summary>
	public GameObject Card1Object;
	public GameObject Card2Object;

	/// <summary>
	/// Captured once in Start and restored whenever SetAvatarRotation(false) turns off free
	/// rotation.
	/// </summary>
	private Quaternion AvatarStartRotation;

	/// <summary>
	/// Set true by each waiter coroutine when a box opens. Billing callbacks set it false to end a
	/// box that was opened with a wait of -1.
	/// </summary>
	private bool MessageBoxActive;
	
	public AvatarCharacter MainAvatar;

	/// <summary>
	/// While true, tab switches and leaving the shop are ignored. Purchase failure and
	/// InternalInAppPurchaseSuccessful set it back to false.
	/// </summary>
	public bool InAppPurchaseInProgress;

	/// <summary>
	/// When false, leaving the shop may first play a farewell line and wait for it to finish.
	/// </summary>
	public bool PurchaseMade;

	/// <summary>
	/// Panels in child sibling order. PositionPanels and the shift methods rely on this order
	/// matching the order on screen.
	/// </summary>
	private List<ShopItemPanelGUIControl> ListedItemPanels;

	public UIAtlas SecondShopAtlas;

	/// <summary>
	/// Set only through SetShopModeToIngame.
	/// </summary>
	[HideInInspector]
	public bool IsInGameModeAdditive;

	/// <summary>
	/// Known store product ids. The Google and Amazon product callbacks walk this array in its
	/// outer loop, so its order sets the order of cached products and of the in-app panels.
	/// LoadInAppPurchaseData lowercases it in place before a Google query.
	/// </summary>
	public static string[] productIdentifiers = new string[]{
		"com.Melrara.CatchaCatchaAliens.golden_store_card", // Golden Store Card
		"com.Melrara.CatchaCatchaAliens.platinum_store_card", // Platinum Store Card
		"com.Melrara.CatchaCatchaAliens.CreditPack1",	// 20000
		"com.Melrara.CatchaCatchaAliens.CreditPack2",	// 300000
		"com.Melrara.CatchaCatchaAliens.CreditPack3",	// 1000000
		"com.Melrara.CatchaCatchaAliens.unlock_planet_ice",			// IAP, unlock Ice
		"com.Melrara.CatchaCatchaAliens.unlock_planet_lava",			// IAP, unlock Lava
		"com.Melrara.CatchaCatchaAliens.unlock_planet_both_ice_lava"	// IAP, unlock Ice and Lava
	};
	
	/// <summary>
	/// Maps in-app ids to Samsung ids. While it is null, both lookup methods return an empty
	/// string.
	/// </summary>
	public static Dictionary<string, string> samsungIDConversion = null;

	/// <summary>
	/// Null until a store query succeeds. LoadInAppPurchaseData queries a store only while it is
	/// null; after that, it rebuilds from this cache.
	/// </summary>
	private List<StoreProduct> _products;
		
	[HideInInspector]
	public int CurrentActiveTab;

	[HideInInspector]
	public bool OutfitFullMode;
	
	/// <summary>
	/// Uses the dictionary indexer, so when the map exists, an id that is not a key throws
	/// KeyNotFoundException instead of returning empty.
	/// </summary>
	public string LookUpSamsungIDFromInAppID(string inapp_id)
	{
		if (samsungIDConversion != null)
		{
			return samsungIDConversion[inapp_id];
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Reverse lookup by a linear scan over the values. If several keys share a value, the first
	/// key in enumeration order is returned; no match gives an empty string.
	/// </summary>
	public string LookUpInAppIDFromSamsungID(string samsung_id)
	{
		if (samsungIDConversion != null)
		{
			foreach(KeyValuePair<string, string> kvp in samsungIDConversion)
			{
				if (samsung_id.Equals(kvp.Value))
				{
					return kvp.Key;
				}
			}
		}
		
		return string.Empty;
	}

	private static bool RunOnce = false;
	
	/// <summary>
	/// Billing backend switches, set by the SDK callbacks below. LoadInAppPurchaseData checks them
	/// in the order Google, Amazon, Samsung, and with none set it shows the store tab without store
	/// products.
	/// </summary>
	public static bool UseAmazonBilling = false;
	public static bool UseGoogleBilling = false;
	public static bool UseSamsungBilling = false;
	
	/// <summary>
	/// Cleared at the end of Start.
	/// </summary>
	public static bool Loading = false;

	/// <summary>
	/// Assigned in Awake, so the shop instance awakened last is the one I() returns.
	/// </summary>
	public static ShopItemPanelManager Instance;
    public static ShopItemPanelManager I()
    {
        return Instance;
    }

	/// <summary>
	/// Runs before Start, so ItemBaseManager is initialised before Start's ShowCategoryGadgets asks
	/// it for items. The message panel starts hidden.
	/// </summary>
	void Awake()
	{
		OutfitFullMode = false;
		ShopItemPanelManager.Instance = this;
		ListedItemPanels = new List<ShopItemPanelGUIControl>(100);
		MessagePanel.SetActive(false);
		ItemBaseManager.Init();
        
    }
	
	public UIAtlas GetSecondShopAtlas()
	{
		return SecondShopAtlas;
	}
	
	public void SetShopModeToIngame()
	{
		IsInGameModeAdditive = true;
	}
	
	/// <summary>
	/// Builds the opening gadgets tab, picks intro voice lines, may schedule an outfit line, and
	/// shows any owned store cards. It needs a scene object named MainCharacter and the three
	/// category background objects.
	/// </summary>
	void Start()
	{
		CurrentActiveTab = 0;
		
		AvatarStartRotation = GameObject.Find("MainCharacter").transform.rotation;

		ShowCategoryGadgets();
		UpdatePlayerCredits();
		
		HasMentionedOutfit = 0;
		
		UpdateAvatar(null);

		if (PlayerProfile.I().IsFirstTimeShop() == true)
		{
			// Random.Range with ints excludes the upper bound, giving 0..99; values 51..99 (49 of
			// 100) pick the first intro line.
			if (UnityEngine.Random.Range(0, 100) > 50)
			{
				TextManager.PlayVO("SHOP_INTRO_10");
			}
			else
			{
				TextManager.PlayVO("SHOP_INTRO_20");
			}
			
			PlayerProfile.I().SetFirstTimeShopFalse();
		}
		else
		if (UnityEngine.Random.Range(0, 100) > 75)
		{
			TextManager.PlayVORand("SHOP_INTRO", 9);
		}
		
		if (UnityEngine.Random.Range(0, 100) > 75)
		{
			HasMentionedOutfit = Time.realtimeSinceStartup + UnityEngine.Random.Range(10, 20);
		}
		
		// Both badges are hidden first so that only the branch below decides which ones show.
		Card1Object.SetActiveRecursively(false);
		Card2Object.SetActiveRecursively(false);
		
		// With both cards, Card1 is white and Card2 gold. With one card, Card2 alone shows that
		// card's tint.
		if (ItemBaseManager.HasPlatinumCard == true && ItemBaseManager.HasGoldenCard == true)
		{
			ShowCard1(Color.white);
			ShowCard2(new Color(1.0f, 0.882352941f, 0.0f));
		}
		else
		if (ItemBaseManager.HasPlatinumCard == true)
		{
			ShowPlatinumCard();
		}
		else
		if (ItemBaseManager.HasGoldenCard == true)
		{
			ShowGoldenCard();
		}
		
		// Dims all three tabs and then highlights the first one again, leaving the gadgets tab
		// marked after the start-up build.
		ToggleOffCategories();
		
		GameObject.Find("Category1Background").GetComponent<UISprite>().color = new Color(0.439215686f, 0.796078431f, 1.0f, 1.0f);
		
		Loading = false;
	}
	
	/// <summary>
	/// Activates the badge even when it has no UISprite; the colour is applied only when one is
	/// found.
	/// </summary>
	public void ShowCard1(Color c)
	{
		UISprite cc = Card1Object.GetComponent<UISprite>();
		Card1Object.SetActiveRecursively(true);
		
		if (cc != null)
		{
			cc.color = c;
		}
	}
	
	public void ShowCard2(Color c)
	{
		UISprite cc = Card2Object.GetComponent<UISprite>();
		Card2Object.SetActiveRecursively(true);
		
		if (cc != null)
		{
			cc.color = c;
		}
	}
	
	/// <summary>
	/// Uses the Card2 slot with the gold tint, and does nothing unless the golden card flag is set.
	/// </summary>
	public void ShowGoldenCard()
	{
		if (ItemBaseManager.HasGoldenCard == true)
		{
			UISprite cc = Card2Object.GetComponent<UISprite>();
			Card2Object.SetActiveRecursively(true);
			if (cc != null)
			{
				cc.color = new Color(1.0f, 0.882352941f, 0.0f);
			}
		}
	}
	
	/// <summary>
	/// Uses the same Card2 slot as ShowGoldenCard, tinted white, so whichever of the two runs last
	/// decides the badge colour.
	/// </summary>
	public void ShowPlatinumCard()
	{
		if (ItemBaseManager.HasPlatinumCard == true)
		{
			UISprite cc = Card2Object.GetComponent<UISprite>();
			Card2Object.SetActiveRecursively(true);
			
			if (cc != null)
			{
				cc.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
	}

	private void SelectActiveTab()
	{
		switch(CurrentActiveTab)
		{
		case 0:
			ShowCategoryGadgets();
			break;
		case 1:
			ShowCategoryWearables();
			break;
		case 2:
			ShowCategoryInApp();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Handles back input, tab cycling, the credit label and the delayed outfit line once per
	/// frame.
	/// </summary>
	void Update()
	{
		// Escape or controller B leaves the shop. OnClickMainMenu itself returns early while a
		// purchase is in progress.
		if (Input.GetKeyUp(KeyCode.Escape) == true || IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_B) == true)
		{
			// Main
			OnClickMainMenu();
		}

		// R and L cycle through the three tabs with wrap-around, for example R on tab 2 gives 0
		// and L on tab 0 gives 2. If both are pressed in one frame, R wins.
		if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_R) == true)
		{
			CurrentActiveTab++;
			if (CurrentActiveTab >= 3) { CurrentActiveTab = 0; }
			SelectActiveTab();
		}
		else if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_L) == true)
		{
			CurrentActiveTab--;
			if (CurrentActiveTab < 0) { CurrentActiveTab = 2; }
			SelectActiveTab();
		}

		UpdatePlayerCredits();
		
		if (DebugClick == true)
		{
			RegisterPanels();
			PositionPanels();
			DebugClick = false;
		}
		
		// The line is attempted only when a deadline is set and has passed, a voice player exists
		// and is idle, and no gold-card line has been marked.
		if (HasMentionedOutfit != 0.0f)
		if (ManualSingleton<VOUI>.instance != null)
		if (Time.realtimeSinceStartup > HasMentionedOutfit)
		if (ManualSingleton<VOUI>.instance.IsPlaying() == false)
		if (GoldCardHasMentioned == false)
		{
			string[] outfit_lines = {
				"SHOP_OUTFIT_10",
				"SHOP_OUTFIT_20",
				"SHOP_OUTFIT_30",
				"SHOP_OUTFIT_60",
				"SHOP_OUTFIT_70",
				"SHOP_OUTFIT_120",
				"SHOP_OUTFIT_130",
				"SHOP_OUTFIT_150",
				"SHOP_OUTFIT_160",
				"SHOP_OUTFIT_190",
				"SHOP_OUTFIT_200",
			};
			
			// Only rolls 0..19 (20 in 100) play a line, but the deadline is cleared either way, so
			// each schedule gets a single attempt.
			if (UnityEngine.Random.Range(0, 100) < 20)
			{
				TextManager.PlayVORand(outfit_lines);
			}
			
			HasMentionedOutfit = 0.0f;
		}
	}

	/// <summary>
	/// Stacks panels downward from y = 0 by their heights, keeping each x and z. Heights 40, 100
	/// and 60 put panels at y 0, -40 and -140.
	/// </summary>
	public void PositionPanels()
	{
		float next_pos = 0.0f;
		
		for (int k = 0; k < ListedItemPanels.Count; k++)
		{
			ListedItemPanels[k].transform.localPosition = new Vector3(ListedItemPanels[k].transform.localPosition.x, next_pos, ListedItemPanels[k].transform.localPosition.z);
			next_pos -= ListedItemPanels[k].GetHeight();
		}
	}
	
	/// <summary>
	/// Moves every panel after source_panel down by new_height, relative to where it is now.
	/// Calling it twice therefore shifts twice; it does not set absolute positions. Panels before
	/// the source and the source itself stay put.
	/// </summary>
	public void PanelChangeHeightEvent(ShopItemPanelGUIControl source_panel, float new_height)
	{
		bool found = false;
	
		for (int k = 0; k < ListedItemPanels.Count; k++)
		{
			if (ListedItemPanels[k] == source_panel)
			{
				found = true;
			}
			else
			if (found == true)
			{
				ListedItemPanels[k].transform.localPosition =
					new Vector3(ListedItemPanels[k].transform.localPosition.x, ListedItemPanels[k].transform.localPosition.y - new_height, ListedItemPanels[k].transform.localPosition.z);
			
			}
		}
	}
	
	/// <summary>
	/// Re-stacks the panels after source_panel starting 2 units above the source's bottom edge. A
	/// source at y -40 with height 100 puts the next panel at -138, and each later panel follows by
	/// height.
	/// </summary>
	public void UpdatePanelPositions(ShopItemPanelGUIControl source_panel)
	{
		bool found = false;
		float search_pos = 0.0f;
		
		for (int k = 0; k < ListedItemPanels.Count; k++)
		{
			if (ListedItemPanels[k] == source_panel)
			{
				found = true;
				search_pos = ListedItemPanels[k].transform.localPosition.y - ListedItemPanels[k].GetHeight() + 2.0f;
			}
			else
			if (found == true)
			{
				ListedItemPanels[k].transform.localPosition = new Vector3(ListedItemPanels[k].transform.localPosition.x, search_pos, ListedItemPanels[k].transform.localPosition.z);
				search_pos -= ListedItemPanels[k].GetHeight();
			}
		}
	}
	
	/// <summary>
	/// Asks every panel after source_panel to adjust its own y by size; the panel decides how to
	/// apply it.
	/// </summary>
	public void MovePanels(ShopItemPanelGUIControl source_panel, float size)
	{
		bool found = false;
		
		for (int j = 0; j < ListedItemPanels.Count; j++)
		{
			if (ListedItemPanels[j] == source_panel)
			{
				found = true;
			}
			else
			if (found == true)
			{
				ListedItemPanels[j].EventReAdjustYPos(size);
			}
		}
	}
	
	/// <summary>
	/// Retracts every expanded panel except source_panel, so at most the source stays open after
	/// the call.
	/// </summary>
	public void ClosePanels(ShopItemPanelGUIControl source_panel)
	{
		for (int j = 0; j < ListedItemPanels.Count; j++)
		{
			if (source_panel != ListedItemPanels[j])
			if (ListedItemPanels[j].IsExpanded() == true)
			{
				ListedItemPanels[j].RetractPanel();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the list from direct children in sibling order. Children without a
	/// ShopItemPanelGUIControl, such as the upgrade label, are skipped. Run it after spawning or
	/// destroying children, before positioning.
	/// </summary>
	public void RegisterPanels()
	{
		ListedItemPanels.Clear();
		
		// In case the user adds a new panel
		foreach(Transform tfm in this.transform)
		{
			ShopItemPanelGUIControl panel = tfm.GetComponent<ShopItemPanelGUIControl>();
			
			if (panel != null)
			{
				ListedItemPanels.Add(panel);
			}
		}
	}
	
	public void UpdatePanels()
	{
		for (int j = 0; j < ListedItemPanels.Count; j++)
		{
			ListedItemPanels[j].UpdateItemDetails();
		}
	}
	
	public bool IsMessageBoxActive()
	{
		return MessageBoxActive;
	}
	
	/// <summary>
	/// Stops every coroutine on this behaviour, including a running LoadMainMenuInternal, and
	/// releases the button group. It leaves the panel's visibility and MessageBoxActive as they
	/// are.
	/// </summary>
	public void StopMessageBox()
	{
		StopAllCoroutines();
		IXTADORButtonMessage.RemoveActiveButtonGroup();
	}
	
	/// <summary>
	/// wait_time selects how the box ends. -1 waits until another caller clears MessageBoxActive.
	/// Positive values time out after that many real seconds, or sooner on a tap. Zero and other
	/// negatives wait for controller X/A.
	/// </summary>
	public void ShowMessageBox(string text, float wait_time, bool with_money_box = false)
	{
		IXTADORButtonMessage.SetActiveButtonGroup("ShopBox");
		
		MessagePanel.SetActive(true);
		MessagePanelGetCoins.SetActive(false);
		MessagePanelMessage.text = text;
		
		MESSAGE_BOX_WAIT_TIMER = wait_time;
		// Exact float comparison, which works because callers pass the literal -1.0f.
		if (MESSAGE_BOX_WAIT_TIMER == -1.0f)
		{
			StartCoroutine("MessageBoxWaitForEvent");
		}
		else
		if (MESSAGE_BOX_WAIT_TIMER > 0.0f)
		{
			StartCoroutine("MessageBoxWaiter");
		}
		else
		{
			StartCoroutine("MessageBoxWaiterTouchOnlyEnd");
		}
	}
	
	/// <summary>
	/// Holds the box open until an outside caller sets MessageBoxActive false. It then hides the
	/// panel, waits a further 0.25 real seconds before releasing input, and sets the flag false
	/// again at that point.
	/// </summary>
	private IEnumerator MessageBoxWaitForEvent()
	{
		float start_timer = Time.realtimeSinceStartup;
		
		MessageBoxActive = true;
		
		while (MessageBoxActive == true)
		{
			yield return null;
		}
		
		MessagePanel.SetActive(false);
		MessagePanelGetCoins.SetActive(false);
        start_timer = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start_timer < 0.25f)
        {
            yield return null;
        }

        MessageBoxActive = false;
		
		IXTADORButtonMessage.RemoveActiveButtonGroup();
	}
	
	/// <summary>
	/// Uses real time, so the box still closes when the time scale is 0. After closing, a 0.25 s
	/// real-time pause comes before the button group is released and the flag is cleared.
	/// </summary>
	private IEnumerator MessageBoxWaiter()
	{
		float start_timer = Time.realtimeSinceStartup;
		
		MessageBoxActive = true;
		
		while (Time.realtimeSinceStartup - start_timer < MESSAGE_BOX_WAIT_TIMER)
		{
			// A new touch or left click ends the wait early after a 0.1 s WaitForSeconds, which
			// runs on scaled time.
			if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0) == true)
			{
				yield return new WaitForSeconds(0.1f);
				break;
			}
			
			yield return null;
		}
		
		MessagePanel.SetActive(false);
		MessagePanelGetCoins.SetActive(false);
		
		start_timer = Time.realtimeSinceStartup;
		
        while (Time.realtimeSinceStartup - start_timer < 0.25f)
        {
            yield return null;
        }
		
		IXTADORButtonMessage.RemoveActiveButtonGroup();
        MessageBoxActive = false;
	}

	/// <summary>
	/// Ends on controller X/A, or when another caller clears MessageBoxActive, which also ends the
	/// loop.
	/// </summary>
	private IEnumerator MessageBoxWaiterTouchOnlyEnd()
	{
		float start_timer = Time.realtimeSinceStartup;
		
		MessageBoxActive = true;
		
		while (MessageBoxActive == true)
		{
			if (IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_X_A) == true)
			{
				break;
			}
			
			yield return null;
		}
		
		MessagePanel.SetActive(false);
		MessagePanelGetCoins.SetActive(false);
		
		start_timer = Time.realtimeSinceStartup;
		
        while (Time.realtimeSinceStartup - start_timer < 0.25f)
        {
            yield return null;
        }
		
        MessageBoxActive = false;
		
		IXTADORButtonMessage.RemoveActiveButtonGroup();
	}
	
	/// <summary>
	/// Creates an always-expanded purchase panel for one store product under this transform. Its
	/// artwork is chosen by product type, and already-owned items get a disabled buy control. It
	/// returns the instance, even when the prefab lacks the panel control.
	/// </summary>
	public GameObject SpawnInAppItem(StoreProduct product)
	{
		GameObject ui_panel = (GameObject) Instantiate(ShopItemPrefab);
		
		if (ui_panel != null)
		{
			ui_panel.transform.parent = this.transform;
			ui_panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			ui_panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			ShopItemPanelGUIControl new_panel_control = ui_panel.GetComponent<ShopItemPanelGUIControl>();
			
			if (new_panel_control != null)
			{
				new_panel_control.InAppProduct = product;
				new_panel_control.IsInAppPanel = true;
				new_panel_control.Init();
				new_panel_control.ExpandPanel();
				new_panel_control.UpdateItemDetails();

				// Ids that map to INAPP_ITEM_NONE match no case and keep the prefab's default
				// artwork.
				switch(GetInAppItemEnum(product.productIdentifier))
				{
				case eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_ONE:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_money1";
					break;
				case eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_TWO:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_money2";
					break;
				case eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_THREE:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_money3";
					break;

				case eInAppItem.INAPP_ITEM_GOLD_CARD:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_ticket";
					new_panel_control.ItemPreview.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					
					// An owned card's buy control becomes an equipped marker. Its collider is
					// disabled, so tapping it does nothing.
					if (ItemBaseManager.HasGoldenCard == true)
					{
						new_panel_control.ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip";
						new_panel_control.ItemBuyBackground.collider.enabled = false;
						new_panel_control.ItemBuyButton.text = "EQUIPPED";
						new_panel_control.ItemBuyButton.cachedTransform.localScale = new Vector3(33.0f, 33.0f, 1.0f);
					}
					
					break;
				case eInAppItem.INAPP_ITEM_SHOP_PLATINUM_CARD:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_ticket";
					
					if (ItemBaseManager.HasPlatinumCard == true)
					{
						new_panel_control.ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip";
						new_panel_control.ItemBuyBackground.collider.enabled = false;
						new_panel_control.ItemBuyButton.text = "EQUIPPED";
						new_panel_control.ItemBuyButton.cachedTransform.localScale = new Vector3(33.0f, 33.0f, 1.0f);
					}
					
					break;

				case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_ICE_PLANET:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_fiver";

					if (PlayerProfile.I().IsWorldUnlocked("Ice") == true)
					{
						new_panel_control.ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip";
						new_panel_control.ItemBuyBackground.collider.enabled = false;
						new_panel_control.ItemBuyButton.text = "UNLOCKED";
						new_panel_control.ItemBuyButton.cachedTransform.localScale = new Vector3(33.0f, 33.0f, 1.0f);
					}
					
					break;

				case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_LAVA_PLANET:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_fiver";
					
					if (PlayerProfile.I().IsWorldUnlocked("Lava") == true)
					{
						new_panel_control.ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip";
						new_panel_control.ItemBuyBackground.collider.enabled = false;
						new_panel_control.ItemBuyButton.text = "UNLOCKED";
						new_panel_control.ItemBuyButton.cachedTransform.localScale = new Vector3(33.0f, 33.0f, 1.0f);
					}
					
					break;

				case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_BOTH_ICE_LAVA_PLANET:
					new_panel_control.ItemThumb.spriteName = "shop_orb_fiver_off";
					new_panel_control.ItemThumb.color = new Color(1.0f, 0.8235294f, 0.0f, 1.0f);
					new_panel_control.ItemPreview.spriteName = "shop_thumb_fiver";
					
					// The bundle shows as unlocked only when both worlds are unlocked; one world
					// alone leaves it purchasable.
					if (PlayerProfile.I().IsWorldUnlocked("Lava") == true)
					if (PlayerProfile.I().IsWorldUnlocked("Ice") == true)
					{
						new_panel_control.ItemBuyBackground.GetComponent<UISprite>().spriteName = "shop_orb_equip";
						new_panel_control.ItemBuyBackground.collider.enabled = false;
						new_panel_control.ItemBuyButton.text = "UNLOCKED";
						new_panel_control.ItemBuyButton.cachedTransform.localScale = new Vector3(33.0f, 33.0f, 1.0f);
					}
					
					break;
				}
			}
		}
		
		return ui_panel;
	}
	
	/// <summary>
	/// Spawns a header row under this transform with the given title. FillShop and FillInAppShop
	/// pass an empty title to get spacer rows.
	/// </summary>
	public GameObject SpawnCategory(string title)
	{
		GameObject ui_panel = (GameObject) Instantiate(CategoryPrefab);
		
		if (ui_panel != null)
		{
			ui_panel.transform.parent = this.transform;
			ui_panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			ui_panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			ShopItemPanelGUIControl new_panel_control = ui_panel.GetComponent<ShopItemPanelGUIControl>();
			
			if (new_panel_control != null)
			{
				new_panel_control.ItemData = null;
				new_panel_control.Init();
				new_panel_control.SetCategoryTitle(title);
			}
		}
		
		return ui_panel;
	}

	/// <summary>
	/// Spawns a normal item panel for item. Social-network items open expanded, while all others
	/// start in the prefab's default state.
	/// </summary>
	public GameObject SpawnPanel(ItemBase item)
	{
		GameObject ui_panel = (GameObject) Instantiate(ShopItemPrefab);
		
		if (ui_panel != null)
		{
			ui_panel.transform.parent = this.transform;
			ui_panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			ui_panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			ShopItemPanelGUIControl new_panel_control = ui_panel.GetComponent<ShopItemPanelGUIControl>();
			
			if (new_panel_control != null)
			{
				new_panel_control.ItemData = item;
				new_panel_control.Init();
				new_panel_control.UpdateItemDetails();
				
				if (item.ItemType == ItemBase.eItemType.ITEM_SOCIAL_NETWORK)
				{
					new_panel_control.ExpandPanel();
				}
			}
		}
		
		return ui_panel;
	}
	

	/// <summary>
	/// Empties the list: it resets the scroll view, clears the panel list and destroys every child
	/// except one named upgradelabel, compared case-insensitively.
	/// </summary>
	private void ClearItemPanel()
	{
		if (DraggablePanelObject != null)
		{
			DraggablePanelObject.ResetPosition();	
		}
		
		if (ListedItemPanels == null)
		{
			ListedItemPanels = new List<ShopItemPanelGUIControl>(100);
		}
		
		ListedItemPanels.Clear();
		
    	// Children are collected first and destroyed afterwards, because destroying them while
    	// enumerating this.transform would change the child list during the loop.
    	List<GameObject> item_panels = new List<GameObject>(20);

		foreach(Transform t in this.transform)
		{
			if (t != null)
			if (t.name != null)
			if (t.gameObject != null)
			{
				if (t.name.ToLower() != "upgradelabel")
				{
					item_panels.Add(t.gameObject);
				}
			}
		}

		if (item_panels != null)
		{
			for (int k = 0; k < item_panels.Count; k++)
			{
				if (item_panels[k] != null)
				{
					// DestroyImmediate removes the objects at once, so a RegisterPanels call in
					// the same frame does not pick up the old panels.
					DestroyImmediate(item_panels[k]);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Rebuilds the list for the given item types, ordered by ItemBaseManager. Only items sold in
	/// the shop are shown, with a header before each new group and a spacer at the end. Children
	/// are named "0", "1", ... in spawn order, counting headers and items together.
	/// </summary>
	public void FillShop(ItemBase.eItemType[] item_types)
	{
		ClearItemPanel();
		
		List<ItemBase> items = ItemBaseManager.GetItemsInCategoryOrder(item_types);
		
        // A request for customisables alone uses the customise ordering instead of category order.
        if (item_types.Length == 1 && item_types[0] == ItemBase.eItemType.ITEM_CUSTOMISABLE)
        {
            items = ItemBaseManager.GetItemsInCustomiseOrder();
        }

		ItemBase.eItemType current_type = ItemBase.eItemType.ITEM_NONE;
		string current_category = string.Empty;
		Dictionary<string, bool> item_cats = new Dictionary<string, bool>(10);
		int index = 0;
		
		for (int k = 0; k < items.Count; k++)
		{
			if (items[k].ItemSoldInShop == true)
			{
				GameObject spawn = null;
				
				// Customisables are grouped by a header derived from CustomisableName, compared
				// case-sensitively. A header appears only when it differs from the previous one.
				// For example, School, School, King gives "M4R1A DEFAULT" once and then "KING".
				// Names with no match go under "OTHER".
				if (items[k].ItemType == ItemBase.eItemType.ITEM_CUSTOMISABLE)
				{
					if (item_cats.ContainsKey(items[k].CustomisableName) == false)
					{
						string item_name = items[k].CustomisableName;
						string real_cat = string.Empty;
						
						if (item_name == "School")
						{
							real_cat = "M4R1A DEFAULT";
						}
						else
						if (item_name == "Redbilly")
						{
							real_cat = "RAY DEFAULT";
						}
						else
						if (item_name == "King")
						{
							real_cat = "KING";
						}
						else
						if (item_name == "Cop")
						{
							real_cat = "COP";
						}
						else
						if (item_name == "Pirate")
						{
							real_cat = "PIRATE";
						}
						else
						if (item_name == "Santa")
						{
							real_cat = "SANTA";
						}
						else
						if (item_name == "Zombie")
						{
							real_cat = "ZOMBIE";
						}
						else
						if (item_name == "Ninja")
						{
							real_cat = "NINJA";
						}
						else
						if (item_name == "Bunny")
						{
							real_cat = "BUNNY";
						}
						else
						if (item_name == "leprechaun")
						{
							real_cat = "ST PATRICK'S DAY";
						}
						else
						if (item_name == "easter")
						{
							real_cat = "EASTER BUNNY";
						}
						else
						{
							real_cat = "OTHER";
						}
						
						if (current_category != real_cat)
						{
							spawn = SpawnCategory(real_cat);
							spawn.name = string.Empty + index;
							index++;
							current_category = real_cat;
						}
					}
				}
				else
				if (items[k].ItemType != current_type)
				{
					string cat = string.Empty;
					
			        switch (items[k].ItemType)
			        {
			        case ItemBase.eItemType.ITEM_BOOST_SYSTEM: cat = "BOOSTS"; break;
			        case ItemBase.eItemType.ITEM_GADGET: cat = "GADGETS"; break;
			        case ItemBase.eItemType.ITEM_REGENERATION: cat = "REGENERATION"; break;
			        case ItemBase.eItemType.ITEM_INGAME_SPAWN: cat = "IN-GAME PICKUPS"; break;
			        }
					
					if (cat.ToLower() != string.Empty)
					{
						spawn = SpawnCategory(cat);
						spawn.name = string.Empty + index;
						index++;
					}
					
					current_type = items[k].ItemType;
				}

				spawn = SpawnPanel(items[k]);
				spawn.name = string.Empty + index;
				index++;
			}
		}
		
		// Trailing empty header acting as bottom padding. It is spawned but not renamed.
		SpawnCategory(string.Empty);
		
		RegisterPanels();
		PositionPanels();
		
		// The scroll view is reset before its y is forced to -78, so the list opens at that offset
		// rather than at the reset position.
		DraggablePanelObject.ResetPosition();
		DraggablePanelObject.transform.localPosition = new Vector3(DraggablePanelObject.transform.localPosition.x, -78.0f, DraggablePanelObject.transform.localPosition.z);
	}
	
	/// <summary>
	/// Lowercases the array in place and returns the same array, so the static productIdentifiers
	/// stays lowercase from then on. GetInAppItemEnum compares ids case-insensitively, so lookups
	/// still match.
	/// </summary>
	public string[] GoogleFixProductIdentifiers(string[] ab)
	{
		for (int j = 0; j < ab.Length; j++)
		{
			ab[j] = ab[j].ToLower();
		}
		
		return ab;
	}
	
	/// <summary>
	/// The first visit queries the active billing service behind a wait-for-event box; the result
	/// callbacks cache products, clear the box and fill the list. Later visits rebuild straight
	/// from the cache.
	/// </summary>
	public void LoadInAppPurchaseData()
	{
		if (_products == null)
		{
			ShowMessageBox(TextManager.GetText("SHOP_INAPP_LOAD"), -1.0f);

			if (ShopItemPanelManager.UseGoogleBilling == true)
			{
				ShopItemPanelManager.productIdentifiers = GoogleFixProductIdentifiers(ShopItemPanelManager.productIdentifiers);
				GoogleIAB.queryInventory(ShopItemPanelManager.productIdentifiers);
			}
			else
			if (ShopItemPanelManager.UseAmazonBilling == true)
			{
				AmazonIAP.initiateItemDataRequest(ShopItemPanelManager.productIdentifiers);
			}
			else
			if (ShopItemPanelManager.UseSamsungBilling == true)
			{
			}
			else
			{
				// With no billing service, the list holds only the social items, because _products
				// is still null. Clearing MessageBoxActive lets the loading box close.
				FillInAppShop();
				MessageBoxActive = false;
			}
		}
		else
		{
			FillInAppShop();
		}
	}
	
	/// <summary>
	/// Lays out a top spacer, the social-network items the player does not own, one panel per
	/// cached product, and a bottom spacer. Product panels are named by their index in _products.
	/// </summary>
	public void FillInAppShop()
	{
		ClearItemPanel();
		
		SpawnCategory(string.Empty);
		
		List<ItemBase> social_items = ItemBaseManager.GetItemsFromCategory(ItemBase.eItemType.ITEM_SOCIAL_NETWORK);
		
		for (int k = 0; k < social_items.Count; k++)
		{
			if (social_items[k].PlayerHasItem() == false)
			{
				SpawnPanel(social_items[k]);
			}
		}
		
		if (_products != null)
		{
			for (int k = 0; k < _products.Count; k++)
			{
				GameObject spawn = SpawnInAppItem(_products[k]);
				spawn.name = string.Empty + k;
			}
		}

		SpawnCategory(string.Empty);
		
		RegisterPanels();
		PositionPanels();
		
		DraggablePanelObject.ResetPosition();
		DraggablePanelObject.transform.localPosition = new Vector3(DraggablePanelObject.transform.localPosition.x, -78.0f, DraggablePanelObject.transform.localPosition.z);
	}

	/// <summary>
	/// Dims each of the three tab backgrounds that exists, leaving the caller to highlight the
	/// active tab.
	/// </summary>
	public void ToggleOffCategories()
	{
		GameObject cat1 = GameObject.Find("Category1Background");
		
		if (cat1 != null)
		{
			cat1.GetComponent<UISprite>().color = new Color(0.278431373f, 0.474509804f, 0.580392157f, 1.0f);
		}

		GameObject cat2 = GameObject.Find("Category2Background");
		
		if (cat2 != null)
		{
			cat2.GetComponent<UISprite>().color = new Color(0.278431373f, 0.474509804f, 0.580392157f, 1.0f);
		}
		
		GameObject cat3 = GameObject.Find("Category3Background");
		
		if (cat3 != null)
		{
			cat3.GetComponent<UISprite>().color = new Color(0.278431373f, 0.474509804f, 0.580392157f, 1.0f);
		}
	}
	
	public void ShowCategoryGadgets()
	{
		// Each category switch is ignored while a purchase is in progress, leaving the current
		// list in place.
		if (this.InAppPurchaseInProgress == true) { return; }
		
		ToggleOffCategories();

		// This lookup assumes the tab background exists; if it is missing, a
		// NullReferenceException stops the switch before the list is rebuilt.
		GameObject cat1 = GameObject.Find("Category1Background");
		cat1.GetComponent<UISprite>().color = new Color(0.439215686f, 0.796078431f, 1.0f, 1.0f);
		RestoreButton.SetActiveRecursively(false);
		
		ItemBase.eItemType[] item_types = {
			ItemBase.eItemType.ITEM_BOOST_SYSTEM,
			ItemBase.eItemType.ITEM_GADGET,
			ItemBase.eItemType.ITEM_REGENERATION,
			ItemBase.eItemType.ITEM_INGAME_SPAWN };
		
		FillShop(item_types);
		
		// Setup runs after the rebuild, so the selection helper works on the newly spawned panels.
		GetComponent<IXTADORShopItemsSelect>().Setup();
		
		
		SetAvatarRotation(false);
	}

	public void ShowCategoryWearables()
	{
		if (this.InAppPurchaseInProgress == true) { return; }
		
		ToggleOffCategories();
		
		GameObject cat1 = GameObject.Find("Category2Background");
		cat1.GetComponent<UISprite>().color = new Color(0.439215686f, 0.796078431f, 1.0f, 1.0f);
		RestoreButton.SetActiveRecursively(false);
		
		ItemBase.eItemType[] item_types = {
			ItemBase.eItemType.ITEM_CUSTOMISABLE };
		
		FillShop(item_types);
		
		// Rolls 0..49, half of them, schedule the outfit line for 2 seconds after opening the
		// wearables tab.
		if (UnityEngine.Random.Range(0, 100) < 50)
		{
			HasMentionedOutfit = Time.realtimeSinceStartup + 2.0f;
		}
		
		GetComponent<IXTADORShopItemsSelect>().Setup();
		
		
		// Only the wearables tab leaves the avatar free to rotate; the other tabs snap it back to
		// its start rotation.
		SetAvatarRotation(true);
	}

	public void ShowCategoryInApp()
	{
		if (this.InAppPurchaseInProgress == true) { return; }
		
		RestoreButton.SetActiveRecursively(false);
		
		ToggleOffCategories();
		
		GameObject cat1 = GameObject.Find("Category3Background");
		cat1.GetComponent<UISprite>().color = new Color(0.439215686f, 0.796078431f, 1.0f, 1.0f);
		
		LoadInAppPurchaseData();
		
		GetComponent<IXTADORShopItemsSelect>().Setup();
		
		
		SetAvatarRotation(false);
	}
	
	/// <summary>
	/// Store-only entry point: it permanently hides the first two tabs' backgrounds and labels and
	/// then loads the store list. Each of those four objects must exist, because their lookups are
	/// not null-checked.
	/// </summary>
	public void ShowCategoryInAppOnly()
	{
		if (this.InAppPurchaseInProgress == true) { return; }
		
		RestoreButton.SetActiveRecursively(false);
		
		ClearItemPanel();
		
		GameObject gg0 = GameObject.Find("Category1Background");
		gg0.SetActiveRecursively(false);
		
		GameObject gg1 = GameObject.Find("Category2Background");
		gg1.SetActiveRecursively(false);

		GameObject gg2 = GameObject.Find("Category1Label");
		gg2.SetActiveRecursively(false);
		
		GameObject gg3 = GameObject.Find("Category2Label");
		gg3.SetActiveRecursively(false);
		
		GameObject cat1 = GameObject.Find("Category3Background");
		cat1.GetComponent<UISprite>().color = new Color(0.439215686f, 0.796078431f, 1.0f, 1.0f);
		
		LoadInAppPurchaseData();
		
		GetComponent<IXTADORShopItemsSelect>().Setup();
		
		
		SetAvatarRotation(false);
	}

	/// <summary>
	/// true enables the ItemRotate component; false restores the Start rotation and disables it.
	/// Both paths need MainCharacter with an ItemRotate.
	/// </summary>
	public void SetAvatarRotation(bool set_rotation)
	{
		Transform avatar_transform = GameObject.Find("MainCharacter").transform;
		
		if (set_rotation == true)
		{
			avatar_transform.GetComponent<ItemRotate>().enabled = true;
		}
		else
		{
			avatar_transform.rotation = AvatarStartRotation;
			avatar_transform.GetComponent<ItemRotate>().enabled = false;
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Clears MessageBoxActive, ending a -1 loading box, and turns off Google and Samsung billing.
	/// </summary>
	void OnGoogleBillingNotSupported(string obj)
	{
		MessageBoxActive = false;

		ShopItemPanelManager.UseGoogleBilling = false;
		ShopItemPanelManager.UseSamsungBilling = false;
	}

	/// <summary>
	/// Selects Google billing exclusively and removes the Restore object if one exists.
	/// </summary>
	void OnGoogleBillingSupported()
	{
		MessageBoxActive = false;
		
		ShopItemPanelManager.UseGoogleBilling = true;
		ShopItemPanelManager.UseAmazonBilling = false;
		ShopItemPanelManager.UseSamsungBilling = false;
		
		GameObject restore = GameObject.Find("Restore");
		if (restore != null)
		{
			Destroy (restore);
		}
	}

	/// <summary>
	/// Credit packs are consumed first, and the Zhillings are granted only in
	/// OnGoogleConsumeSucceed. Every other product is granted immediately.
	/// </summary>
	public void OnGooglePurchaseSucceeded(GooglePurchase transaction)
	{
		if (GetInAppItemEnum(transaction.productId) == eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_ONE ||
			GetInAppItemEnum(transaction.productId) == eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_TWO ||
			GetInAppItemEnum(transaction.productId) == eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_THREE)
		{
			GoogleIAB.consumeProduct(transaction.productId);
		}
		else
		{
			InternalInAppPurchaseSuccessful(transaction.productId);
		}
	}

	void OnGoogleConsumeSucceed(GooglePurchase transaction)
	{
		InternalInAppPurchaseSuccessful(transaction.productId);
	}

	/// <summary>
	/// Logs the failure, unblocks tab switches and leaving, and replaces any loading box with a
	/// 5-second failure message that ends with the store's error text.
	/// </summary>
	void OnGooglePurchaseFailed(string obj)
	{
		AnalyticsManager.StoreAction("NOT-AVAILABLE", "NA", "inapp_failed", obj, true);

		InAppPurchaseInProgress = false;
		MessageBoxActive = false;
		ShowMessageBox(TextManager.GetText("SHOP_INAPP_PURCHASE_FAILED") + obj.ToString(), 5.0f);
	}

	/// <summary>
	/// Builds the product cache in productIdentifiers order, matching ids case-insensitively.
	/// Cancelled or refunded purchases are revoked and owned ones reapplied. It then releases the
	/// loading box and shows the list.
	/// </summary>
	void OnGoogleQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		GameObject restore = GameObject.Find("Restore");
		if (restore != null)
		{
			Destroy (restore);
		}
		
		List<StoreProduct> products = new List<StoreProduct>();

		for (int k = 0; k < productIdentifiers.Length; k++)
		{
			for (int kk = 0; kk < skus.Count; kk++)
			{
				if (skus[kk].productId.ToLower() == productIdentifiers[k].ToLower())
				{
					products.Add(new StoreProduct(skus[kk]));
				}
			}
		}

		for (int k = 0; k < purchases.Count; k++)
		{
			if (purchases[k].purchaseState == GooglePurchase.GooglePurchaseState.Cancelled || purchases[k].purchaseState == GooglePurchase.GooglePurchaseState.Refunded)
			{
				InternalHandleRevoked(purchases[k].productId);
			}
			else
			if (purchases[k].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
			{
				InternalCheckProducts(purchases[k].productId);
			}
		}
		
		_products = products;
		
		MessageBoxActive = false;
		FillInAppShop();
    }

	void OnGoogleQueryInventoryFailed(string error)
	{
		MessageBoxActive = false;
		ShowMessageBox(TextManager.GetText("SHOP_INAPP_PRODUCT_LIST_FAIL") + error.ToString(), 5.0f);
	}

	/// <summary>
	/// Same cache building as the Google path, matched on sku. The unavailable list is not used.
	/// </summary>
	void OnAmazonDataRequestFinished(List<string> unavailable, List<AmazonItem> skus)
    {
		List<StoreProduct> products = new List<StoreProduct>();
		
		for (int k = 0; k < productIdentifiers.Length; k++)
		{
			for (int kk = 0; kk < skus.Count; kk++)
			{
				if (skus[kk].sku.ToLower() == productIdentifiers[k].ToLower())
				{
					products.Add(new StoreProduct(skus[kk]));
				}
			}
		}
		
		_products = products;
		
		MessageBoxActive = false;
		FillInAppShop();
    }

	/// <summary>
	/// Releases the loading box and shows a 5-second failure message; _products stays null, so the
	/// next visit queries again.
	/// </summary>
	void OnAmazonDataRequestFailed()
    {
		MessageBoxActive = false;
		ShowMessageBox(TextManager.GetText("SHOP_INAPP_PRODUCT_LIST_FAIL"), 5.0f);
    }

	public void OnAmazonPurchaseSuccessful(AmazonReceipt transaction)
    {
		InternalInAppPurchaseSuccessful(transaction.sku);
    }

	void OnAmazonPurchaseFailed(string obj)
    {
		AnalyticsManager.StoreAction("NOT-AVAILABLE", "NA", "inapp_failed", obj, true);

		InAppPurchaseInProgress = false;
		MessageBoxActive = false;
		ShowMessageBox(TextManager.GetText("SHOP_INAPP_PURCHASE_FAILED") + obj.ToString(), 5.0f);
    }

	/// <summary>
	/// Switches to Amazon billing, turns off Google billing and removes the Restore object.
	/// </summary>
	void OnAmazonSDKAvailable(bool test)
    {
		ShopItemPanelManager.UseAmazonBilling = true;
		ShopItemPanelManager.UseGoogleBilling = false;
		
		GameObject restore = GameObject.Find("Restore");
		if (restore != null)
		{
			Destroy (restore);
		}
	}

	void OnGetUserIDRequest(string user)
    {
		ShopItemPanelManager.UseAmazonBilling = true;
		ShopItemPanelManager.UseGoogleBilling = false;
    }

    /// <summary>
    /// Grants every receipt through InternalInAppPurchaseSuccessful and then handles the revoked
    /// skus, so a revoke in the same batch overrides a grant of that sku.
    /// </summary>
    void OnAmazonPurchaseUpdatesSuccessful(List<string> revoked, List<AmazonReceipt> receipts)
    {
		Debug.Log("****** Purchase updates successful");
		
		foreach (AmazonReceipt r in receipts)
		{
			Debug.Log("RECEIPT VALIDATION: " + r.sku);

			InternalInAppPurchaseSuccessful(r.sku);
		}
		
		foreach (string c in revoked)
		{
			Debug.Log("RECEIPT REVOKE: " + c);
			
			InternalHandleRevoked(c);
		}
    }
	
    void OnAmazonPurchaseUpdatesFailed()
    {
    }
	
	/// <summary>
	/// Handles only the two store cards. It clears the card in the profile and in ItemBaseManager
	/// and logs the revoke. Both badges are hidden whichever card was revoked; other product ids
	/// are ignored.
	/// </summary>
	public void InternalHandleRevoked(string product_id)
	{
		switch(GetInAppItemEnum(product_id))
		{
					case eInAppItem.INAPP_ITEM_GOLD_CARD:
						PlayerProfile.I().SetPlayerGoldenStoreCard(false);
						ItemBaseManager.HasGoldenCard = false;
						
						Card1Object.SetActiveRecursively(false);
						Card2Object.SetActiveRecursively(false);
						
						AnalyticsManager.StoreAction(product_id, product_id, "inapp_revoke", "goldcard", true);
						break;
					case eInAppItem.INAPP_ITEM_SHOP_PLATINUM_CARD:
						PlayerProfile.I().SetPlayerPlatinumStoreCard(false);
						ItemBaseManager.HasPlatinumCard = false;
						
						Card1Object.SetActiveRecursively(false);
						Card2Object.SetActiveRecursively(false);
						
						AnalyticsManager.StoreAction(product_id, product_id, "inapp_revoke", "platinumcard", true);
						break;
		}
	}
		
	/// <summary>
	/// Reapplies a Samsung non-consumable only if the player does not own it yet. Credit packs and
	/// unknown ids reach the default branch and return without granting.
	/// </summary>
	public void SamsungInternalOnlyApplyNonConsumables(string product_id)
	{
		switch(GetInAppItemEnum(product_id))
		{
		case eInAppItem.INAPP_ITEM_GOLD_CARD:
			if (PlayerProfile.I().HasPlayerGoldenStoreCard() == true)
			{
				return;
			}
			break;
		case eInAppItem.INAPP_ITEM_SHOP_PLATINUM_CARD:
			if (PlayerProfile.I().HasPlayerPlatinumStoreCard() == true)
			{
				return;
			}
			break;

			
		case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_ICE_PLANET:
			if (PlayerProfile.I().IsWorldUnlocked("Ice") == true)
			{
				return;
			}
			break;
		case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_LAVA_PLANET:
			if (PlayerProfile.I().IsWorldUnlocked("Lava") == true)
			{
				return;
			}
			break;

		case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_BOTH_ICE_LAVA_PLANET:
			if (PlayerProfile.I().IsWorldUnlocked("Lava") == true)
			if (PlayerProfile.I().IsWorldUnlocked("Ice") == true)
			{
				return;
			}
			break;
		default:
			return;
		}

		InternalInAppPurchaseSuccessful(product_id);
	}
	
	/// <summary>
	/// Like the Samsung method, owned non-consumables are skipped. Ids in the default branch,
	/// including credit packs, are consumed through Google and then granted here.
	/// </summary>
	public void InternalCheckProducts(string product_id)
	{
		switch(GetInAppItemEnum(product_id))
		{
		case eInAppItem.INAPP_ITEM_GOLD_CARD:
			if (PlayerProfile.I().HasPlayerGoldenStoreCard() == true)
			{
				return;
			}
			break;
		case eInAppItem.INAPP_ITEM_SHOP_PLATINUM_CARD:
			if (PlayerProfile.I().HasPlayerPlatinumStoreCard() == true)
			{
				return;
			}
			break;

			
		case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_ICE_PLANET:
			if (PlayerProfile.I().IsWorldUnlocked("Ice") == true)
			{
				return;
			}
			break;
		case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_LAVA_PLANET:
			if (PlayerProfile.I().IsWorldUnlocked("Lava") == true)
			{
				return;
			}
			break;

		case eInAppItem.INAPP_ITEM_SHOP_UNLOCK_BOTH_ICE_LAVA_PLANET:
			if (PlayerProfile.I().IsWorldUnlocked("Lava") == true)
			if (PlayerProfile.I().IsWorldUnlocked("Ice") == true)
			{
				return;
			}
			break;
		default:
			GoogleIAB.consumeProduct(product_id);
			break;
		}

		InternalInAppPurchaseSuccessful(product_id);
	}

	/// <summary>
	/// Grants the product named by product_id: it updates the profile, syncs CloudPrefs, shows a
	/// 5-second confirmation and logs analytics. It always ends by rebuilding the store list and
	/// clearing InAppPurchaseInProgress, even for unknown ids, which grant nothing.
	/// </summary>
	public void InternalInAppPurchaseSuccessful(string product_id)
	{
		// Cleared first so that a -1 loading box still open ends before the confirmation box
		// opens.
		MessageBoxActive = false;
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_ONE)
		{
			PlayerProfile.I().EarnMoney(ZHILLINGS_FOR_INAPP_ITEM_SHOP_CREDIT_PACK_ONE);
			
			CloudPrefs.synchronize();

			ShowMessageBox("Purchase successfull!\nThe Zhillings have been\ncredited to your account!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "credits_pack_one", true);
			
			UpdatePlayerCredits();
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_TWO)
		{
			PlayerProfile.I().EarnMoney(ZHILLINGS_FOR_INAPP_ITEM_SHOP_CREDIT_PACK_TWO);
			
			CloudPrefs.synchronize();

			ShowMessageBox("Purchase successfull!\nThe Zhillings have been\ncredited to your account!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "credits_pack_two", true);
			
			UpdatePlayerCredits();
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_THREE)
		{
			PlayerProfile.I().EarnMoney(ZHILLINGS_FOR_INAPP_ITEM_SHOP_CREDIT_PACK_THREE);
			
			CloudPrefs.synchronize();

			ShowMessageBox("Purchase successfull!\nThe Zhillings have been\ncredited to your account!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "credits_pack_three", true);
			
			UpdatePlayerCredits();
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_UNLOCK_ICE_PLANET)
		{
			PlayerProfile.I().UnlockWorld("Ice");
			
			CloudPrefs.synchronize();

			ShowMessageBox("Purchase successfull!\nIce Planet unlocked!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "unlock_ice_planet", true);
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_UNLOCK_LAVA_PLANET)
		{
			PlayerProfile.I().UnlockWorld("Lava");
			
			CloudPrefs.synchronize();

			ShowMessageBox("Purchase successfull!\nLava Planet unlocked!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "unlock_lava_panet", true);
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_UNLOCK_BOTH_ICE_LAVA_PLANET)
		{
			PlayerProfile.I().UnlockWorld("Ice");
			PlayerProfile.I().UnlockWorld("Lava");
			
			CloudPrefs.synchronize();

			ShowMessageBox("Purchase successfull!\nIce & Lava Planet unlocked!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "unlock_both_ice_lava_panet", true);
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_GOLD_CARD)
		{
			PlayerProfile.I().SetPlayerGoldenStoreCard(true);
			
			CloudPrefs.synchronize();
			
			ItemBaseManager.HasGoldenCard = true;
			
			// Badges are re-derived from both flags using the same priority as Start, so owning
			// both cards shows the two-badge layout.
			Card1Object.SetActiveRecursively(false);
			Card2Object.SetActiveRecursively(false);
			
			if (ItemBaseManager.HasPlatinumCard == true && ItemBaseManager.HasGoldenCard == true)
			{
				ShowCard1(Color.white);
				ShowCard2(new Color(1.0f, 0.882352941f, 0.0f));
			}
			else
			if (ItemBaseManager.HasPlatinumCard == true)
			{
				ShowPlatinumCard();
			}
			else
			if (ItemBaseManager.HasGoldenCard == true)
			{
				ShowGoldenCard();
			}
			
			ShowMessageBox("Purchase successfull!\nGold Card applied!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "goldcard", true);
		}
		else
		if (GetInAppItemEnum(product_id) == eInAppItem.INAPP_ITEM_SHOP_PLATINUM_CARD)
		{
			PlayerProfile.I().SetPlayerPlatinumStoreCard(true);

			CloudPrefs.synchronize();
			
			ItemBaseManager.HasPlatinumCard = true;
			
			Card1Object.SetActiveRecursively(false);
			Card2Object.SetActiveRecursively(false);
			
			if (ItemBaseManager.HasPlatinumCard == true && ItemBaseManager.HasGoldenCard == true)
			{
				ShowCard1(Color.white);
				ShowCard2(new Color(1.0f, 0.882352941f, 0.0f));
			}
			else
			if (ItemBaseManager.HasPlatinumCard == true)
			{
				ShowPlatinumCard();
			}
			else
			if (ItemBaseManager.HasGoldenCard == true)
			{
				ShowGoldenCard();
			}
			
			ShowMessageBox("Purchase successfull!\nPlatinum Card applied!", 5.0f);
			
			AnalyticsManager.StoreAction(product_id, product_id, "inapp_buy", "platinumcard", true);
		}

		FillInAppShop();
		InAppPurchaseInProgress = false;
	}
	
	/// <summary>
	/// N0 formats with no decimals and the current culture's group separator, for example 1234567
	/// as "1,234,567".
	/// </summary>
	public void UpdatePlayerCredits()
	{
		PlayerCredits.text = string.Empty + PlayerProfile.I().GetTotalMoneyRemaining().ToString("N0");
	}
	
	/// <summary>
	/// Leaves the shop. After a short real-time delay it may play a farewell line and wait for it.
	/// It then destroys StoreFront, cancels voice and refreshes whichever menus exist. It ends by
	/// unloading assets and collecting garbage one frame later.
	/// </summary>
	public IEnumerator LoadMainMenuInternal()
	{
		// Real time: the shop may be open over the paused level (time scale 0).
		float start_timer = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - start_timer < 0.25f)
		{
			yield return null;
		}
		
        if (PurchaseMade == false)
        {
            // Only rolls 0..24, a quarter of them, play a farewell, and only when no purchase was
            // made.
            if (UnityEngine.Random.Range(0, 100) < 25)
            {
                TextManager.PlayVORand("SHOP_BYE", 3);

                while (ManualSingleton<VOUI>.instance.IsPlaying() == true)
                {
                    yield return null;
                }
            }
        }

        Destroy(GameObject.Find("StoreFront"));
		
		IXTADORButtonMessage.NewScreen();
		
		ManualSingleton<VOUI>.instance.CancelVO();
		
		if (GUIScript.I() != null)
		{
			GUIScript.I().UpdateGelPanel();
		}
		if (WorldScreenMenu.I() != null)
		{
			WorldScreenMenu.I().SetPlanetUnlockFromShop();
			ScoreBanner.Refresh();
		}
		
		// The title screen is restored only outside a level, that is when no LevelManager exists;
		// it is re-activated only if the world screen is not open.
		if (TitleScreenMenu.I() != null)
		if (LevelManager.I() == null)
		{
			if (WorldScreenMenu.WorldScreenMenuActive == false)
			{
				TitleScreenMenu.I().ActivateTitleScreen(true);
				TitleScreenMenu.I().UpdateAvatar();
			}

			TitleScreenMenu.I().EnableMissionSelection(true);
		}
		
		yield return null;
		Resources.UnloadUnusedAssets();
		
		System.GC.Collect();
	}

	/// <summary>
	/// Ignored during a purchase. Otherwise it releases the button group and syncs CloudPrefs
	/// before the exit coroutine starts.
	/// </summary>
	public void OnClickMainMenu()
	{
		if (InAppPurchaseInProgress == true) { return; }
		
		IXTADORButtonMessage.RemoveActiveButtonGroup();
		
		CloudPrefs.synchronize();
		
		StartCoroutine("LoadMainMenuInternal");
	}

	/// <summary>
	/// Compares lowercase forms, so ids match whatever their case, including after the Google path
	/// lowercases them. Unknown ids give INAPP_ITEM_NONE, and a null id throws on ToLower.
	/// </summary>
	public eInAppItem GetInAppItemEnum(string product_id)
	{
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.CreditPack1".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_ONE;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.CreditPack2".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_TWO;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.CreditPack3".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_CREDIT_PACK_THREE;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.golden_store_card".ToLower())
		{
			return eInAppItem.INAPP_ITEM_GOLD_CARD;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.platinum_store_card".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_PLATINUM_CARD;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.unlock_planet_ice".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_UNLOCK_ICE_PLANET;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.unlock_planet_lava".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_UNLOCK_LAVA_PLANET;
		}
		else
		if (product_id.ToLower() == "com.Melrara.CatchaCatchaAliens.unlock_planet_both_ice_lava".ToLower())
		{
			return eInAppItem.INAPP_ITEM_SHOP_UNLOCK_BOTH_ICE_LAVA_PLANET;
		}
		
		return eInAppItem.INAPP_ITEM_NONE;
	}

	/// <summary>
	/// Opens a wait-for-event box, which stays until another caller clears MessageBoxActive.
	/// </summary>
	public void RestorePurchases()
	{
		ShowMessageBox("Restoring...", -1.0f);
	}
	
	/// <summary>
	/// Clearing the flag first ends an open wait-for-event box before the store tab is loaded.
	/// </summary>
	public void GoToZhillingsBar()
	{
		MessageBoxActive = false;
		ShowCategoryInApp();
	}

	/// <summary>
	/// A non-null avatar_object previews that one value in all four slots. Null restores the
	/// profile's extras, given twice, then the jetpack and net. All child objects are put on layer
	/// 10 and the animation replays.
	/// </summary>
	public void UpdateAvatar(string avatar_object)
	{
		if (avatar_object != null)
		{	
			// EXTRAS
			MainAvatar.Set(
				PlayerProfile.I().GetPlayerCharacterType(),
				avatar_object,
				avatar_object,
				avatar_object,
				avatar_object);
		}
		else
		{
			// EXTRAS
			MainAvatar.Set(
				PlayerProfile.I().GetPlayerCharacterType(),
				PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_EXTRAS),
				PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_EXTRAS),
				PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_JETPACK),
				PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_NET));
		}

		Transform[] children = MainAvatar.gameObject.GetComponentsInChildren<Transform>();
        
		foreach (Transform child in children)
        {
			child.gameObject.layer = 10;
        }
		
        MainAvatar.gameObject.animation.Play();
	}
	
	/// <summary>
	/// Starts from the profile's body, extras, jetpack and net, then replaces the one chosen by
	/// part with avatar_object. The avatar is rebuilt only when avatar_object is non-null; the
	/// layer and animation steps always run.
	/// </summary>
	public void UpdateAvatarParts(string avatar_object, ItemBase.eCustomisable part)
	{
		string new_item = PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_BODY);
		string new_item1 = PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_EXTRAS);
		string new_item2 = PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_JETPACK);
		string new_item3 = PlayerProfile.I().GetCharacterCustomisable(PlayerProfile.I().GetPlayerCharacterType(), ItemBase.eCustomisable.eC_NET);

		
		switch(part)
		{
		case ItemBase.eCustomisable.eC_BODY:
			new_item = avatar_object;
			break;
		case ItemBase.eCustomisable.eC_EXTRAS:
			new_item1 = avatar_object;
			break;
		case ItemBase.eCustomisable.eC_JETPACK:
			new_item2 = avatar_object;
			break;
		case ItemBase.eCustomisable.eC_NET:
			new_item3 = avatar_object;
			break;
		}
		
		if (avatar_object != null)
		{	
			// EXTRAS
			MainAvatar.Set(
				PlayerProfile.I().GetPlayerCharacterType(),
				new_item1,
				new_item1,
				new_item2,
				new_item3);
		}

		Transform[] children = MainAvatar.gameObject.GetComponentsInChildren<Transform>();
        
		foreach (Transform child in children)
        {
			child.gameObject.layer = 10;
        }
		
        MainAvatar.gameObject.animation.Play();
	}
}
