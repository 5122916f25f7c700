// GameShop (loaded additively over the title or the level): the shop's store front.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// "StoreFront": the three category tabs (Category1..3Background, Category1..3Label), the credits,
	/// the message box, the store cards, the restore button, the turning preview character
	/// "MainCharacter" and the scrolling item list "Items" (ShopItemPanelManager and its gamepad parts).
	/// </summary>
	static void BuildShop()
	{
		GameObject root = Root("StoreFront");
		GameObject list = Obj("Items", root);
		list.transform.localPosition = new Vector3(0, 40, 0);
		list.AddComponent<UIPanel>();
		UIDraggablePanel drag = list.AddComponent<UIDraggablePanel>();
		drag.scale = new Vector3(0, 1, 0);
		ShopItemPanelManager m = list.AddComponent<ShopItemPanelManager>();
		list.AddComponent<IXTADORShopItemsSelect>();
		list.AddComponent<IXTADORScrollToObject>();
		m.DraggablePanelObject = drag;
		m.ShopItemPrefab = Resources.Load("Prefabs/Shop/ShopItem", typeof(GameObject)) as GameObject;
		m.UpgradeItemPrefab = Resources.Load("Prefabs/Shop/ShopUpgrade", typeof(GameObject)) as GameObject;
		m.CategoryPrefab = Resources.Load("Prefabs/Shop/ShopCategory", typeof(GameObject)) as GameObject;
		string[] tabs = { "ShowCategoryGadgets", "ShowCategoryWearables", "ShowCategoryInApp" };
		for (int i = 0; i < 3; i++)
		{
			Button("Category" + (i + 1) + "Background", root, list, tabs[i]).AddComponent<UISprite>();
			Label("Category" + (i + 1) + "Label", root);
		}
		Button("Back", root, list, "OnClickMainMenu");
		m.PlayerCredits = Label("Credits", root);
		m.MessagePanel = Obj("MessagePanel", root);
		m.MessagePanelMessage = Label("Message", m.MessagePanel);
		m.MessagePanelGetCoins = Obj("GetCoins", m.MessagePanel);
		m.Card1Object = Sprite("Card1", root).gameObject;
		m.Card2Object = Sprite("Card2", root).gameObject;
		m.RestoreButton = Obj("Restore", root);
		m.MainAvatar = Avatar("MainCharacter", root);
		ItemRotate spin = m.MainAvatar.gameObject.AddComponent<ItemRotate>();
		spin.ItemObject = m.MainAvatar.gameObject;
	}

	/// <summary>A gamepad action button with its sprite.</summary>
	static IXTADORButtonMessage PadButton(string name, GameObject parent, string tag)
	{
		GameObject go = Obj(name, parent);
		go.tag = tag;
		go.AddComponent<UISprite>();
		return Pad(go, null, null, eIXTADORButtonEnum.IXTADOR_BUTTON_NONE);
	}

	/// <summary>
	/// The shop list's panels: an item (its header "Middle" and its wearable preview switch "Information",
	/// tap and pad Y, sending to it), an upgrade (its button on pad Y) and a category header.
	/// </summary>
	static void ShopPrefabs()
	{
		GameObject root = Obj("ShopItem", null, false);
		ShopItemPanelGUIControl c = root.AddComponent<ShopItemPanelGUIControl>();
		c.BackgroundPanel = Obj("Background", root).transform;
		c.BackgroundPanel.localScale = new Vector3(1, 100, 1);
		Button("Middle", root, root, "OnHeaderTouch").transform.localScale = new Vector3(1, 120, 1);
		Obj("Extended", root);
		Obj("Upgrades", root);
		Obj("Equipped", root);
		Obj("UpgradesAvailable", root);
		c.ItemTitle = Label("Title", root); c.ItemCost = Label("Cost", root); c.ItemAmount = Label("Amount", root);
		c.ItemDesc = Label("Desc", root); c.ItemLockedStars = Label("LockedStars", root);
		c.ItemLevelLabel = Label("Level", root); c.ItemLevelCostLabel = Label("LevelCost", root); c.ItemInternalCost = Label("InternalCost", root);
		c.ItemCoin = Sprite("Coin", root); c.ItemHasBoughtTick = Sprite("Tick", root); c.ItemThumb = Sprite("Thumb", root);
		c.ItemPreview = Sprite("Preview", root); c.ItemLockedSprite = Sprite("Lock", root); c.ItemLockedBackground = Sprite("LockBackground", root);
		c.ItemBuyBackgroundRoot = Obj("BuyRoot", root);
		c.ItemBuyBackground = Sprite("BuyBackground", c.ItemBuyBackgroundRoot).gameObject;
		c.ItemBuyBackground.AddComponent<BoxCollider>();
		c.ItemBuyBackground.AddComponent<UIButtonMessage>();
		c.ItemBuyButton = Label("BuyLabel", c.ItemBuyBackground);
		c.ItemBuyBackgroundLabel = c.ItemBuyButton.gameObject;
		// The buy button is one of the panel's action buttons, on A, shown while the panel is highlighted.
		c.ItemBuyButtonControl = PadButton("BuyPad", c.ItemBuyBackgroundRoot, "ShopActionButton");
		c.ItemBuyButtonControl.GameStickButton = eIXTADORButtonEnum.IXTADOR_BUTTON_A;
		c.ItemBuyButtonControl.gameObject.SetActive(false);
		c.ItemInternalUpdate = Obj("InternalUpdate", root);
		c.ItemInternalUpgradeButton = Obj("InternalUpgrade", c.ItemInternalUpdate);
		c.ItemInternalCoin = Obj("InternalCoin", c.ItemInternalUpdate);
		c.SelectedPanel = Obj("Selected", root);
		c.UpgradeActionButton = Obj("UpgradeAction", root);
		// The wearable preview's switch (whole outfit or the item alone): a tap or pad Y, shown while a wearable is highlighted.
		c.ItemInformation = Button("Information", root, root, "OnSwitchOutfitOrItem", eIXTADORButtonEnum.IXTADOR_BUTTON_Y).gameObject;
		c.ItemInformation.SetActive(false);
		Host.AddPrefab("Prefabs/Shop/ShopItem", root);

		root = Obj("ShopUpgrade", null, false);
		c = root.AddComponent<ShopItemPanelGUIControl>();
		c.IsUpgradePanel = true;
		c.ItemTitle = Label("Title", root); c.ItemCost = Label("Cost", root); c.ItemDesc = Label("Desc", root);
		c.ItemLevelLabel = Label("Level", root); c.ItemLevelCostLabel = Label("LevelCost", root);
		c.ItemCoin = Sprite("Coin", root); c.ItemThumb = Sprite("Thumb", root);
		// Its button is on pad Y (the code makes the item's first upgrade X).
		IXTADORButtonMessage up = PadButton("UpgradeActionButton", root, "ShopActionButton");
		up.GameStickButton = eIXTADORButtonEnum.IXTADOR_BUTTON_Y;
		up.GetComponent<UISprite>().spriteName = "button_y_white";
		up.ReceiverObject = root;
		up.ActionFunction = "OnClickUpgrade";
		c.UpgradeActionButton = up.gameObject;
		Host.AddPrefab("Prefabs/Shop/ShopUpgrade", root);

		root = Obj("ShopCategory", null, false);
		c = root.AddComponent<ShopItemPanelGUIControl>();
		c.IsCategoryHeader = true;
		c.ItemTitle = Label("Title", root);
		Host.AddPrefab("Prefabs/Shop/ShopCategory", root);
	}
}
