using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameTests;

/// <summary>
/// The host's part for the shop tests: what the title scene, the shop scene ("GameShop": the StoreFront root)
/// and the older shop scene hold, with the named children and wired fields the game's code looks up. Each
/// root is built inactive, so that its components wake once everything is wired, as a loaded scene does.
/// </summary>
static class ShopScene
{
	public static GameObject Obj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static GameObject Button(string name, Transform parent, GameObject target, string function)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UIButtonMessage m = go.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = function;
		return go;
	}

	/// <summary>A character model: one skinned part per look and slot, named as AvatarComponents sorts them.</summary>
	static GameObject AvatarPrefab(string prefix)
	{
		GameObject root = Obj(prefix, null, false);
		foreach (string look in new[] { "redbilly", "school", "easter", "bunny" })
			foreach (string part in new[] { "_body_", "_extras_", "_jetpack_", "_net_" })
				Add<SkinnedMeshRenderer>(prefix + part + look, root.transform);
		return Host.AddPrefab("Characters/" + prefix, root);
	}

	static AvatarCharacter Avatar(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Animation>();
		AvatarCharacter a = go.AddComponent<AvatarCharacter>();
		a.AvatarMeshes = new[] { null, AvatarPrefab("mh_char_male"), AvatarPrefab("mh_char_girl") };
		a.AvatarTextures = new Texture[0];
		return a;
	}

	/// <summary>Sound, voice and speech bubble, which the menus keep while the shop is shown.</summary>
	public static void Services()
	{
		GameObject root = Obj("Services", null, false);
		Add<SoundManager>("SoundManager", root.transform);
		GameObject vo = Obj("VOUI", root.transform);
		vo.AddComponent<AudioSource>();
		vo.AddComponent<VOUI>();
		GameObject sb = Obj("SpeechBubble", root.transform);
		SpeechBubble b = sb.AddComponent<SpeechBubble>();
		b.RootOfUI = Obj("UI", sb.transform);
		b.RootOfSubtitles = Obj("Subtitles", b.RootOfUI.transform);
		b.TransitionRoot = b.RootOfUI;
		b.TransitionStartPos = Obj("From", sb.transform).transform;
		b.TransitionEndPos = Obj("To", sb.transform).transform;
		b.BottomRightAnchor = Obj("BottomRight", sb.transform).transform;
		b.LabelClippingPanel = Add<UIPanel>("Clip", b.RootOfUI.transform);
		b.Label = Add<UILabel>("Label", b.LabelClippingPanel.transform);
		b.BubbleSprite = Add<UISlicedSprite>("Bubble", b.RootOfUI.transform);
		b.BubbleAnchor = Add<UIAnchor>("Anchor", b.RootOfUI.transform);
		root.SetActive(true);
	}

	/// <summary>The title screen objects the shop is opened from and returns to.</summary>
	public static TitleScreenMenu Title()
	{
		Services();
		Obj("WorldScreen", null);   // the menus are already loaded
		GameObject audio = Obj("AudioManager", null, false);
		audio.AddComponent<AudioManager>().PlayOnStartup = false;
		audio.SetActive(true);
		GameObject root = Obj("TitleScreenMenu", null, false);
		Add<UILabel>("MenuChar", root.transform);
		TitleScreenMenu t = root.AddComponent<TitleScreenMenu>();
		root.AddComponent<GSTitleScreen>();
		t.ExitGamePopUp = Obj("ExitPopUp", root.transform);
		t.TitleScreenObjects = Obj("TitleObjects", root.transform);
		t.BackdropCamera = Add<Camera>("BackdropCamera", root.transform);
		t.MainAvatar = Avatar("TitleAvatar", root.transform);
		IXTADORButtonMessage shop = PadButton("MenuShop", root.transform, "Untagged");
		shop.ReceiverObject = root;
		shop.ActionFunction = "OnClickShop";
		root.SetActive(true);
		return t;
	}

	static UILabel Label(string name, Transform parent) { return Add<UILabel>(name, parent); }
	static UISprite Sprite(string name, Transform parent) { return Add<UISprite>(name, parent); }

	static IXTADORButtonMessage PadButton(string name, Transform parent, string tag)
	{
		IXTADORButtonMessage b = Add<IXTADORButtonMessage>(name, parent);
		b.GroupName = string.Empty;
		b.gameObject.tag = tag;
		b.gameObject.AddComponent<UISprite>();
		return b;
	}

	static GameObject ItemPanelPrefab()
	{
		GameObject root = Obj("ShopItem", null, false);
		Transform t = root.transform;
		ShopItemPanelGUIControl c = root.AddComponent<ShopItemPanelGUIControl>();
		c.BackgroundPanel = Obj("Background", t).transform;
		c.BackgroundPanel.localScale = new Vector3(1, 100, 1);
		Obj("Middle", t).transform.localScale = new Vector3(1, 120, 1);
		Obj("Extended", t);
		Obj("Upgrades", t);
		Obj("Equipped", t);
		Obj("UpgradesAvailable", t);
		c.ItemTitle = Label("Title", t); c.ItemCost = Label("Cost", t); c.ItemAmount = Label("Amount", t);
		c.ItemDesc = Label("Desc", t); c.ItemLockedStars = Label("LockedStars", t);
		c.ItemLevelLabel = Label("Level", t); c.ItemLevelCostLabel = Label("LevelCost", t); c.ItemInternalCost = Label("InternalCost", t);
		c.ItemCoin = Sprite("Coin", t); c.ItemHasBoughtTick = Sprite("Tick", t); c.ItemThumb = Sprite("Thumb", t);
		c.ItemPreview = Sprite("Preview", t); c.ItemLockedSprite = Sprite("Lock", t); c.ItemLockedBackground = Sprite("LockBackground", t);
		c.ItemBuyBackgroundRoot = Obj("BuyRoot", t);
		c.ItemBuyBackground = Sprite("BuyBackground", c.ItemBuyBackgroundRoot.transform).gameObject;
		c.ItemBuyBackground.AddComponent<BoxCollider>();
		c.ItemBuyBackground.AddComponent<UIButtonMessage>();
		c.ItemBuyButton = Label("BuyLabel", c.ItemBuyBackground.transform);
		c.ItemBuyBackgroundLabel = c.ItemBuyButton.gameObject;
		c.ItemBuyButtonControl = PadButton("BuyPad", c.ItemBuyBackgroundRoot.transform, "Untagged");
		c.ItemInternalUpdate = Obj("InternalUpdate", t);
		c.ItemInternalUpgradeButton = Obj("InternalUpgrade", c.ItemInternalUpdate.transform);
		c.ItemInternalCoin = Obj("InternalCoin", c.ItemInternalUpdate.transform);
		c.SelectedPanel = Obj("Selected", t);
		c.UpgradeActionButton = Obj("UpgradeAction", t);
		c.ItemInformation = Obj("Information", t);
		return Host.AddPrefab("Shop/ShopItem", root);
	}

	static GameObject UpgradePanelPrefab()
	{
		GameObject root = Obj("ShopUpgrade", null, false);
		Transform t = root.transform;
		ShopItemPanelGUIControl c = root.AddComponent<ShopItemPanelGUIControl>();
		c.IsUpgradePanel = true;
		c.ItemTitle = Label("Title", t); c.ItemCost = Label("Cost", t); c.ItemDesc = Label("Desc", t);
		c.ItemLevelLabel = Label("Level", t); c.ItemLevelCostLabel = Label("LevelCost", t);
		c.ItemCoin = Sprite("Coin", t); c.ItemThumb = Sprite("Thumb", t);
		IXTADORButtonMessage up = PadButton("UpgradeActionButton", t, "ShopActionButton");
		up.ReceiverObject = root;
		up.ActionFunction = "OnClickUpgrade";
		c.UpgradeActionButton = up.gameObject;
		return Host.AddPrefab("Shop/ShopUpgrade", root);
	}

	static GameObject CategoryPrefab()
	{
		GameObject root = Obj("ShopCategory", null, false);
		ShopItemPanelGUIControl c = root.AddComponent<ShopItemPanelGUIControl>();
		c.IsCategoryHeader = true;
		c.ItemTitle = Label("Title", root.transform);
		return Host.AddPrefab("Shop/ShopCategory", root);
	}

	/// <summary>What the shop scene holds: the StoreFront root, its tabs, credits, message box, cards, the
	/// preview character and the scrolling item list with the shop manager.</summary>
	public static void StoreFront()
	{
		GameObject root = Obj("StoreFront", null, false);
		Transform t = root.transform;
		GameObject list = Obj("Items", t);
		list.transform.localPosition = new Vector3(0, 40, 0);
		list.AddComponent<UIPanel>();
		UIDraggablePanel drag = list.AddComponent<UIDraggablePanel>();
		drag.scale = new Vector3(0, 1, 0);
		ShopItemPanelManager m = list.AddComponent<ShopItemPanelManager>();
		list.AddComponent<IXTADORShopItemsSelect>();
		list.AddComponent<IXTADORScrollToObject>();
		m.DraggablePanelObject = drag;
		m.ShopItemPrefab = ItemPanelPrefab();
		m.UpgradeItemPrefab = UpgradePanelPrefab();
		m.CategoryPrefab = CategoryPrefab();
		string[] tabs = { "ShowCategoryGadgets", "ShowCategoryWearables", "ShowCategoryInApp" };
		for (int i = 0; i < 3; i++)
		{
			Button("Category" + (i + 1) + "Background", t, list, tabs[i]).AddComponent<UISprite>();
			Label("Category" + (i + 1) + "Label", t);
		}
		m.PlayerCredits = Label("Credits", t);
		m.MessagePanel = Obj("MessagePanel", t);
		m.MessagePanelMessage = Label("Message", m.MessagePanel.transform);
		m.MessagePanelGetCoins = Obj("GetCoins", m.MessagePanel.transform);
		m.Card1Object = Sprite("Card1", t).gameObject;
		m.Card2Object = Sprite("Card2", t).gameObject;
		m.RestoreButton = Obj("Restore", t);
		m.MainAvatar = Avatar("MainCharacter", t);
		ItemRotate spin = m.MainAvatar.gameObject.AddComponent<ItemRotate>();
		spin.ItemObject = m.MainAvatar.gameObject;
		root.SetActive(true);
	}

	static GameObject CardPrefab()
	{
		GameObject root = Obj("ShopCard", null, false);
		Transform t = root.transform;
		root.AddComponent<BoxCollider>();
		ItemShopDisplay d = root.AddComponent<ItemShopDisplay>();
		d.BuyButton = Label("Buy", t); d.UpgradeButton = Label("Upgrade", t); d.EquipButton = Label("Equip", t);
		d.PlayerOwnsAmount = Label("Amount", t); d.Cost = Label("Cost", t); d.UpgradeCost = Label("UpgradeCost", t);
		d.Title = Label("Title", t); d.Description = Label("Desc", t); d.Discount = Label("Discount", t);
		d.CurrentLevel = Label("Level", t);
		d.PlayerOwnsObjectSprite = Sprite("Owned", t); d.Image = Sprite("Image", t);
		d.HasEquipped = Sprite("Equipped", t); d.ItemAmountBackground = Sprite("AmountBackground", t);
		d.LockedObject = Obj("Locked", t);
		d.SelectionSprite = Obj("Selection", t);
		return Host.AddPrefab("Shop/OldShopCard", root);
	}

	static GameObject InAppCardPrefab()
	{
		GameObject root = Obj("InAppCard", null, false);
		ItemShopInApp a = root.AddComponent<ItemShopInApp>();
		a.Title = Label("Title", root.transform); a.Description = Label("Desc", root.transform); a.Cost = Label("Cost", root.transform);
		return Host.AddPrefab("Shop/OldInAppCard", root);
	}

	/// <summary>What the older shop scene held: TheShop with its first child (the shop contents, shown by
	/// TheShop), the card grid with ItemShopManager, one tab per item type and the in-app tab.</summary>
	public static void OldShop()
	{
		GameObject root = Obj("TheShop", null, false);
		TheShop shop = root.AddComponent<TheShop>();
		GameObject contents = Obj("Contents", root.transform, false);
		shop.FundsLabel = Label("Funds", root.transform);
		GameObject panel = Obj("Panel", contents.transform);
		panel.AddComponent<UIPanel>();
		UIDraggablePanel drag = panel.AddComponent<UIDraggablePanel>();
		GameObject grid = Obj("Grid", panel.transform);
		grid.AddComponent<UIGrid>();
		ItemShopManager m = grid.AddComponent<ItemShopManager>();
		m.ItemParents = grid.transform;
		m.DragablePanel = drag;
		m.ItemEntryPrefab = CardPrefab();
		m.InAppPreFab = InAppCardPrefab();
		Transform c = contents.transform;
		m.CurrentItemTitle = Label("ItemTitle", c); m.CurrentItemDescription = Label("ItemDesc", c); m.CurrentItemLevel = Label("ItemLevel", c);
		m.BuyButtonText = Label("BuyText", c); m.BuyCost = Label("BuyCost", c);
		m.UpgradeButtonText = Label("UpgradeText", c); m.UpgradeCost = Label("UpgradeCost", c);
		m.LoadingInApp = Label("LoadingInApp", c);
		m.BuyButton = Obj("BuyButton", c); m.UpgradeButton = Obj("UpgradeButton", c); m.EquipButton = Obj("EquipButton", c);
		foreach (string tab in new[] { "ITEM_BOOST_SYSTEM", "ITEM_GADGET", "ITEM_REGENERATION", "ITEM_INGAME_SPAWN", "ITEM_INAPP_SHOP" })
		{
			GameObject go = Obj("Tab_" + tab, c);
			Label("TabLabel", go.transform);
			go.AddComponent<BoxCollider>();
			go.AddComponent<ItemShopTab>().TabName = tab;
		}
		Button("Back", c, root, "OnGoBack");
		root.SetActive(true);
	}

	/// <summary>The panels of the shop list (item panels and headers), in list order.</summary>
	public static List<ShopItemPanelGUIControl> Panels()
	{
		List<ShopItemPanelGUIControl> r = new List<ShopItemPanelGUIControl>();
		foreach (Transform t in ShopItemPanelManager.I().transform)
		{
			ShopItemPanelGUIControl c = t.GetComponent<ShopItemPanelGUIControl>();
			if (c != null) r.Add(c);
		}
		return r;
	}

	public static ShopItemPanelGUIControl Panel(string itemName)
	{
		return Panels().Find(p => !p.IsCategoryHeader && p.ItemData.ItemName == itemName);
	}

	/// <summary>Presses the panel's action button: the message its own wiring names, to its receiver.</summary>
	public static void Press(ShopItemPanelGUIControl panel)
	{
		panel.ItemBuyButtonControl.ReceiverObject.SendMessage(panel.ItemBuyButtonControl.ActionFunction);
	}

	public static ItemBase Item(string itemName)
	{
		return ItemBaseManager.GetItems().Find(i => i.ItemName == itemName);
	}
}
