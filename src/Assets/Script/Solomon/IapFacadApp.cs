/*
 * Connects the store base class to the game through three caller-supplied callbacks. Initialize
 * stores the callbacks and then starts store setup with the embedded key. The base class later
 * calls the overrides, and each override forwards its result to one of the stored callbacks.
 * Initialize must run first, because the overrides invoke those callbacks without checking for
 * null. On iPhone builds, a receipt and product ID are kept as JSON in local storage, and a
 * non-empty saved product ID counts as a pending completion. Callers buy with Select and then call
 * Complete to confirm the purchase, which the base class leaves pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace iap
{
	public class IapFacadApp : IapFacade
	{
		public class SaveData
		{
			/// <summary>
			/// レシート
			/// </summary>
			public string receipt = string.Empty;
			/// <summary>
			/// 商品ID
			/// </summary>
			public string productId = string.Empty;
			/// <summary>
			/// LoadReceipt starts from this constructor, so when nothing is stored both fields stay
			/// empty strings rather than null.
			/// </summary>
			public SaveData()
			{
			}
			/// <summary>
			/// レシートはこのパラメーターから変換される
			/// </summary>
			/// <param name="in_receipt">購入成功時callbackの商品情報</param>
			public SaveData(string in_receipt, string in_productId)
			{
				receipt = in_receipt;
				productId = in_productId;
			}
		}
		//
		private		const	string	kFileName	= "M4gtqrsucEGd";
		/// <summary>
		/// 公開鍵です
		/// </summary>
		private const string kPublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAzPJY02bLZWlpxNtAyaz65oRBIqBy98ranAn7K7ZDk1EPjWBq3CaRCG7LIQYEvUenH2JcUHN7kgMf27ZiUmliFxjcG3/mMIWoGKDJMLcqqrPUa9REyjdg9WWaCGKV+h4Rj5Vz+EscUWXqf+B246YnO3oqLvpxlKidYyJUakGJBzY6QL75wV0tAmNECbNJNRVYUm/kfHxB94DaIhNXF6Hv43QIwD89vP9dhZAaEPERfeq15qqkj316McvZMbNFu2bvcQgKrrpxBDybsk3NtCIxmbbsF+WOGfjSGdsujBH7Mxw9iN/RqBB1MdEy5jkSF7K4oVwwPjf92U5KulS1sp9rFwIDAQAB";
		/// <summary>
		/// アイテムリスト
		/// </summary>
		private List<Product>	product_list_ = null;
		/// <summary>
		/// 初期化完了
		/// </summary>
		private System.Action<List<Product>, bool, Product>	init_callback_ = null;
		/// <summary>
		/// 購入終了
		/// </summary>
		private System.Action<Product, PurchaseFailureReason>	purchase_callback_	= null;
		/// <summary>
		/// 復元終了
		/// </summary>
		private System.Action<bool>				restore_callback_ =	null;
		/// <summary>
		/// 商品を選択.
		/// </summary>
		/// <param name="in_product"></param>
		public bool Select	(Product product)
		{
			// Returns false without doing anything when the store controller is not set up yet or
			// the product is null. Otherwise the purchase starts, and its outcome arrives later
			// through PurchaseSuccess or PurchaseFailed.
			return SelectPurchase(product);
		}
		public void SaveReceipt(string receipt, string productId)
		{
			//保存形式の作成
			var data = new SaveData(receipt, productId);
			// The JSON field names come from the SaveData field names, so renaming a field makes
			// previously saved data load as empty.
			string storageText = LitJson.JsonMapper.ToJson(data);
			{
				byte[]	byte_data	= System.Text.Encoding.UTF8.GetBytes(storageText);
				// The same flag value true is passed to ReadImmediate in LoadReceipt, so the two
				// calls must stay in step for the stored bytes to read back.
				GameSystem.instance.local_storage.WriteImmediate(kFileName, byte_data, true);
			}
		}

		public SaveData LoadReceipt()
		{
			var data = new SaveData();
			// A missing file, or a read that returns null, leaves the empty SaveData in place, so
			// callers can test productId for emptiness instead of null.
			if (GameSystem.instance.local_storage.Exists(kFileName))
			{
				byte[] byte_data = GameSystem.instance.local_storage.ReadImmediate(kFileName, true);
				if (byte_data != null)
				{
					string storageText = System.Text.Encoding.UTF8.GetString(byte_data);
					data = LitJson.JsonMapper.ToObject<SaveData>(storageText);
				}

			}
			Debug.Log("data.recipt : " + data.receipt);
			return data;
		}
		//1商品を取得したいとき
		public Product GetProduct(string product_id)
		{
			// Matches on the store-specific ID, not definition.id, and returns null when nothing
			// matches. product_list_ is only filled once Initialized has run, so calling this
			// earlier fails on a null list.
			return product_list_.Find(val => val.definition.storeSpecificId == product_id);
		}
		//文字列で取得したいとき
		public string GetString(string product_id)
		{
			// product_id must match a loaded product, because the result of Find is dereferenced
			// directly for its localized price text.
			var product = product_list_.Find(val => val.definition.storeSpecificId == product_id);
			return product.metadata.localizedPriceString;
		}
		/// <summary>
		/// 購入完了.
		/// </summary>
		/// <param name="in_product"></param>
		public void Complete	(Product in_product)
		{
			// Required after every successful purchase, because ProcessPurchase in the base class
			// returns Pending.
			PurchaseComplate(in_product);
		}
		/// <summary>
		/// 初期化が完了しました.
		/// </summary>
		/// <param name="in_product_list">保存されているか分からない物はnullでくるかもしれない.</param>
		protected override void Initialized(List<Product> in_product_list)
		{
			Debug.Log("IAPの初期化成功.");

			// Kept so that GetProduct and GetString can look products up after setup.
			product_list_ = in_product_list;
			bool has_complete = false;
			// On iPhone, a saved product ID alone sets the flag, even when no product currently
			// holds a receipt.
			if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
			{
				var data = LoadReceipt();
				has_complete = !string.IsNullOrEmpty(data.productId);
			}
			Product complete_product = null;
			// Only the first consumable that still has a receipt is reported; the break ignores
			// any later ones.
			foreach (var product in product_list_)
			{
				if (product.definition.type == ProductType.Consumable && product.hasReceipt)
				{
					Debug.Log("product.transactionID = " + product.transactionID);
					Debug.Log("product.hasReceipt = " + product.hasReceipt);
					Debug.Log("product.receipt = " + product.receipt);
					complete_product = product;
					has_complete = true;
					break;
				}
			}
			// complete_product stays null when only the saved iPhone record set has_complete.
			init_callback_.Invoke(in_product_list, has_complete, complete_product);
		}

		/// <summary>
		/// 初期化が出来ませんでした.
		/// </summary>
		protected override void InitializeFailed()
		{
			Debug.Log("IAPの初期化失敗.");
			Debug.Log("パブリックキーとかアイテムのIDとか設定とかセキュリティとか見直してください.");
			// A null list and a null product tell the caller that setup failed.
			init_callback_.Invoke(null, false, null);
		}
		/// <summary>
		/// 購入に失敗しました.
		/// </summary>
		/// <param name="in_failure_description"></param>
		protected override void PurchaseFailed(PurchaseFailureReason in_failure_description)
		{
			Debug.Log("購入を停止しました.");
			Debug.Log("エラーかキャンセルかの判定を取りたい場合には中身を弄ってね.");
			purchase_callback_.Invoke(null, in_failure_description);
		}
		/// <summary>
		/// 購入に成功した.
		/// このメソッドでアイテムの購入処理を記述する
		/// </summary>
		/// <param name="in_product"></param>
		protected override void PurchaseSuccess(Product in_product)
		{
			Debug.Log("購入が成功しました.");
			if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
			{
				// The receipt is written only when it differs from the stored one, so a repeated
				// delivery of the same receipt does not rewrite the file.
				var data	= LoadReceipt();
				if(in_product.receipt	!= data.receipt)
				{
					// The saved ID is definition.id, while GetProduct searches by storeSpecificId.
					SaveReceipt(in_product.receipt, in_product.definition.id);
				}
			}
			//なにかリワードなのを付与したいとき
			purchase_callback_.Invoke(in_product, PurchaseFailureReason.DuplicateTransaction);
		}

		protected override void OnTransactionsRestored(bool in_success)
		{
			// The base version only logs; the stored restore callback then receives the same
			// success flag.
			base.OnTransactionsRestored(in_success);
			restore_callback_.Invoke(in_success);
		}
		public void	Initialize(List<string> product_list, System.Action<List<Product>, bool, Product>init_callback, System.Action<Product, PurchaseFailureReason> purchase_callback, System.Action<bool> restore_callback)
		{
			init_callback_		= init_callback;
			purchase_callback_	= purchase_callback;
			restore_callback_	= restore_callback;
			// If a controller already exists, the base Initialize skips store setup and calls
			// Initialized again at once with the current product list.
			Initialize(kPublicKey, product_list);
		}
	}
}
