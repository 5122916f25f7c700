using UnityEngine;

/// <summary>
/// Card for one store product.
/// </summary>
public class ItemShopInApp : MonoBehaviour
{
    public UILabel Title;
    public UILabel Description;
    public UILabel Cost;

    public StoreProduct Product;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// No action is taken on click.
    /// </summary>
    public void OnBuyClick()
    {
    }
}
