/*
 * Colours one shop tab's label and, on click, switches the shop between item categories and the
 * in-app list. Awake caches the child named TabLabel, so a tab without that child throws there.
 */
using UnityEngine;

public class ItemShopTab : MonoBehaviour
{
    public string TabName;

    private UILabel TabLabel;

    private void Awake()
    {
        TabLabel = transform.FindChild("TabLabel").GetComponent<UILabel>();
    }


	// Update is called once per frame
	void Update () 
    {
	}



    public void MarkInactive()
    {
        if (TabLabel != null)
            TabLabel.color = Color.white;
    }

    public void MarkActive()
    {
        if (TabLabel != null)
            TabLabel.color = new Color(255.0f / 255.0f, 210.0f / 255.0f, 0.0f);
    }

    private void OnClickedTab()
    {
        // A click on the tab already equal to CurrentFilterType does nothing. Otherwise every tab
        // is dimmed before this one is lit.
        if (TabName != ItemShopManager.CurrentFilterType.ToString())
        {
            // Mark each other inactive, and mark me as active
            Object[] tabs = GameObject.FindObjectsOfType(typeof(ItemShopTab));

            for (int i = 0; i < tabs.Length; i++)
            {
                ((ItemShopTab)tabs[i]).MarkInactive();
            }

            MarkActive();

            // The in-app tab is handled before any parsing, so CurrentFilterType stays unchanged
            // while it is open.
            if (TabName == "ITEM_INAPP_SHOP")
            {
                ItemShopManager.I().LoadInAppPurchaseData();
            }
            else
            {
                ItemShopManager.I().LoadingInApp.gameObject.SetActiveRecursively(false);

                // Switch mode in item shop
                ItemShopManager.CurrentFilterType = (ItemBase.eItemType)System.Enum.Parse(typeof(ItemBase.eItemType), TabName);

                ItemShopManager.I().FillShop();
            }
        }
    }
}
