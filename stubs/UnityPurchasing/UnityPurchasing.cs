// Stand-in for Unity IAP (UnityEngine.Purchasing): billing, not rebuilt. This store answers unpaid: initialization reports PurchasingUnavailable,
// so no purchase can be made. Only a test's own call (UnityPurchasing.SetTestStore) gives a store that knows the products and approves purchases.
// Callbacks reach the listener on a later frame, as from a real store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string product_id);
		void ConfirmPendingPurchase(Product product);
	}

	public static class UnityPurchasing
	{
		private static bool test_store_;
		private static int last_transaction_;
		private static StoreDriver driver_;

		/// <summary>
		/// テスト専用: true でストアが商品を認識し、購入を承認する
		/// </summary>
		public static void SetTestStore(bool approves)
		{
			test_store_ = approves;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (!test_store_)
			{
				Debug.Log("UnityPurchasing: no store on this machine, purchasing unavailable");
				Post(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
				return;
			}
			StoreController controller = new StoreController();
			controller.listener_ = listener;
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.products_)
			{
				Product product = new Product();
				product.definition = definition;
				product.metadata.localizedTitle = definition.id;
				product.availableToPurchase = true;
				products.Add(product);
			}
			controller.products_.all = products.ToArray();
			Post(() => listener.OnInitialized(controller, controller));
		}

		/// <summary>
		/// 次のフレームでストアの応答を返す
		/// </summary>
		internal static void Post(System.Action answer)
		{
			if (driver_ == null)
			{
				GameObject driver_object = new GameObject("~UnityPurchasing");
				Object.DontDestroyOnLoad(driver_object);
				driver_ = driver_object.AddComponent<StoreDriver>();
			}
			driver_.answers_.Add(answer);
		}

		private class StoreController : IStoreController, IExtensionProvider
		{
			internal IStoreListener listener_;
			internal ProductCollection products_ = new ProductCollection();

			public ProductCollection products
			{
				get { return products_; }
			}

			public void InitiatePurchase(Product product)
			{
				if (!test_store_)
				{
					Post(() => listener_.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
					return;
				}
				if (product.hasReceipt)
				{
					Post(() => listener_.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
					return;
				}
				product.transactionID = "TEST." + (++last_transaction_);
				// The receipt keeps Unity IAP's Store, TransactionID and Payload fields. Here,
				// Payload holds only the store-specific product id, while a Google Play payload
				// carries the store's signed purchase data.
				product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
				Post(() =>
				{
					PurchaseEventArgs e = new PurchaseEventArgs();
					e.purchasedProduct = product;
					if (listener_.ProcessPurchase(e) == PurchaseProcessingResult.Complete)
					{
						ConfirmPendingPurchase(product);
					}
				});
			}

			public void InitiatePurchase(string product_id)
			{
				InitiatePurchase(System.Array.Find(products_.all, product => product.definition.id == product_id));
			}

			public void ConfirmPendingPurchase(Product product)
			{
				product.receipt = null;
			}
		}

		private class StoreDriver : MonoBehaviour
		{
			internal List<System.Action> answers_ = new List<System.Action>();

			private void Update()
			{
				System.Action[] answers = answers_.ToArray();
				answers_.Clear();
				foreach (System.Action answer in answers)
				{
					answer();
				}
			}
		}
	}
}
