/*
 * Loads the older shop scene in place of GameShop through the host's level-load hook, then works
 * through its tabs. It buys and equips a gadget, buys a consumable twice, upgrades an in-game
 * item, sees the bought gadget's upgrades appear, and opens an in-app tab with no cards. Funds go
 * from 35,000 by 2,500, 1,000 and 1,000 down to 30,500, and Back returns to the title with that
 * total saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class ShopOldTests : GameTest
{
	static ItemShopDisplay[] Cards()
	{
		// The grid is read again on each call, so counts taken after a tab switch reflect the
		// refilled grid.
		return ItemShopManager.I().ItemParents.GetComponentsInChildren<ItemShopDisplay>();
	}

	static ItemShopDisplay Card(string title) { return Cards().First(c => c.Title.text == title); }

	static void Tab(string name)
	{
		// Each tab object takes OnClickedTab, and one frame then lets the grid refill.
		GameObject.Find("Tab_" + name).SendMessage("OnClickedTab");
		Host.Step();
	}

	[Fact]
	public void OlderShopFillsTabsBuysUpgradesEquipsAndGoesBack()
	{
		// Every other scene name still goes to the normal builder, which is how Back can reach the
		// title again.
		Host.OnLoadLevel = name => { if (name == "GameShop") ShopScene.OldShop(); else Scenes.Build(name); };
		TitleScreenMenu title = Boot();
		title.OnClickShopOld();
		Host.Step(3);
		Assert.True(TitleScreenMenu.I() == null);   // the title scene was replaced
		Assert.Empty(Host.Errors);
		UILabel funds = TheShop.I().FundsLabel;
		Assert.Equal("35,000", funds.text);
		Assert.Equal(new[] { "MEGA NET", "PATH FINDER", "COLLECT BARRIER", "SMART TARGETING" }, Cards().Select(c => c.Title.text));
		// The gadget tab starts out selected, which shows as its label tinted (1, 210/255, 0).
		Assert.Equal(new Color(1f, 210f / 255f, 0f), GameObject.Find("Tab_ITEM_GADGET").transform.Find("TabLabel").GetComponent<UILabel>().color);
		ItemShopDisplay net = Card("MEGA NET");
		Assert.Equal("2,500", net.Cost.text);   // a gadget's one price, not a level cost
		Assert.Equal("5,000", Card("PATH FINDER").Cost.text);

		net.SendMessage("OnClick");
		Assert.Equal("MEGA NET", ItemShopManager.I().CurrentItemTitle.text);
		Assert.True(net.SelectionSprite.active);
		net.OnBuyClick();
		Assert.Equal(1, net.ItemData.GetItemCount());
		Assert.Equal("32,500", funds.text);
		Assert.Equal("BOUGHT", net.Cost.text);
		Assert.True(net.PlayerOwnsObjectSprite.gameObject.active);
		net.OnEquipItem();
		Assert.Equal(net.ItemData.ItemUniqueHash, PlayerProfile.I().GetCurrentSpecialWeaponID());
		Assert.True(net.HasEquipped.gameObject.active);

		Tab("ITEM_REGENERATION");
		ItemShopDisplay gel = Card("REBIRTH GEL STANDARD");
		gel.OnBuyClick();
		gel.OnBuyClick();
		// Each gel costs 500. The funds label is read after a frame, at 32,500 − 1,000 = 31,500.
		Assert.Equal("2", gel.PlayerOwnsAmount.text);
		Host.Step();
		Assert.Equal("31,500", funds.text);

		Tab("ITEM_INGAME_SPAWN");
		ItemShopDisplay shield = Card("SHIELD");
		Assert.Equal("1,000", shield.Cost.text);
		// Upgrading an unowned in-game item buys level 1 for 1,000 and shows the price of the next
		// level, 2,000.
		shield.OnUpgradeItem();
		Assert.Equal(1, shield.ItemData.GetItemCurrentLevel());
		Assert.Equal("BOUGHT", shield.Cost.text);
		Assert.Equal("2,000", shield.UpgradeCost.text);
		Assert.Equal("30,500", funds.text);

		Tab("ITEM_GADGET");
		Assert.Equal(4 + 2, Cards().Length);   // the upgrades of the bought gadget now show

		Tab("ITEM_INAPP_SHOP");
		Assert.Empty(Cards());
		// The in-app tab shows only its loading label and sends nothing to the billing plugin.
		Assert.True(ItemShopManager.I().LoadingInApp.gameObject.active);
		Assert.Empty(GoogleIAB.Asked);

		GameObject.Find("Back").SendMessage("OnClick");
		Assert.Equal("GameTitle", Application.loadedLevelName);
		Assert.Null(GameObject.Find("TheShop"));
		Assert.Equal(30500, PlayerProfile.I().GetTotalMoneyRemaining());
		Assert.Empty(Host.Errors);
	}
}
