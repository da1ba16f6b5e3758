/*
 * Takes store purchases made through IapFacadApp and reports each receipt to the game server
 * before finishing the purchase in the store. StartService passes the product IDs to
 * iap_.Initialize, with OnInitialize, OnPurchase and OnProduct as the callbacks. On iPhone a
 * purchase goes straight to StartPurchaseAPI; on other platforms it is pushed onto purchase_list_,
 * and Update pops one whenever no server step is running. PurchaseAPIInner sends the receipt
 * through shopRaremanaditeBuyAPI and resends it after each error window until it succeeds or gets
 * error code 1206; SucceedPurchaseAPI then finishes the product and calls the purchase callback.
 * is_purchase_ holds back further work until the queue is empty or StartQueuePurchase is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace iap{
public class IapService : MonoBehaviour {
	#region ファイル保存ファイル名
	private const string kFileName = "M4gtqrsucEGd";
	#endregion

	#region インスペクター
	[SerializeField] private IapFacadApp iap_ = null;
	#endregion

	#region メンバ変数
	/// <summary>
	/// The first non-null product list from initialization; OnProduct rebuilds the ID list from it
	/// when initialization has to be repeated.
	/// </summary>
	private List<Product> product_list_ = new List<Product>();
	/// <summary>
	/// Purchases waiting for the server step on platforms other than iPhone; because this is a
	/// stack, the newest purchase is sent first.
	/// </summary>
	private Stack<Product> purchase_list_ = new Stack<Product>();
	/// <summary>
	/// Product whose receipt PurchaseAPIInner sends; it is set by Select, by OnPurchase on iPhone
	/// or by Update, and it is cleared after each server step.
	/// </summary>
	private Product select_product_ = null;
	/// <summary>
	/// Set when the server step ends through error code 1206, so the purchase callback receives
	/// null instead of the product.
	/// </summary>
	private bool is_register_ = false;
	private bool is_restore_ = false;
	private bool is_init_ = false;
	/// <summary>
	/// Set by a failed purchase; the next PurchaseAPIInner run clears it and stops before
	/// contacting the server.
	/// </summary>
	private bool is_failed_ = false;
	private Action<List<Product>,bool> init_callback_ = null;
	private Action<Product,bool> purchase_callback_ = null;
	private PurchaseFailureReason failure_reason_ = PurchaseFailureReason.Unknown;
	/// <summary>
	/// True while a server step is running or waiting to be released; Update does not pop while it
	/// is set.
	/// </summary>
	private bool is_purchase_ = false;
	private WaitForSeconds wait_ = new WaitForSeconds(0.5f);
	[SerializeField] private GameObject mask_ = null;
	#endregion
	#region プロパティ
	/// <summary>
	/// True when no queued purchase is left, which is the only case where the coroutine releases
	/// is_purchase_ by itself.
	/// </summary>
	public bool end_purchase { get { return purchase_list_.Count == 0; } }
	#endregion
	#region setter / setter

	/// <summary>
	/// アルファマスク設定
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	public void SetAlphaMask( GameObject obj ){ mask_ = obj; }

	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="in_product_id_list">商品IDリスト</param>
	/// <param name="callback">コールバック</param>
	public void StartService( List<string> in_product_id_list ,System.Action<List<Product>,bool> callback){
		init_callback_ = callback;
		SucceedGetProductList( in_product_id_list );
	}

	/// <summary>
	/// purchase コール設定
	/// </summary>
	/// <param name="purchase_callback">購入の結果</param>
	public void SetPurchaseCallback( System.Action<Product,bool> purchase_callback ){ purchase_callback_ = purchase_callback; }

	/// <summary>
	/// 商品選択
	/// </summary>
	/// <param name="product">商品</param>
	public bool Select(Product product){ failure_reason_ = PurchaseFailureReason.Unknown; select_product_ = product; return iap_.Select(product); }

	/// <summary>
	/// キューに積まれた購入処理を再開
	/// </summary>
	public void StartQueuePurchase( ){ is_purchase_ = false; }

	/// <summary>
	/// 強制失敗を終了
	/// </summary>
	public void EndPurchaseFailed( ){ is_failed_ = false; }
	#endregion
	/// <summary>
	/// 失敗の理由を返す
	/// </summary>
	/// <returns>失敗の理由</returns>
	public PurchaseFailureReason GetPurchaseFailureReason(){
		PurchaseFailureReason ret = PurchaseFailureReason.Unknown;
		// After a successful init this reports the last purchase failure. Otherwise it translates
		// the init failure: only PurchasingUnavailable maps to its own value, and every other case
		// gives Unknown.
		if( is_init_ == true ){
			Debug.Log( "PurchaseFailureReason : Init Success" );
			ret = failure_reason_;
		} else {
			var err = iap_.init_failure_reason;
			switch(err){
				case InitializationFailureReason.PurchasingUnavailable:        //デバイス側でApp内課金が制限されています。
					ret = PurchaseFailureReason.PurchasingUnavailable;
					break;
				case InitializationFailureReason.AppNotKnown:				  //ストア側でアプリが認識されていません。
					break;
				case InitializationFailureReason.NoProductsAvailable:          //ストアAPI側から、利用可能なアイテムが0または空ですと返ってきています。
					ret = PurchaseFailureReason.Unknown;
					break;
				default:
					ret = PurchaseFailureReason.Unknown;
					break;
			}
		}
		return ret;
	}

	/// <summary>
	/// 取得した商品リストから各種オブジェクトにリストを登録する
	/// </summary>
	/// <param name="in_product_id_list">商品リスト</param>
	private void SucceedGetProductList( List<string> in_product_id_list ){
		// A new list is passed, so iap_ holds a list separate from the caller's.
		var tmp_product_id_list = new List<string>( in_product_id_list );
		iap_.Initialize( tmp_product_id_list , OnInitialize, OnPurchase, OnProduct );
	}

	/// <summary>
	/// アプリ側で実装初期化完了
	/// </summary>
	/// <param name="in_product_list">商品情報リスト</param>
	/// <param name="is_restore">購入中フラグ</param>
	/// <param name="in_product">商品情報</param>
	private void OnInitialize( List<Product> in_product_list, bool is_restore, Product in_product ){
		Debug.Log( "OnInitialize-------------- " + ( in_product_list != null ) );
		Debug.Log( "is_restore-------------- " + is_restore );
		// Only the first non-null product list is stored. Later calls, such as the one after
		// OnProduct's retry, keep that list and only reach OnFinish.
		if( in_product_list != null && is_init_ == false ){
			is_init_ = true;
			product_list_ = in_product_list;
			is_restore_ = is_restore;
			// On iPhone a purchase left pending at start is sent to the server at once.
			// PurchaseAPIInner shows the resume popup first because is_restore_ is set.
			if( is_restore == true && Application.platform == RuntimePlatform.IPhonePlayer ){
				StartPurchaseAPI();
			}
		}
		// Uses the stored flag, not the argument, so a later call reports what the first init
		// recorded.
		OnFinish( is_restore_ );
	}

	/// <summary>終了処理を行う</summary>
	/// <param name="is_restore">購入中フラグ</param>
	private void OnFinish( bool is_restore ){
		// The init callback fires at most once and is then cleared.
		if( init_callback_ != null ){
			init_callback_( product_list_, is_restore );
			init_callback_ = null;
		}
	}

	/// <summary>
	/// app側で購入が完了
	/// </summary>
	/// <param name="in_product">商品情報</param>
	/// <param name="in_failure_description">失敗の理由</param>
	private void OnPurchase( Product in_product, PurchaseFailureReason in_failure_description ){
		failure_reason_ = in_failure_description;
		// A null product means the purchase failed. is_failed_ makes a server step that is still
		// in its 0.5 s wait quit instead of sending a receipt.
		if( in_product == null ){
			is_failed_ = true;
			bool has_receipt = false;
			Debug.Log( "OnPurchaseFailed -------------- " + in_failure_description );
			switch( in_failure_description ){
				case PurchaseFailureReason.PurchasingUnavailable: //課金が利用できない
					break;
				case PurchaseFailureReason.UserCancelled:	  //ユーザーによるキャンセル
					// Only a user cancel sets the callback's second argument to true.
					has_receipt = true;
					break;
				case PurchaseFailureReason.ExistingPurchasePending:   //処理中の購入がある
					// A pending earlier purchase is completed in the store, using the product last
					// passed to Select.
					iap_.Complete(select_product_);
					break;
				case PurchaseFailureReason.PaymentDeclined:	//支払いが拒否された
					break;
				case PurchaseFailureReason.Unknown:			  //状態不明
					break;
			}
			if( purchase_callback_ != null ){
				purchase_callback_( null,has_receipt );
			}
		} else {
			Debug.Log( "OnPurchase --------------" );
			// iPhone completes the store purchase before the server step. Other platforms queue
			// the purchase and complete it in SucceedPurchaseAPI only after the server accepts it.
			if( Application.platform == RuntimePlatform.IPhonePlayer ){
				select_product_ = in_product;
				iap_.Complete(select_product_);
				StartPurchaseAPI();
			} else {
				purchase_list_.Push(in_product);
			}
		}
	}

	/// <summary>
	/// キューに積まれた購入を順に処理する.
	/// </summary>
	private void Update(){
		// At most one queued product is popped per frame, and only when no server step holds
		// is_purchase_.
		if( is_purchase_ == true ){ return; }
		if( end_purchase == true ){ return; }
		select_product_ = purchase_list_.Pop();
		StartPurchaseAPI();
	}

	/// <summary>
	/// アプリ起動時の処理完了
	/// </summary>
	/// <param name="is_success"></param>
	private void OnProduct( bool is_success ){
		Debug.Log( "OnProduct ------ " + is_success );
		// On success the server step runs with the current select_product_. On failure
		// initialization is repeated with the IDs of the stored product list, which is empty if
		// init never succeeded.
		if( is_success == true ){
			//手元の情報で起動できた
			StartPurchaseAPI();
		} else {
			//起動できなかった
			var id_list = new List<string>();
			for( int i = 0 ; i < product_list_.Count ; i ++ ){
				id_list.Add(product_list_[i].definition.id);
			}
			SucceedGetProductList( id_list );

		}
	}

	/// <summary>
	/// 購入完了APIを発行する
	/// </summary>
	private void StartPurchaseAPI(){
		// Set before the coroutine starts, so Update cannot pop another product in the same frame.
		is_purchase_ = true;
		StartCoroutine(PurchaseAPIInner());
	}

	private IEnumerator PurchaseAPIInner(){
		yield return wait_;
		// A failure reported during the 0.5 s wait ends this run without a server call;
		// is_purchase_ is freed only if the queue is already empty.
		if( is_failed_ == true ){
			is_failed_ = false;
			if( end_purchase == true ){
				is_restore_ = false;
				is_purchase_ = false;
			}
			is_register_ = false;
			select_product_ = null;
			yield break;
		}
		bool is_show_popup = false;
		// In restore mode every product shows the resume popup before sending, and the mode ends
		// once the queue is empty.
		if( is_restore_ == true ){
			if( end_purchase == true ){
				is_restore_ = false;
			}
			mask_.SetActive(true);
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.input_service.isInputEnable = true;
			is_show_popup = true;
			var l_button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			l_button_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, ()=>
			{
			    GameSystem.instance.input_service.isInputEnable = false;
				is_show_popup = false;
			}));
			GameSystem.instance.common_popup_window.Open("前回、途中で終了した購入処理を再開します。", l_button_list);
		}
		// Waits frame by frame until the popup's OK handler clears the flag.
		while( is_show_popup == true ){ yield return null; }

		var l_api = new WebClient.API.shopRaremanaditeBuyAPI();
		int l_connect = 0;
		string receipt = string.Empty;
		// The receipt is read once and resent unchanged on every retry.
		receipt = select_product_.receipt;
		Debug.Log("in_product.receipt:" + receipt);

		// l_connect is 0 while waiting, 1 when done, and 2 when the error window was closed and
		// the request must be sent again.
		while(true){
			l_connect = 0;
			mask_.SetActive(true);
			GameSystem.instance.input_service.isInputEnable = false;
			GameSystem.instance.loading_indicator.SetActive(true);

			l_api.success_handler = (WebClient.API.shopRaremanaditeBuyResponse in_response) =>
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				l_connect = 1;
			};

			l_api.failure_handler = (WebClient.API.ErrorClass in_response) =>
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(in_response, false, false,
					(bool in_result) =>
					{
						GameSystem.instance.input_service.isInputEnable = false;
						l_connect = 2;
						// After the error window closes, code 1206 ends the loop as if it had
						// succeeded, but it also sets is_register_.
						if( in_response.code == 1206 ){ 
							is_register_ = true;
							l_connect = 1;
						}
					}
				);
			};

			l_api.Request(receipt);

			yield return new WaitWhile(()=>{return l_connect == 0;});
			if( l_connect == 1 ){ break; }
		}
		yield return null;


		SucceedPurchaseAPI();
	}

	private void SucceedPurchaseAPI(){
		Debug.Log( "購入が完了しました." );
		// On iPhone the store purchase was already completed in OnPurchase, so only the saved
		// receipt is cleared; elsewhere the product is completed now.
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			iap_.SaveReceipt( string.Empty, string.Empty );
		} else {
			iap_.Complete(select_product_);
		}

		if( end_purchase == true ){
			is_purchase_ = false;
		}
		if( purchase_callback_ != null ){
			// Passes the product unless the 1206 path was taken; the second argument is always
			// false here.
			purchase_callback_( ( is_register_ == false )? select_product_ : null,false );
		}
		is_register_ = false;
		select_product_ = null;
	}
}
}
