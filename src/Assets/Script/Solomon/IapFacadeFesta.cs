/*
 * Runs the shop purchase flow together with the game server. startIap fetches the product list
 * from the server, retrying after each error dialog, and then sets up the store with those product
 * IDs. Initialized fills the server entries with store prices and drops entries the store lacks,
 * before returning the list through the start callback. A purchase begun with selectProduct ends
 * in PurchaseSuccess. That method sends the receipt to the server (also retrying), confirms the
 * pending purchase, and shows a popup whose OK button fires the selection callback; a failure
 * shows a popup and reports null instead. The server response is cached, so later startIap calls
 * return it immediately.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using WebClient.API;
using System;
using System.Collections.Generic;

namespace iap
{
	public class IapFacadeFesta : IapFacade
	{
		//public相当
		private const string kPublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAorMAv5ffeXVcVR7reGaBi+Fgxo0lqlf94P1GGg93ZAY4XE0vv8iHzr4VB0+G0Yvtd2Q9+doowPrwiwAZaJeYuUyYJY+UVBDzc3ElfYnelxt5sl9QZXW+HHGRYfj9laBNOr+qg8sTN5ZdhjqaiU+QXRY6ucaDi3iJ6xlOrltva5yUpdLV8og5ZZa4rXteNN/pUZI2NUatgjQRdwReyyNVNix/WJQJl5Y3dQ2j97fpkPZC+AjkkbfxQMSQ42jTXWeoJA1tGtZtbNvTEYaLfCKX7Ri0PXuUhK6Ky6XlqeLANS/RWvDvz0OXmoB1YwmIlzTxtRLkAJLDQUBYBBBJOJWFrwIDAQAB";
		/// <summary>
		/// インスタンス
		/// </summary>
		private static IapFacadeFesta instance_ = null;
		/// <summary>
		/// GameServerからProduct一覧情報を取得した時
		/// </summary>
		private System.Action<WebClient.API.ShopRareManaditeListRespons, bool>	start_response_callback_	= null;
		/// <summary>
		/// サーバから切ってきた通信
		/// </summary>
		private WebClient.API.ShopRareManaditeListRespons gameserver_response_	= null;
		/// <summary>
		/// 商品選択結果のコールバック
		/// </summary>
		private System.Action<Product>		select_item_result_callback_	= null;
		/// <summary>
		/// インスタンスを返す、有効なインスタンスはこのシーン内に一つしか存在できない
		/// </summary>
		public static IapFacadeFesta instance
		{
			get
			{
				//タイミング的にOnAwakeでインスタンスを登録できない
				if( null == instance_)
				{
					// Looked up in the scene on first access and cached. If no such object exists
					// the result stays null, and the lookup is repeated on the next access.
					instance_ = FindObjectOfType<IapFacadeFesta>();
				}
				return instance_;
			}
		}
		/// <summary>
		/// IAPを開始する
		/// </summary>
		/// <param name="in_get_product"></param>
		public void		startIap(System.Action<WebClient.API.ShopRareManaditeListRespons, bool> in_get_product)
		{
			// Once a server response is cached, it is returned at once with the completion flag
			// false, and no store setup is repeated.
			if (gameserver_response_ != null)
			{
				in_get_product(gameserver_response_, false);
				return;
			}
			start_response_callback_ = in_get_product;
			// The callback is kept for Initialized or InitializeFailed, which run after the server
			// fetch and the store setup finish.
			StartCoroutine(_getProduct());
		}
		/// <summary>
		/// 商品を選択する
		/// </summary>
		/// <param name="in_index"></param>
		public void		selectProduct(string in_product_id, Action<Product> in_result)
		{
			// Only one selection callback is kept; a new selection replaces it, and it is cleared
			// after the result popup is dismissed.
			select_item_result_callback_ = in_result;
			SelectPurchase(in_product_id);
		}
		//////////////////////////////////////
		/// <summary>
		/// 購入に関する仕組みの初期化に成功した時の処理
		/// </summary>
		/// <param name="in_product_list"></param>
		protected override void Initialized(List<Product> in_product_list)
		{
			foreach(var product in in_product_list)
			{
				Debug.Log("ProductID:" + product.definition.id);
			}
			//復元できるようなものがあるかを検索
			bool has_complete = false;
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
			{
				// On iPhone, a non-empty "receipt" entry in PlayerPrefs counts as an unfinished
				// completion.
				has_complete = !string.IsNullOrEmpty(UnityEngine.PlayerPrefs.GetString("receipt", string.Empty));
			}
			foreach (var product in in_product_list)
			{
				if (product.definition.type == ProductType.Consumable && product.hasReceipt)
				{
					Debug.Log("product.transactionID = " + product.transactionID);
					Debug.Log("product.hasReceipt = " + product.hasReceipt);
					Debug.Log("product.receipt = " + product.receipt);
					has_complete = true;
					break;
				}
			}
			//GameServerが持ってるリストを調べて値段を取得
			for (int i = gameserver_response_.reamanadaites.Count - 1; 0 <= i; --i)
			{
				Debug.Log("check ProductID:" + gameserver_response_.reamanadaites[i].productId);
				bool is_del = true;
				foreach (var product in in_product_list)
				{
					if (gameserver_response_.reamanadaites[i].productId == product.definition.id)
					{
						is_del = false;
						Debug.Log("price:" + product.metadata.localizedPrice);
						// localizedPrice is a decimal, and the cast drops the fraction; 120.50 is
						// stored as 120.
						gameserver_response_.reamanadaites[i].price = (int)product.metadata.localizedPrice;
						break;
					}
				}
				//GameServerが持ってるリストに存在したけどなかったもの
				if (is_del)
				{
					Debug.Log("Delete->" + gameserver_response_.reamanadaites[i].productId);
					gameserver_response_.reamanadaites.RemoveAt(i);
				}
			}
			//GameServer のリストにアイテムが存在しなかった時
			if (gameserver_response_.reamanadaites.Count <= 0)
			{
				// Treated as a failure when every server entry was dropped, so the caller receives
				// an empty list and false.
				InitializeFailed();
				return;
			}
			//正常に動いて終了
			start_response_callback_.Invoke(gameserver_response_, has_complete);
		}
		/// <summary>
		/// 購入に関する仕組みの初期化に失敗した時の処理
		/// </summary>
		protected override void InitializeFailed()
		{
			// Needs the cached server response, which _getProduct sets before it starts store
			// setup. The start callback is cleared after use, so it fires only once.
			gameserver_response_.reamanadaites = new System.Collections.Generic.List<ShopData.Shop_ReaManadite_Data>();
			start_response_callback_.Invoke(gameserver_response_, false);
			start_response_callback_ = null;
		}
		/// <summary>
		/// 商品の購入に失敗した.
		/// </summary>
		/// <param name="in_failure_description"></param>
		protected override void PurchaseFailed(PurchaseFailureReason in_failure_description)
		{
			// Both branches differ only in the message. After OK is pressed, the selection
			// callback set by selectProduct receives null.
			switch (in_failure_description)
			{
			//いままで、cancelを検出できたことないけど一応判定取ります
			case PurchaseFailureReason.UserCancelled:
				StartCoroutine(_popupWindow("購入をキャンセルしました", () =>
				{
					//OK音を再生
					GameSystem.instance.cri_manager.PlaySE("common_se", "next");
					//Callbackで返却
					select_item_result_callback_.Invoke(null);
					select_item_result_callback_ = null;
				}));
				break;
			default:
				StartCoroutine(_popupWindow("購入出来ませんでした", () =>
				{
					//OK音を再生
					GameSystem.instance.cri_manager.PlaySE("common_se", "next");
					//Callbackで返却
					select_item_result_callback_.Invoke(null);
					select_item_result_callback_ = null;
				}));
				break;
			}
		}
		/// <summary>
		/// 有償アイテム購入成功.
		/// </summary>
		/// <param name="in_product"></param>
		protected override void PurchaseSuccess(Product in_product)
		{
			// Runs as a coroutine, so the server exchange and the popup can wait across frames.
			StartCoroutine(_purchaseSuccess(in_product));
		}
		//////////////////////////////////////
		/// <summary>
		/// 商品の一覧情報をGameServerから取得
		/// </summary>
		private System.Collections.IEnumerator _getProduct()
		{
			Debug.Log("iap _getProduct.");
			ShopRareManaditeListAPI l_api = new ShopRareManaditeListAPI();

			// l_connect is 0 while waiting, 1 on success and 2 once the error dialog is closed.
			// Each failure repeats the request, and only success leaves the loop.
			while(true)
			{
				int l_connect = 0;
				// The handlers are reassigned on every round so that each one captures that
				// round's l_connect.
				l_api.success_handler = (in_response) =>
				{
					gameserver_response_	= in_response;
					l_connect		= 1;
				};
				l_api.failure_handler = (in_response) =>
				{
					GameSystem.instance.error_window.Open(in_response, false, false, (bool in_result)=>
					{
						GameSystem.instance.cri_manager.PlaySE("common_se", "next");
						l_connect		=	2;
					});
				};
				l_api.Request();
				yield return new WaitWhile(()=>
				{
					return l_connect == 0;
				});
				if(l_connect == 2)
				{
					continue;
				}
				break;
			}
			List<string>	l_productid_list = new List<string>();
			// The server's product IDs become the store product list, so only items the server
			// lists can be sold.
			foreach(var data in gameserver_response_.reamanadaites)
			{
				l_productid_list.Add(data.productId);
			}
			Debug.Log("iap initialize.");
			// Called as base.Initialize, since this class defines no Initialize of its own with
			// these parameters.
			base.Initialize(kPublicKey, l_productid_list);
		}
		/// <summary>
		/// IAPでの商品購入成功の通信
		/// </summary>
		/// <param name="in_product"></param>
		private System.Collections.IEnumerator _purchaseSuccess(Product in_product)
		{
			WebClient.API.shopRaremanaditeBuyAPI	l_api	= new WebClient.API.shopRaremanaditeBuyAPI();

			while(true)
			{
				int l_connect		= 0;
				l_api.success_handler = (in_response) =>
				{
					l_connect = 1;
				};
				l_api.failure_handler = (in_response) =>
				{
					GameSystem.instance.error_window.Open(in_response, false, false, (bool l_bool)=>
					{
						GameSystem.instance.cri_manager.PlaySE("common_se", "next");
						l_connect		=	2;
					});
				};
				Debug.Log("in_product.receipt:" + in_product.receipt);
				// The receipt is sent on every retry until the server reports success.
				l_api.Request(in_product.receipt);
				yield return new WaitWhile(()=>
				{
					return l_connect == 0;
				});
				if(l_connect == 2)
				{
					continue;
				}
				break;
			}
			// Confirmation happens only after the server accepted the receipt; until then the
			// store purchase stays pending.
			PurchaseComplate(in_product);
			//開いた結果、アイテムの配布を許可してます
			StartCoroutine(_popupWindow("購入しました", () =>
			{
				//OK音を再生
				GameSystem.instance.cri_manager.PlaySE("common_se", "next");
				// Checked here because the callback is null when no selection set it, or when it
				// was already cleared.
				if (select_item_result_callback_ != null)
				{
					select_item_result_callback_.Invoke(in_product);
				}
				select_item_result_callback_ = null;
			}));
		}
		/// <summary>
		/// 完了ウィンドウのポップ
		/// </summary>
		/// <param name="in_title"></param>
		/// <param name="in_push"></param>
		private System.Collections.IEnumerator _popupWindow(string in_title, Action in_push)
		{
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> l_button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			bool l_end = false;
			// The OK action runs before l_end is set, so the coroutine ends only after the
			// caller's action has finished.
			l_button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
			{
				in_push();
				l_end = true;
			}));
			GameSystem.instance.common_popup_window.Open(in_title, l_button_list);
			yield return new WaitWhile(() => { return !l_end; });
		}
	}
}
