/*
 * Drives the gift box's server requests as a state machine with three states: fetch gift list,
 * fetch gift history, and receive one gift. Each public entry shows the loading object, stores the
 * caller's callback and switches state. The entered state sends its API request and, on success,
 * stores the response on the machine and invokes the callback. On failure it hides the loading
 * indicator, re-enables input and opens the error window, which returns to the home menu when
 * closed. A receive failure with code 2001 calls the time-out callback instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient.API;
using WebClient.Struct;

/// <summary>
/// ギフトボックスの状態
/// 一覧→ボタン選択→その選択したコンテンツのみの出力
/// 各場面に遷移した場合に画像出力
/// </summary>
public class GiftStateControl : StateMachineBase<GiftStateControl>
{
	[SerializeField]
	private GameObject loadingObject;

	/// <summary>
	/// Shared by GetData and GetHistoryData, so the most recent request's callback gets the result.
	/// </summary>
	private System.Action<List<GiftItem>> nextAction;

	private System.Action timeAction;

	private System.Action<GiftReceiveData> receiveAction;


	List<GiftItem> giftItemList;

	List<GiftItem> giftItemHistoryList;

	GiftReceiveData giftReceive;

	/// <summary>
	/// Must be set before entering GiftReceive, whose OnEnter reads it for the request.
	/// </summary>
	int giftId;


	protected override void Start()
	{		
	}

	public void GetData( Action<List<GiftItem>> action ) {
		loadingObject.SetActive( true );
		nextAction = action;
		SetState<GiftList>();
	}

	public void GetHistoryData(Action<List<GiftItem>> action) {
		loadingObject.SetActive( true );
		nextAction = action;
		SetState<GiftHistory>();
	}


	/// <summary>
	/// Fields are stored before SetState because the state's OnEnter sends the request right away
	/// using giftId.
	/// </summary>
	public void ItemAcquisition(Action<GiftReceiveData> action, Action timeOut, int id)
	{
		loadingObject.SetActive( true );
		giftId = id;
		timeAction = timeOut;
		receiveAction = action;
		SetState<GiftReceive>();
	}

	/// <summary>
	/// Each End method assumes its callback was stored by the matching public method; a null
	/// callback would throw.
	/// </summary>
	private void EndAction(){
		nextAction( giftItemList );
	}

	private void EndHistoryAction(){
		nextAction( giftItemHistoryList );
	}

	private void EndReceiveAction(){
		receiveAction (giftReceive );
	}

	/// <summary>
	/// ギフト履歴を受け取る
	/// </summary>
	public class GiftHistory : StateBase<GiftStateControl>
	{

		//サーバー値取得
		giftHistoryAPI gift_History_Data = new giftHistoryAPI();

		/// <summary>
		/// Handlers are assigned before Request so a response always reaches this state's methods.
		/// </summary>
		public override void OnEnter()
		{
			GameSystem.instance.loading_indicator.SetActive( true );
			gift_History_Data.success_handler = Success;
			gift_History_Data.failure_handler = Error;
			gift_History_Data.Request();
		}

		private void Success( giftHistoryRespons responce ) {
			GameSystem.instance.loading_indicator.SetActive( false );
			// The list is stored on the machine before EndHistoryAction hands it to the caller.
			state_machine_.giftItemHistoryList = responce.responce.gifts;
			state_machine_.loadingObject.SetActive( false );
			
			state_machine_.EndHistoryAction();
		}

		private void Error( ErrorClass responce ) {
			GameSystem.instance.loading_indicator.SetActive( false );

			state_machine_.loadingObject.SetActive(false);
			
			//APIエラー
			GameSystem.instance.loading_indicator.SetActive( false );
			// Input is re-enabled on failure so the user can dismiss the error window.
			GameSystem.instance.input_service.isInputEnable = true;
			
			// エラー表示
			GameSystem.instance.error_window.Open( responce, false, true, ErrorState );
		}

		/// <summary>
		/// Whatever the dialog result, closing the error leaves the gift box for the home menu.
		/// </summary>
		private void ErrorState( bool result )
		{
			GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
		}
	}

	/// <summary>
	/// ギフトを受け取る
	/// </summary>
	public class GiftList : StateBase<GiftStateControl>
	{
		
		//サーバー値取得
		giftListAPI gift_Data = new giftListAPI();
		
		public override void OnEnter()
		{
			GameSystem.instance.loading_indicator.SetActive( true );
			gift_Data.success_handler = Success;
			gift_Data.failure_handler = Error;
			gift_Data.Request();
		}
		
		private void Success( giftListRespons responce ) {
			GameSystem.instance.loading_indicator.SetActive( false );
			// Same flow as the history state, but fills giftItemList and finishes through
			// EndAction.
			state_machine_.giftItemList = responce.responce.gifts;
				
			state_machine_.loadingObject.SetActive( false );
			state_machine_.EndAction();
		}
		
		private void Error( ErrorClass responce ) {
			GameSystem.instance.loading_indicator.SetActive( false );

			state_machine_.loadingObject.SetActive(false);
			
			//APIエラー
			GameSystem.instance.loading_indicator.SetActive( false );
			GameSystem.instance.input_service.isInputEnable = true;
			
			// エラー表示
			GameSystem.instance.error_window.Open( responce, false, true, ErrorState );
		}
		
		private void ErrorState( bool result )
		{
			GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
		}
	}


	/// <summary>
	/// ギフトを受け取る
	/// </summary>
	public class GiftReceive : StateBase<GiftStateControl>
	{

		/// <summary>
		/// Failure code that skips the error window and calls the caller's time-out callback.
		/// </summary>
		private const int TIMEUP_RESPONCE_CODE = 2001;
		
		//サーバー値取得
		giftReceiveAPI gift_Receive_Data = new giftReceiveAPI();
		
		public override void OnEnter()
		{
			GameSystem.instance.loading_indicator.SetActive( true );
			gift_Receive_Data.success_handler = Success;
			gift_Receive_Data.failure_handler = Error;
			gift_Receive_Data.Request(state_machine_.giftId);
		}
		
		private void Success( giftReceiveRespons responce ) {
			GameSystem.instance.loading_indicator.SetActive( false );

			// A new GiftReceiveData is built on each success, combining the returned gifts and
			// receive details for the callback.
			state_machine_.giftReceive = new GiftReceiveData();

			state_machine_.giftReceive.giftItemDatas = responce.responce.gifts;
			state_machine_.giftReceive.receiveDatas = responce.responce.receive;

			state_machine_.loadingObject.SetActive( false );	
			state_machine_.EndReceiveAction();
		}
		
		private void Error( ErrorClass responce ) {
			GameSystem.instance.loading_indicator.SetActive( false );

			//APIエラー
			GameSystem.instance.loading_indicator.SetActive( false );
			GameSystem.instance.input_service.isInputEnable = true;

			state_machine_.loadingObject.SetActive(false);

			// Only this code goes to timeAction; any other failure shows the error window, then
			// returns to the home menu.
			if (responce.code == TIMEUP_RESPONCE_CODE) {
				state_machine_.timeAction();
			} else {
				// エラー表示
				GameSystem.instance.error_window.Open( responce, false, true, ErrorState );
			}
		}
		
		private void ErrorState( bool result )
		{
			GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
		}
	}
}
