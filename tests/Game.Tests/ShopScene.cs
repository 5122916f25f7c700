using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameTests;

/// <summary>
/// The shop tests' look at the start's shop (example/Scenes.Shop.cs), and the older shop's scene (TheShop),
/// which the game of this version no longer loads: its root is built inactive, so that its components
/// wake once everything is wired, as a loaded scene does.
/// </summary>
static class ShopScene
{
	static GameObject Obj(string name, Transform parent, bool active = true) { return Scenes.Obj(name, parent == null ? null : parent.gameObject, active); }
	static UILabel Label(string name, Transform parent) { return Scenes.Label(name, parent.gameObject); }
	static UISprite Sprite(string name, Transform parent) { return Scenes.Sprite(name, parent.gameObject); }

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
		Scenes.Button("Back", c.gameObject, root, "OnGoBack");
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
