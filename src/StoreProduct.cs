/// <summary>
/// A real-money product as the shop shows it, taken from the Google or the Amazon store's product
/// data.
/// </summary>
public class StoreProduct
{
	public string title;
	public string description;
	public string formattedPrice;
	public string productIdentifier;

	public StoreProduct(GoogleSkuInfo sku)
	{
		title = sku.title;
		description = sku.description;
		formattedPrice = sku.price;
		productIdentifier = sku.productId;
	}

	public StoreProduct(AmazonItem item)
	{
		title = item.title;
		description = item.description;
		formattedPrice = item.price;
		productIdentifier = item.sku;
	}
}
