/*
 * Opens the newer shop from the title screen and checks it through the list panels, the pad and
 * the saved profile. The tests cover the category headers and tab highlight, buying and toggling
 * equip, upgrade caps and refusals for lack of money, the preview avatar's outfits and star locks,
 * and the in-app tab's follow rewards when no store is set up. ItemBaseManager's buy and upgrade
 * rules are also checked on their own. Each test starts at 35,000 credits: the net costs 2,500,
 * gel 500, a first shield level 1,000, and upgrades 750 doubling to 6,000. Message reads the
 * shared message panel, which blocks presses while it shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class ShopTests : GameTest
{
	/// <summary>
	/// The tab highlight colour, which the category background sprite's colour must equal exactly.
	/// </summary>
	static readonly Color Highlight = new Color(0.439215686f, 0.796078431f, 1.0f, 1.0f);

	static int Money() { return PlayerProfile.I().GetTotalMoneyRemaining(); }
	static string Message() { return ShopItemPanelManager.I().MessagePanelMessage.text; }
	/// <summary>
	/// Headers come back in list order, and the list ends with a header whose title text is empty.
	/// </summary>
	static string[] Headers() { return ShopScene.Panels().Where(p => p.IsCategoryHeader).Select(p => p.ItemTitle.text).ToArray(); }

	/// <summary>The title screen, then its shop button: the shop scene is loaded on top.</summary>
	static TitleScreenMenu OpenShop()
	{
		TitleScreenMenu title = Boot();
		GameObject.Find("Shop").SendMessage("OnClick");
		// Five frames let the shop load on top of the title, whose objects stay in the scene but
		// hidden.
		Host.Step(5);
		return title;
	}

	static void Tab(int n)
	{
		// Category backgrounds are numbered from 1, and the tests below use 3 for the in-app tab.
		GameObject.Find("Category" + n + "Background").SendMessage("OnClick");
		Host.Step();
	}

	[Fact]
	public void ShopOpensOnGadgetsBuysEquipsAndLeavesSaved()
	{
		TitleScreenMenu title = OpenShop();
		ShopItemPanelManager shop = ShopItemPanelManager.I();
		Assert.Equal(new[] { "BOOSTS", "GADGETS", "REGENERATION", "IN-GAME PICKUPS", "" }, Headers());
		Assert.Equal(Highlight, GameObject.Find("Category1Background").GetComponent<UISprite>().color);
		Assert.False(title.TitleScreenObjects.active);
		Assert.Equal("35,000", shop.PlayerCredits.text);
		string[] firstVisit = { TextManager.GetText("SHOP_INTRO_10"), TextManager.GetText("SHOP_INTRO_20") };
		// The greeting may be either of the two intro texts, so both are accepted.
		Assert.Contains(SpeechBubble.instance.Label.text, firstVisit);
		// The list is moved to y -78 and keeps its z (it was given the old y).
		Assert.Equal(0f, shop.DraggablePanelObject.transform.localPosition.z);

		ShopItemPanelGUIControl net = ShopScene.Panel("Mega Net");
		ItemBase item = net.ItemData;
		// Hovering selects the panel before its button is pressed. One press then buys, equips,
		// and brings Mega Net Uses to level 1.
		net.SendMessage("OnHover", true);
		ShopScene.Press(net);
		Assert.Equal(35000 - 2500, Money());
		Assert.Equal(1, item.GetItemCount());
		Assert.Equal(item.ItemUniqueHash, PlayerProfile.I().GetCurrentSpecialWeaponID());
		Assert.Equal(1, ShopScene.Item("Mega Net Uses").GetItemCurrentLevel());
		Assert.Equal(TextManager.GetText("SHOP_PURCHASE_SUCCESSFULL"), Message());
		Assert.True(shop.MessagePanel.active);
		Assert.Equal("32,500", shop.PlayerCredits.text);
		Assert.Equal("UNEQUIP", net.ItemBuyButton.text);
		// Sixty frames close the message panel, which would otherwise swallow the next press.
		Host.Step(60);
		Assert.False(shop.MessagePanel.active);

		// After the buy, the same button toggles equip: UNEQUIP clears the weapon id, EQUIP sets
		// it again, and the fourth press unequips, which is why the reset finds no weapon.
		ShopScene.Press(net);
		Assert.Equal(string.Empty, PlayerProfile.I().GetCurrentSpecialWeaponID());
		Assert.Equal("EQUIP", net.ItemBuyButton.text);
		ShopScene.Press(net);
		Assert.Equal(item.ItemUniqueHash, PlayerProfile.I().GetCurrentSpecialWeaponID());
		ShopScene.Press(net);

		// Escape is held for one frame and then released, and thirty frames let the shop close and
		// the title return.
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step(30);
		Assert.Null(GameObject.Find("StoreFront"));
		Assert.True(title.TitleScreenObjects.active);
		Assert.Empty(Host.Errors);
		// Reset reloads saved state, so the checks that follow see only what leaving the shop
		// saved.
		Host.Reset();   // what was saved
		Assert.Equal(32500, Money());
		Assert.Equal(1, item.GetItemCount());
		Assert.Equal(string.Empty, PlayerProfile.I().GetCurrentSpecialWeaponID());
	}

	[Fact]
	public void FirstVisitFromTheStartGreetsOnceAndHidesTheStoreCards()
	{
		OpenShop();
		Assert.Empty(Host.Errors);
		Assert.True(SpeechBubble.instance.RootOfUI.active);
		// The first visit clears the first-time flag and keeps both store cards hidden.
		Assert.False(PlayerProfile.I().IsFirstTimeShop());
		Assert.False(ShopItemPanelManager.I().Card1Object.active);
		Assert.False(ShopItemPanelManager.I().Card2Object.active);
	}

	[Fact]
	public void ShopUpgradesToTheCapAndRefusesWhatTheMoneyCannotPay()
	{
		PlayerProfile.I().SetFirstTimeShopFalse();   // no welcome bubble holding the pad
		OpenShop();
		ShopItemPanelGUIControl boost = ShopScene.Panel("Speed Boost");
		ShopItemPanelGUIControl time = boost.transform.Find("Upgrades").GetComponentsInChildren<ShopItemPanelGUIControl>()
			.First(p => p.ItemData.ItemName == "Boost Time");
		Assert.Equal(1, time.ItemData.GetItemCurrentLevel());   // always-equipped parent: its upgrades start at 1
		Assert.Equal("750", time.ItemCost.text);
		// Speed Boost, highlighted as the shop opens: X upgrades its first upgrade, Y its second.
		foreach (int cost in new[] { 750, 1500, 3000, 6000 })
		{
			int before = Money();
			Pad.Press("ButtonX");
			Assert.Equal(before - cost, Money());
			Host.Step(60);
		}
		ItemBase recharge = ShopScene.Item("Boost Recharge");
		// The cost is read before the press, because the press changes the level and with it the
		// price.
		int rechargeCost = recharge.GetLevelUpgradeCost(), beforeRecharge = Money();
		Pad.Press("ButtonY");
		Assert.Equal(2, recharge.GetItemCurrentLevel());
		Assert.Equal(beforeRecharge - rechargeCost, Money());
		Host.Step(60);
		Assert.Equal(5, time.ItemData.GetItemCurrentLevel());
		Assert.Equal("FULLY UPGRADED!", time.ItemLevelCostLabel.text);
		int left = Money();
		// At level 5 an upgrade click spends nothing and shows SHOP_NOT_UPGRADE, so 5 is the cap.
		time.SendMessage("OnClickUpgrade");
		Assert.Equal(left, Money());
		Assert.Equal(5, time.ItemData.GetItemCurrentLevel());
		Assert.Equal(TextManager.GetText("SHOP_NOT_UPGRADE"), Message());
		Host.Step(120);

		// Spending all but 1,000 leaves less than the net's price of 2,500.
		PlayerProfile.I().SpendMoney(Money() - 1000);
		ShopItemPanelGUIControl net = ShopScene.Panel("Mega Net");
		// Pushing down moves the selection from the highlighted Speed Boost to Mega Net.
		Pad.Push("Vertical", -1f);
		Assert.True(net.SelectedPanel.active);
		ShopScene.Press(net);
		Assert.Equal(TextManager.GetText("SHOP_NOT_CASH"), Message());
		Assert.Equal(1000, Money());
		Assert.Equal(0, net.ItemData.GetItemCount());
		// With 3,000 available, a press made while the message shows is dropped. After the wait
		// the buy goes through and leaves 3,000 − 2,500 = 500.
		PlayerProfile.I().EarnMoney(2000);
		ShopScene.Press(net);   // ignored while the message box shows
		Assert.Equal(0, net.ItemData.GetItemCount());
		Host.Step(120);
		ShopScene.Press(net);
		Assert.Equal(1, net.ItemData.GetItemCount());
		Assert.Equal(500, Money());
		// Just bought: its first upgrade on X at once.
		PlayerProfile.I().EarnMoney(250);
		Host.Step(60);
		Pad.Press("ButtonX");
		Assert.Equal(2, ShopScene.Item("Mega Net Uses").GetItemCurrentLevel());
		Assert.Equal(0, Money());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpeedBoostShowsOwnedAndTheUpgradesMarkerShowsBelowLevelFiveUntilTheLastUpgrade()
	{
		// With the net owned, Uses at 5 and Recharge at 4, one upgrade is still open, which is
		// what shows the marker.
		ShopScene.Item("Mega Net").ModifyItemCount(1);
		ShopScene.Item("Mega Net Uses").ModifyItemLevel(5);
		ShopScene.Item("Mega Net Recharge").ModifyItemLevel(4);
		PlayerProfile.I().EarnMoney(100000);
		OpenShop();
		ShopItemPanelGUIControl boost = ShopScene.Panel("Speed Boost");
		// Speed Boost shows its bought tick and hides its buy background even though nothing was
		// bought in this test.
		Assert.True(boost.ItemHasBoughtTick.gameObject.active);
		Assert.False(boost.ItemBuyBackgroundRoot.active);
		ShopItemPanelGUIControl net = ShopScene.Panel("Mega Net");
		Assert.True(net.transform.Find("UpgradesAvailable").gameObject.active);

		// Its last upgrade bought: the marker goes.
		net.transform.Find("Upgrades").GetComponentsInChildren<ShopItemPanelGUIControl>()
			.First(p => p.ItemData.ItemName == "Mega Net Recharge").SendMessage("OnClickUpgrade");
		// One click takes Recharge to 5, and with both upgrades at 5 the marker hides.
		Assert.Equal(5, ShopScene.Item("Mega Net Recharge").GetItemCurrentLevel());
		Assert.False(net.transform.Find("UpgradesAvailable").gameObject.active);
	}

	[Fact]
	public void WearablesDressThePreviewAndStarsUnlockThem()
	{
		// With five mini missions saved as done, the Bunny Outfit (5 stars) is unlocked while
		// Santa (10 stars) stays locked.
		foreach (int i in new[] { 1, 2, 3, 5, 6 }) PlayerProfile.I().SaveMiniMission("MM_" + i, true, false, null);
		PlayerProfile.I().SetFirstTimeShopFalse();   // no welcome bubble holding the pad
		OpenShop();
		Tab(2);
		Assert.Equal(Highlight, GameObject.Find("Category2Background").GetComponent<UISprite>().color);
		// Tab 2 lists the wearables, and like the items tab its header list ends with an empty
		// title.
		Assert.Equal(new[] { "EASTER BUNNY", "RAY DEFAULT", "M4R1A DEFAULT", "BUNNY", "SANTA", "COP", "PIRATE", "KING", "ZOMBIE", "NINJA", "ST PATRICK'S DAY", "" }, Headers());
		ShopItemPanelManager shop = ShopItemPanelManager.I();
		Assert.True(shop.MainAvatar.GetComponent<ItemRotate>().enabled);

		Assert.False(ShopScene.Panel("Bunny Outfit").IsLocked);   // 5 stars
		ShopItemPanelGUIControl santa = ShopScene.Panel("Santa Outfit");
		Assert.True(santa.IsLocked);
		Assert.Equal("10", santa.ItemLockedStars.text);
		// Clicking a locked panel's header shows a message beginning "Oh no!" and does not buy.
		santa.transform.Find("Middle").SendMessage("OnClick");   // its header
		Assert.StartsWith("Oh no!", Message());
		Host.Step(120);

		ShopItemPanelGUIControl outfit = ShopScene.Panel("Easter Bunny Outfit");
		outfit.SendMessage("OnHover", true);
		Host.Step();
		// Hovering previews only the hovered item: the extras mesh becomes easter while the net
		// keeps redbilly.
		string[] worn = shop.MainAvatar.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.name).ToArray();
		Assert.Contains("mh_char_male_extras_easter", worn);
		Assert.Contains("mh_char_male_net_redbilly", worn);
		Assert.DoesNotContain("mh_char_male_extras_redbilly", worn);
		Assert.True(outfit.ItemInformation.active);
		outfit.ItemInformation.SendMessage("OnClick");   // the whole outfit
		Assert.Contains("mh_char_male_net_easter", shop.MainAvatar.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.name));
		Pad.Press("ButtonY");   // the item alone again
		Assert.Contains("mh_char_male_net_redbilly", shop.MainAvatar.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.name));
		// Previewing saves nothing, so the profile still holds the redbilly extras.
		Assert.Equal("redbilly", PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_EXTRAS));

		// Buying for 3,000 wears the outfit at once, and later presses toggle the extras between
		// empty and easter.
		ShopScene.Press(outfit);
		Assert.Equal(35000 - 3000, Money());
		Assert.Equal("easter", PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_EXTRAS));
		Host.Step(60);
		ShopScene.Press(outfit);
		Assert.Equal(string.Empty, PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_EXTRAS));
		ShopScene.Press(outfit);
		Assert.Equal("easter", PlayerProfile.I().GetCharacterCustomisable(ItemBase.eCustomisable.eC_EXTRAS));
		// Ending the hover hides the outfit's information button.
		outfit.SendMessage("OnHover", false);
		Assert.False(outfit.ItemInformation.active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InAppTabWithoutAStoreListsFollowRewardsPaidOnceAndEndsItsWait()
	{
		ShopItemPanelManager.UseGoogleBilling = true;   // the title's device set-up clears every store flag
		PlayerProfile.I().SetFirstTimeShopFalse();   // no welcome bubble holding the pad
		OpenShop();
		// The flag is false once the shop has opened, so neither billing plugin is asked anything
		// below.
		Assert.False(ShopItemPanelManager.UseGoogleBilling);
		Pad.Press("ButtonL");   // from the gadgets round to the in-app tab
		Host.Step(10);   // its wait box ends
		Assert.Equal(Highlight, GameObject.Find("Category3Background").GetComponent<UISprite>().color);
		ShopItemPanelGUIControl[] items = ShopScene.Panels().Where(p => !p.IsCategoryHeader).ToArray();
		// With no store set up, only the two social items are listed, and neither is an in-app
		// panel.
		Assert.Equal(new[] { "Follow Us", "Like Us" }, items.Select(p => p.ItemData.ItemName));
		Assert.All(items, p => Assert.False(p.IsInAppPanel));
		Assert.Equal(TextManager.GetText("SHOP_INAPP_LOAD"), Message());
		Assert.Equal(0f, ShopItemPanelManager.I().DraggablePanelObject.transform.localPosition.z);
		Assert.Empty(GoogleIAB.Asked);
		Assert.Empty(AmazonIAP.Asked);

		// Three presses open three links but pay only once: 35,000 + 2,000, and the Follow Us
		// count stays at 1.
		Pad.Press("ButtonA");   // the highlighted Follow Us
		items[1].ItemBuyBackground.SendMessage("OnClick");   // touch
		ShopScene.Press(items[0]);   // again
		Assert.Equal(new[] { "http://twitter.com/examplestudio", "http://www.facebook.com/ExampleStudio", "http://twitter.com/examplestudio" }, Host.OpenedURLs);
		Assert.Equal(35000 + 2000, Money());
		Assert.Equal(1, items[0].ItemData.GetItemCount());
		// After both links were opened, tab 3 lists no items, the money stays at 37,000 and no
		// golden store card is given.
		Tab(3);
		Assert.DoesNotContain(ShopScene.Panels(), p => !p.IsCategoryHeader);
		Assert.Equal(37000, Money());
		Assert.False(PlayerProfile.I().HasPlayerGoldenStoreCard());
		Tab(1);   // the in-app tab's wait box has ended: the items tab buys again
		ShopItemPanelGUIControl net = ShopScene.Panel("Mega Net");
		net.SendMessage("OnHover", true);
		ShopScene.Press(net);
		Assert.Equal(1, net.ItemData.GetItemCount());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuyingAndUpgradingThroughItemBaseManagerChangeOwnershipAndMoney()
	{
		// Init alone loads the items, so the manager's rules are checked without any shop scene.
		ItemBaseManager.Init();
		ItemBase net = ShopScene.Item("Mega Net"), uses = ShopScene.Item("Mega Net Uses");
		ItemBase gel = ShopScene.Item("Rebirth Gel Standard"), shield = ShopScene.Item("Shield");
		// A gadget can be bought only once, while gel can be bought again: 35,000 − 2,500 − 2 ×
		// 500.
		Assert.True(ItemBaseManager.BuyItem(net));
		Assert.False(ItemBaseManager.BuyItem(net));   // owned
		Assert.Equal(1, net.GetItemCount());
		Assert.Equal(1, uses.GetItemCurrentLevel());   // a gadget's upgrades come with it
		Assert.True(ItemBaseManager.BuyItem(gel));
		Assert.True(ItemBaseManager.BuyItem(gel));   // consumable
		Assert.Equal(2, gel.GetItemCount());
		Assert.Equal(35000 - 2500 - 1000, Money());
		// Upgrading an unowned Shield buys its level 1 for 1,000.
		Assert.True(ItemBaseManager.UpgradeItem(shield));
		Assert.Equal(1, shield.GetItemCurrentLevel());
		Assert.Equal(31500 - 1000, Money());
		// The loop stops at the cap of 5, after 750 + 1,500 + 3,000 + 6,000 = 11,250, leaving
		// 19,250.
		while (ItemBaseManager.UpgradeItem(uses)) { }
		Assert.Equal(5, uses.GetItemCurrentLevel());
		Assert.Equal(30500 - 750 - 1500 - 3000 - 6000, Money());
		// With 400 left, neither a gel (500) nor the shield's next level can be paid for, and both
		// calls change nothing.
		PlayerProfile.I().SpendMoney(Money() - 400);
		Assert.False(ItemBaseManager.BuyItem(gel));
		Assert.False(ItemBaseManager.UpgradeItem(shield));
		Assert.Equal(2, gel.GetItemCount());
		Assert.Equal(1, shield.GetItemCurrentLevel());
		Assert.Equal(400, Money());
	}
}
