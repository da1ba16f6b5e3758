/*
 * Wraps the Unity IAP store listener as a scene component. The public plugin callbacks log, record
 * the controller or the failure reason, and then hand off to protected virtual hooks that
 * subclasses override. Subclasses start setup with Initialize and buy with SelectPurchase. Every
 * successful purchase is returned as Pending, so the subclass must call PurchaseComplate to
 * confirm it. The controller field is the shared state: it stays null until OnInitialized, and
 * whether it is set decides if Initialize reuses it and if confirmation runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace iap
{
	/// <summary>
	/// @brief	IAPを行う基底クラス.
	///			このプラグインに依存してるので機能が増えたり減ったりしますが今までいい感じだったのでこれに依存しましょう
	///			通信を切っ掛けに初期化処理を動かします.
	/// </summary>
	public class IapFacade : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Stays null until OnInitialized; _isAvailable, SelectPurchase and PurchaseComplate all
		/// depend on it being set.
		/// </summary>
		private IStoreController controller_		= null;	//OnIntializedで取得したコントローラー

		/// <summary>
		/// Written only on failure, so after a successful setup it keeps its default value.
		/// </summary>
		public InitializationFailureReason	init_failure_reason		{ get; private set; }

		#region PlugIn Method
		/// <summary>
		/// 購入に関する仕組みの初期化に成功した時の処理
		/// </summary>
		/// <param name="extensions"></param>
		public void OnInitialized(IStoreController in_controller, IExtensionProvider in_extensions)
		{
			Debug.Log("call > OnInitialized.");
			// The controller must be stored before the product list is built, because
			// _GetProductList reads the field rather than its parameter.
			controller_ = in_controller;
			//商品リストを取得して初期化に成功した時の処理を切り分ける
			Initialized(_GetProductList(controller_));
		}

		/// <summary>
		/// 購入に関する仕組みの初期化に失敗した時の処理
		/// </summary>
		/// <param name="in_error">エラーの内容を一覧にしたenum型</param>
		public void OnInitializeFailed(InitializationFailureReason in_error)
		{
			Debug.LogWarning("call > OnInitializeFailed.");
			Debug.LogWarning("IAPの初期化が出来ませんでした:" + in_error.ToString());
			// Kept so that a subclass can inspect the reason after InitializeFailed runs, since
			// that hook receives no arguments.
			init_failure_reason = in_error;
			//購入に失敗した時のメソッドに切り分ける
			InitializeFailed();
		}

		/// <summary>
		/// 購入に失敗した時の処理
		/// </summary>
		/// <param name="in_item">購入しようとした商品.</param>
		/// <param name="in_failure_description">購入に失敗した理由.</param>
		public void OnPurchaseFailed(Product in_item, PurchaseFailureReason in_failure_description)
		{
			Debug.LogWarning("call > OnPurchaseFailed.");
			// in_item is dereferenced here for the log, so this method expects the plugin to pass
			// a product.
			Debug.LogWarning("transactionID = " + in_item.transactionID + " の購入を中止しました.");
			Debug.LogWarning("[" + in_failure_description.ToString() + "]");
			//購入に失敗した時のメソッドに切り分ける
			PurchaseFailed(in_failure_description);
		}

		/// <summary>
		/// 購入に成功した時の処理
		/// </summary>
		/// <param name="in_event">購入に成功したアイテムの情報.</param>
		/// <returns>Pendingを返すので手動で決済データを消す必要がある.</returns>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs in_event)
		{
			Debug.Log("call > ProcessPurchase.");
			Product product = in_event.purchasedProduct;
			Debug.Log("buy:" + product.receipt);
			//購入に成功した時のメソッドに切り分ける
			PurchaseSuccess(product);

			// Pending keeps the transaction open in the store until PurchaseComplate calls
			// ConfirmPendingPurchase for it.
			return PurchaseProcessingResult.Pending;
		}

		/// <summary>
		/// 復元に成功すると呼ばれる.
		/// </summary>
		/// <param name="in_success"></param>
		protected virtual void OnTransactionsRestored(bool in_success)
		{
			Debug.Log("call > OnTransactionsRestored:" + in_success);
		}
		#endregion


		/// <summary>
		/// 初期化に成功した時の処理を継承先に記述させる
		/// </summary>
		/// <param name="in_product_list">初期化したIAPの商品リスト:storeIDでこのリストから特定のアイテムを選択する必要がある.</param>
		protected virtual void Initialized(List<Product> in_product_list)
		{
			// The default hooks only log a warning, so a subclass that skips an override silently
			// drops that event.
			Debug.LogWarning("please override.");
		}
		/// <summary>
		/// IAPのセットアップが出来なかった時
		/// </summary>
		protected virtual void InitializeFailed()
		{
			Debug.LogWarning("please override.");
		}
		/// <summary>
		///	商品の購入に失敗した時の処理
		/// </summary>
		/// <param name="in_failure_description"></param>
		protected virtual void PurchaseFailed(PurchaseFailureReason in_failure_description)
		{
			Debug.LogWarning("please override.");
		}
		/// <summary>
		/// 商品の購入が成功した時の処理
		/// </summary>
		/// <param name="in_product"></param>
		protected virtual void PurchaseSuccess(Product in_product)
		{
			Debug.LogWarning("please override.");
		}

		/* ↓を使ってください↓ */
		/// <summary>
		/// IAPの初期化処理
		/// </summary>
		/// <param name="in_public_key">パブリックキー.</param>
		/// <param name="in_product_list">扱うアイテムのIDリスト.</param>
		protected	void Initialize	(string in_public_key, List<string> in_product_list)
		{
			// When already set up, the existing controller is reused and Initialized fires
			// synchronously. The key and the product IDs passed in this call are then ignored.
			if(_isAvailable)
			{
				Initialized(_GetProductList(controller_));
				return;
			}

			StandardPurchasingModule spm = StandardPurchasingModule.Instance();
			/*
			 * エディタでデバッグする時には
			 * Storeの設定をFakeStoreIUModeに設定して
			 * Windows->Unity IAP->IAP Catalogに
			 * アイテムのIDを登録します.
			 * 
			 * この機能はビルド時には機能しません.
			 */
			spm.useFakeStoreUIMode = FakeStoreUIMode.Default;

			// Every product added to this builder is registered for setup, so each ID passed in
			// should exist in the store catalog.
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(spm);
			//公開前提条件の処理.
			//Google Playでお金で売りたい場合には
			//Google Playで登録したアイテムとぴっちりIDを合わせてください.
			// この処理はそれらのCatalogに登録されていないデバッグへの問い合わせをスルーするための処理で
			// builder.Add~すると、登録されていないものを扱おうとしてエラーを吐いたりするようです.

			// (SolomonでPlayConsoleの鍵とIDを切り分けだしたのでそっちに合わせて修正しました)
			// 4桁になってようやく少しマシになってきた
			string	pub_key_1st		= in_public_key.Substring(0, 100);
			// Rebuilds the key by swapping the two 50-character blocks at offsets 100 and 150.
			// With A as the first 100 characters, B and C as the next two 50-character blocks and
			// D as the rest, the result is A C B D. A key shorter than 200 characters makes
			// Substring throw.
			string	pub_key_2nd		= in_public_key.Substring(100, 50);
			string	pub_key_3rd		= in_public_key.Substring(150, 50);
			string	pub_key_4th		= in_public_key.Substring(200);
			string	pub_key			= pub_key_1st + pub_key_3rd + pub_key_2nd + pub_key_4th;
			// The reordered key is given only to the Google Play configuration; no other store
			// receives a key here.
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey(pub_key);
			foreach (var item in in_product_list)
			{
				// Every ID is registered as Consumable, and the same ID string is used as the
				// Google Play product ID.
				builder.AddProduct(item, ProductType.Consumable, new IDs {
				{ item },
				{ GooglePlay.Name }
				});
			}
			
			// Returns before setup finishes; the outcome arrives later in OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}
		/// <summary>
		/// 選択したアイテムを購入する
		/// </summary>
		/// <param name="in_product_id">IAP.Initialize()で指定したアイテムのID</param>
		protected		bool SelectPurchase	(Product in_product)
		{
			// Returns false when setup has not finished or the product is null, so callers can
			// tell that no purchase started.
			if (controller_ == null || in_product == null)
			{
				return false;
			}

			controller_.InitiatePurchase	(in_product);
			return true;
		}
		protected	void SelectPurchase	(string in_product_id)
		{
			// Unlike the Product overload, this one has no guard, so setup must have finished
			// before it is called.
			controller_.InitiatePurchase(in_product_id);
		}
		/// <summary>
		/// 購入完了
		/// </summary>
		/// <param name="in_product"></param>
		protected	void	PurchaseComplate	(Product in_product)
		{
			Debug.Log("PurchaseComplate : " + in_product.receipt);
			// Without a controller, the purchase is only logged and stays pending in the store.
			if(!_isAvailable)
			{
				Debug.LogError("IapFascade._isAvailable = false.");
				return;
			}
			controller_.ConfirmPendingPurchase(in_product);
		}

		private bool _isAvailable
		{
			get
			{
				return !(null == controller_);
			}
		}
		private List<Product> _GetProductList(IStoreController in_controller)
		{
			List<Product> list = new List<Product>();
			// Uses the controller_ field rather than in_controller; both callers pass controller_,
			// so the two are the same object.
			foreach (var item in controller_.products.all)
			{
				//定義にないアイテムですよっていう判定です.
				if (item.availableToPurchase)
				{
					Debug.Log("add list:" + item.metadata.localizedTitle);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
