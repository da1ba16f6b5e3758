// Stand-in for Unity IAP (UnityEngine.Purchasing) products: Product, ProductDefinition, ProductMetadata, ProductCollection, PurchaseEventArgs.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	/// <summary>
	/// ストアが返す商品情報 (このストアは価格を知らない)
	/// </summary>
	public class ProductMetadata
	{
		public decimal localizedPrice;
		public string isoCurrencyCode = string.Empty;
		public string localizedPriceString = string.Empty;
		public string localizedTitle = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition = new ProductDefinition();
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase;
		public string receipt;
		public string transactionID;

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}
	}

	public class ProductCollection
	{
		/// <summary>
		/// Only the array is offered here. Unity IAP's ProductCollection can also find a product by
		/// id (WithID).
		/// </summary>
		public Product[] all = new Product[0];
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}
}
