/*
 * Runs the shop screen. Start stores this as the static instance that I() returns, activates the
 * first child's hierarchy, hides any TitleScreen object and shows funds. Update refreshes funds
 * every frame using "N0", for example 12345 as 12,345 in English cultures. Going back loads
 * GameTitle.
 */
using UnityEngine;

public class TheShop : MonoBehaviour {
    public UILabel FundsLabel;
    private GameObject TitleScreen;

    [HideInInspector]
    public static TheShop Instance;
	// Use this for initialization
	void Start () {
        
        Instance = this;
        transform.GetChild(0).gameObject.SetActiveRecursively(true);
        TitleScreen = GameObject.Find("TitleScreen");
        if (TitleScreen != null)
        {
            TitleScreen.SetActiveRecursively(false);
        }

        UpdateFunds();
	}

    public void UpdateFunds()
    {
        FundsLabel.text = PlayerProfile.I().GetTotalMoneyRemaining().ToString("N0");
    }

    /// <summary>
    /// Returns null until a shop's Start has run.
    /// </summary>
    public static TheShop I()
    {
        return (TheShop.Instance);
    }
	// Update is called once per frame
	public void Update () {
        UpdateFunds();
	}

    public void OnGoBack()
    {
        Application.LoadLevel("GameTitle");
    }
}
