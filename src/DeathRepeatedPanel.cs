using UnityEngine;

/// <summary>
/// Rebirth menu
/// </summary>
public class DeathRepeatedPanel : MonoBehaviour {

    public UILabel UserZhillings;
    public UILabel RebirthStandard;
    public UILabel RebirthAdvanced;
    public UILabel RebirthElite;	
    public GameObject MessageBox;	
    public UILabel MessageString;
    public GameObject YesButton;
    public GameObject NoButton;
    public GameObject NoButtonImage;

    private ItemBase gel_item;
    private ItemBase gel_advanced_item;
    private ItemBase gel_elite_item;
    
    /// <summary>
    /// awake
    /// </summary>
    void Awake() {
        // Hidden in Awake, Start, OnEnable and OnDisable so the panel never opens with a stale
        // prompt showing.
        this.MessageBox.SetActiveRecursively(false);
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start() {
        this.MessageBox.SetActiveRecursively(false);

        this.UpdatePanel();
    }

    /// <summary>
    /// Show a message box in the middle of the screen.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="function_name"></param>
    public void ShowMessageBox(string message, string function_name = "") {
        this.MessageBox.SetActiveRecursively(true);
        this.MessageString.text = message;
        // With no follow-up action the box becomes a single OK button that only closes itself.
        if (function_name == string.Empty) {
            this.NoButton.SetActiveRecursively(false);
            this.NoButtonImage.SetActive(false);
            // The label sits on the same object as both button message components, so all three
            // are rewired together.
            this.YesButton.GetComponent<UILabel>().text = "OK";
            this.YesButton.GetComponent<UIButtonMessage>().functionName = "HideMessageBox";
            // Both NGUI's UIButtonMessage and IXTADORButtonMessage are set so either input path calls
            // the same method.
            this.YesButton.GetComponent<IXTADORButtonMessage>().ActionFunction = "HideMessageBox";
        } else {
            // The No button is not re-enabled here after an OK box has hidden it.
            this.YesButton.GetComponent<UILabel>().text = "YES";
            this.YesButton.GetComponent<UIButtonMessage>().functionName = function_name;
            this.YesButton.GetComponent<IXTADORButtonMessage>().ActionFunction = function_name;
        }
    }

    /// <summary>
    /// Hide the message box again.
    /// </summary>
    public void HideMessageBox() {
        this.MessageBox.SetActiveRecursively(false);
    }

    /// <summary>
    /// Update the gui panel.
    /// </summary>
    public void UpdatePanel() {
        
        // Hardcoded items for the moment.
        this.gel_item = ItemBaseManager.GetItemFromHash("52F5FF0D466DBDD77A323B3ED09A6E0FA4854680");
        this.gel_advanced_item = ItemBaseManager.GetItemFromHash("06503ABCAA019CE6309F57A679074F4682877C59");
        this.gel_elite_item = ItemBaseManager.GetItemFromHash("AEC938027878612D34226C17C492399DA8293B06");

        // Throws if any of the three items was not found by its hash.
        this.RebirthStandard.text = this.gel_item.GetItemCost().ToString();
        this.RebirthAdvanced.text = this.gel_advanced_item.GetItemCost().ToString();
        this.RebirthElite.text = this.gel_elite_item.GetItemCost().ToString();

        this.UpdateMoney();
        this.HideMessageBox();
    }

    /// <summary>
    /// Update the money label to the update amount.
    /// </summary>
    public void UpdateMoney() {
        // Formatted with group separators, e.g. 12345 shows as "12,345" under an English culture.
        this.UserZhillings.text = PlayerProfile.I().GetTotalMoneyRemaining().ToString("N0");
    }

    /// <summary>
    /// Buy a regen from the shop.
    /// </summary>
    /// <param name="item"></param>
    public void BuyRegen(ItemBase item, int type) {
        // Money is checked only when the prompt opens, not again here at purchase time.
        ItemBaseManager.BuyItem(item);
        this.UpdateMoney();
        // The panel is hidden before the revive is applied and the game unpaused.
        this.gameObject.SetActiveRecursively(false);
        this.MessageBox.SetActiveRecursively(false);
        // type is 1 for standard, 2 for advanced and 3 for elite, matching the three buy methods.
        CharacterObject.I().UseCloneGel(type);
        TheGameBehaviour.I().SetIngamePauseMode(false);
    }

    /// <summary>
    /// When the object is enabled.
    /// </summary>
    public void OnEnable() {
        this.MessageBox.SetActiveRecursively(false);
        this.UpdateMoney();
    }

	/// <summary>
	/// When the object is disabled.
	/// </summary>
	public void OnDisable() {
        this.MessageBox.SetActiveRecursively(false);
	}

    /// <summary>
    /// Buy Standard.
    /// </summary>
    public void OnBuyStandard() 
    {
        // Don't have enough cash
        if (this.gel_item.GetItemCost() > PlayerProfile.I().GetTotalMoneyRemaining())
        {
            this.ShowMessageBox("YOU DON'T HAVE ENOUGH ZHILLINGS!", string.Empty);
        }
        // Do we have enough to buy it?
        else
        {
            // BuyItemStandard is called by name from the Yes button, so renaming it breaks the
            // prompt.
            this.ShowMessageBox("BUY AND USE REBIRTH STANDARD FOR " + gel_item.GetItemCost() + " ZHILLINGS?", "BuyItemStandard");
        }
    }

    /// <summary>
    /// Buy Standard item
    /// </summary>
    public void BuyItemStandard() 
    {
        this.BuyRegen(this.gel_item, 1);
    }

    /// <summary>
    /// Buy Advanced.
    /// </summary>
    public void OnBuyAdvanced() 
    {
        // Don't have enough cash
        if (this.gel_advanced_item.GetItemCost() > PlayerProfile.I().GetTotalMoneyRemaining())
        {
            this.ShowMessageBox("YOU DON'T HAVE ENOUGH ZHILLINGS!", string.Empty);
        }
        // Do we have enough to buy it?
        else
        {
            this.ShowMessageBox("BUY AND USE REBIRTH ADVANCED FOR " + gel_advanced_item.GetItemCost() + " ZHILLINGS?", "BuyItemAdvanced");
        }
    }

    /// <summary>
    /// Buy Advanced item
    /// </summary>
    public void BuyItemAdvanced() 
    {
        this.BuyRegen(this.gel_advanced_item, 2);
    }

    /// <summary>
    /// Buy Elite.
    /// </summary>
    public void OnBuyElite() 
    {
        // Don't have enough cash
        if (this.gel_elite_item.GetItemCost() > PlayerProfile.I().GetTotalMoneyRemaining()) 
        {
            this.ShowMessageBox("YOU DON'T HAVE ENOUGH ZHILLINGS!", string.Empty);
        }
        // Do we have enough to buy it?
        else 
        {
            this.ShowMessageBox("BUY AND USE REBIRTH ELITE FOR " + gel_elite_item.GetItemCost() + " ZHILLINGS?", "BuyItemElite");
        }
    }

    /// <summary>
    /// Buy Elite item
    /// </summary>
    public void BuyItemElite() 
    {
        this.BuyRegen(this.gel_elite_item, 3);
    }
    
    /// <summary>
    /// in app purchase
    /// </summary>
    public void GoToInAppShop() 
    {
        this.HideMessageBox();
        // The money label is refreshed right after the shop call, so any purchase finished later
        // is not reflected until UpdateMoney runs again.
        TheGameBehaviour.I().GoToShopZhillings();
        this.UpdateMoney();
    }

    /// <summary>
    /// Give Up.
    /// </summary>
    public void GiveUp()
    {
        // The pause is lifted before the character dies, so death plays out in running game time.
        TheGameBehaviour.I().SetIngamePauseMode(false);
        this.gameObject.SetActiveRecursively(false);
        CharacterObject.I().CharacterDies();
    }
}
