/*
 * Runs the costume-change screen of the partner detail view as a state machine of nested states.
 * Entry loads the character's costume list from the server. The init state then binds the buttons
 * and reads the worn costume, and the display state fills the grid. Dropping a costume previews it
 * on the model, plays a reaction script, and reloads the list back into the display state. Only
 * the OK or look-up button sends the change to the server, while Back restores the old costume
 * locally. The outer fields hold the data shared by all nested states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Common;
using WebClient.API;
using WebClient.Struct;
using WebClient;

namespace CostumeChange
{
	public class CostumeChangeState : SubStateMachineBase<CostumeChangeState, PartnerDetail>
	{
		[SerializeField]
		private GameObject		_GridList;		// プレゼントの管理
		[SerializeField]
		private GameObject		_SortButton;	//	ソートボタン
		[SerializeField]
		private GameObject		_OKButton;		//	OKボタン
		[SerializeField]
		private GameObject _NextSceneButton;
		[SerializeField]
		private GameObject _BackButton;			//	ぶっくぼたん
		[SerializeField]
		private GameObject _ScrollView;
		[SerializeField]
		private GameObject _DiscriptionWindow;
		[SerializeField]
		private GameObject _LoadingObj;

		[SerializeField]
		private UILabel _NumLabel;

		[SerializeField]
		private Transform _TalkWindow;

		[SerializeField]
		private GameObject _ResultCheckWindow;

		/// <summary>
		/// Shared by the states: the load state replaces it with the server response, and the
		/// display state shows it.
		/// </summary>
		List<CostumeChangeData> _CostumeChangeData = new List<CostumeChangeData>();

		/// <summary>
		/// Costume currently previewed; this is the ID sent to the server on OK.
		/// </summary>
		int l_costumeId;
		/// <summary>
		/// Costume worn on entry. Back restores it, and OK is enabled only while it differs from
		/// l_costumeId.
		/// </summary>
		int l_oldCostumeId;
		/// <summary>
		/// Set after the first drop of a differing costume. Later list reloads then go straight to
		/// the display state, skipping the init state, which would reset both costume IDs and
		/// disable OK.
		/// </summary>
		bool is_gotoDispInit;

		//--------------------
		public	override void	Show( ){
			base.Show( );
		}

		//--------------------
		public	override void	Hide( ){
			base.Hide( );
		}

		//--------------------
		protected	override void	Initialize( ){
			Debug.Log("CostumeChangeState Start");

			// Reset on every entry, so the first list load after opening runs the init state.
			is_gotoDispInit = false;

			main_state_machine_.CenterStandingCharacter();
			// The list load comes first; every other state follows from its success handler.
			SetState<CostumeChangeApiLoadState>();

			base.Initialize( );
		}

		//--------------------
		protected	override void	Start( ){
			base.Start( );
		}

		//--------------------
		protected	override void	Update( ){
			base.Update( );
		}

		//--------------------
		protected	override void	OnDestroy( ){
			base.OnDestroy( );
		}

		/// <summary>
		/// showUI and hideUI drive the same four parts through their MenuUIBase; the next-scene
		/// button is not among them.
		/// </summary>
		private void showUI()
		{
			_GridList.GetComponent<MenuUIBase>().showUI(null);
			_SortButton.GetComponent<MenuUIBase>().showUI(null);
			_BackButton.GetComponent<MenuUIBase>().showUI(null);
			_OKButton.GetComponent<MenuUIBase>().showUI(null);
		}

		private void hideUI()
		{
			_GridList.GetComponent<MenuUIBase>().hideUI(null);
			_SortButton.GetComponent<MenuUIBase>().hideUI(null);
			_BackButton.GetComponent<MenuUIBase>().hideUI(null);
			_OKButton.GetComponent<MenuUIBase>().hideUI(null);
		}

		/// <summary>
		/// Builds a costume list from a fixed table keyed by character ID. A character ID not in
		/// the switch leaves the list empty.
		/// </summary>
		private void DataLoad(int charaId)
		{
			CostumeChangeData data = new CostumeChangeData();

			_CostumeChangeData.Clear();

			switch( charaId ) { 
				case 0:
					data.costumeId = 3;
					_CostumeChangeData.Add(data);
					data = new CostumeChangeData();
					data.costumeId = 4;
					_CostumeChangeData.Add(data);
					break;
				case 1:
					data.costumeId = 12;
					_CostumeChangeData.Add(data);
					break;
				case 2:
					data.costumeId = 1;
					_CostumeChangeData.Add(data);
					break;
				case 3:
					data.costumeId = 5;
					_CostumeChangeData.Add(data);
					data = new CostumeChangeData();
					data.costumeId = 7;
					_CostumeChangeData.Add(data);
					break;
				case 6:
					data.costumeId = 11;
					_CostumeChangeData.Add(data);
					break;
				case 7:
					data.costumeId = 2;
					_CostumeChangeData.Add(data);
					break;
				case 16:
					data.costumeId = 10;
					_CostumeChangeData.Add(data);
					break;
			}
		}

		/// <summary>
		/// Blocks or unblocks OK, look-up and Back together, e.g. while a change request is pending
		/// and after leaving the screen.
		/// </summary>
		private void SetButtonEnable( bool in_flag )
		{
			_OKButton.GetComponent<UIButton>().isEnabled = in_flag;
			_NextSceneButton.GetComponent<UIButton>().isEnabled = in_flag;
			_BackButton.GetComponent<UIButton>().isEnabled = in_flag;
		}

		string	DebugModelData(int costumeId)
		{
			string[] p_modelStr = new string[]{	"ch_ayato_seifuku_00_body",
												"ch_claudia_seifuku_00_body",
												"ch_irene_seifuku_00_body",
												"ch_julis_seifuku_00_body",
												"ch_julis_swimwear_00_body",
												"ch_kirin_seifuku_00_body",
												"ch_kirin_seifuku_00_light_body",
												"ch_kirin_Bt_future_C_00_body",
												"ch_lester_seifuku_00_body",
												"ch_randy_seifuku_00_body",
												"ch_reiciel_seifuku_00_body",
												"ch_RMC_seifuku_00_body",
												"ch_saya_seifuku_00_body",
												"ch_syujinkou_seifuku_00_body",
											};
			// Indexes the fixed 14-entry table directly, so costumeId must be 0 to 13 or the
			// lookup throws.
			return p_modelStr[costumeId];
		}

		/// <summary>
		/// Fetches the costume list for the current character, then picks the next state from
		/// is_gotoDispInit.
		/// </summary>
		public class CostumeChangeApiLoadState : SubStateBase<CostumeChangeState, PartnerDetail>
		{
			costumeChangeListAPI _API = new costumeChangeListAPI ();

			public CostumeChangeApiLoadState ()
			{
			}

			public override void OnEnter ()
			{
				Debug.Log ("CostumeChangeApiLoadState OnEnter");
				_API.success_handler = Success;
				_API.failure_handler = Error;
				
				_API.Request(state_machine_.main_state_machine_.GetCharacterId());

				// The local loading object stays visible until Success hides it.
				state_machine_._LoadingObj.SetActive( true );

				base.OnEnter ();
			}

			public override void OnExit ()
			{
				Debug.Log ("CostumeChangeApiLoadState OnExit");
				base.OnExit ();
			}

			void Success (WebClient.API.costumeChangeListRespons responce)
			{
				// The list is replaced, not merged, so the grid shows exactly the latest server
				// list.
				state_machine_._CostumeChangeData = responce.costumeList;
				Debug.Log(responce.costumeList);

				if(state_machine_._LoadingObj != null) {
					state_machine_._LoadingObj.SetActive(false);
				}

				if( state_machine_.is_gotoDispInit ) {
					state_machine_.SetState<CostumeChangeDispState>();
				} else {
					state_machine_.SetState<CostumeChangeInitState>();
				}
				
			}

			/// <summary>
			/// On failure, the shared loading indicator is hidden and input is re-enabled before
			/// the error window opens.
			/// </summary>
			void Error (ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
			}

			/// <summary>
			/// A retry re-enters this state and sends the request again; declining leaves for the
			/// home menu.
			/// </summary>
			void ErrorState (bool result)
			{
				if (result)
				{
					state_machine_.SetState<CostumeChangeApiLoadState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
				}
			}
		}

		public class CostumeChangeDispState : SubStateBase<CostumeChangeState, PartnerDetail>
		{
			public CostumeChangeDispState()
			{

			}


			public override void OnEnter()
			{
				Debug.Log("CostumeChangeDispState OnEnter");

				// Rebuilds the grid from the shared list together with l_costumeId. The count
				// label falls back to 0 when the list is null.
				GameObject obj = state_machine_._GridList.GetComponent<PresentGridTop>().CostumeChangeDataCreate(state_machine_._CostumeChangeData, state_machine_.l_costumeId);

				if( state_machine_._CostumeChangeData != null ) {
					state_machine_._NumLabel.text = state_machine_._CostumeChangeData.Count.ToString();
				} else {
					state_machine_._NumLabel.text = "0";
				}

				base.OnEnter();
			}

			public override void OnUpdate()
			{
				// Polled each frame: once the description window reports it has ended, it is
				// closed and the scroll view's panel depth is set back to 3.
				if( state_machine_._DiscriptionWindow.GetComponent<DiscriptionWindow>().isEndCheck() ) {
					state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
					state_machine_._DiscriptionWindow.SetActive(false);
				}

				// A drop onto the costume slot is what moves this state on to the reaction script.
				if( state_machine_._GridList.GetComponent<PresentGridTop>().GetDropState() == PresentGridTop.PresentDrop.CostumeChange ) {
					CostumeChangeData dat = state_machine_._GridList.GetComponent<PresentGridTop>().GetDropCostumeChangeData();

					state_machine_.l_costumeId = dat.costumeId;

					// Dropping the worn costume again disables OK but leaves is_gotoDispInit as it
					// was.
					if(state_machine_.l_costumeId != state_machine_.l_oldCostumeId ) {
						state_machine_._OKButton.GetComponent<UIButton>().isEnabled = true;	//	決定ボタンを押せるように
						state_machine_.is_gotoDispInit = true;
					} else {
						state_machine_._OKButton.GetComponent<UIButton>().isEnabled = false;
					}

					// The preview only swaps the local body model, named ch_ + modelBody + _body;
					// nothing reaches the server until OK.
					state_machine_.SetState<CostumeChangeScriptLoadState>();

					MasterCharacterCostumes masterCharacterCostumes = GameSystem.instance.master_data_service.masterCharacterCostumes;
					string modelBodyStr = masterCharacterCostumes[dat.costumeId].modelBody;
					state_machine_.main_state_machine_._CharaDetailModel.ChangeBody("ch_" + modelBodyStr + "_body");
				}

				base.OnUpdate();
			}

			/// <summary>
			/// Leaving the display state always hides the menu parts; the script state shows them
			/// again when it exits.
			/// </summary>
			public override void OnExit()
			{
				Debug.Log("CostumeChangeDispState OnExit");
				state_machine_.hideUI();
				base.OnExit();
			}
		}

		/// <summary>
		/// Runs after a list load while no differing costume has been dropped: it binds the
		/// buttons, records the worn costume and hands over to the display state.
		/// </summary>
		public class CostumeChangeInitState : SubStateBase<CostumeChangeState, PartnerDetail>
		{
			/// <summary>
			/// Chooses where a successful change leads: the look-up view when true, the character
			/// detail otherwise.
			/// </summary>
			bool isLookUp;

			public CostumeChangeInitState()
			{

			}

			costumeChangeChangeAPI _API = new costumeChangeChangeAPI();

			public override void OnEnter()
			{
				Debug.Log("CostumeChangeInitState OnEnter");

				// EventDelegate.Set replaces earlier handlers, so re-entering does not stack click
				// handlers.
				EventDelegate.Set(state_machine_._OKButton.GetComponent<UIButton>().onClick, OnClickOK);
				EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick, GotoDetail);
				EventDelegate.Set(state_machine_._NextSceneButton.GetComponent<UIButton>().onClick, NextLookUpMode);

				state_machine_.SetButtonEnable( true );

				// OK starts disabled because nothing differs from the worn costume yet.
				state_machine_._OKButton.GetComponent<UIButton>().isEnabled = false;

				state_machine_._GridList.GetComponent<PresentGridTop>().CreatePoolData();

				state_machine_.main_state_machine_.ViewControllerEnable(false);

				// Reads the worn costume from the first character entry with the current ID, so
				// that entry must exist or indexing [0] throws. Both IDs start equal.
				state_machine_.l_costumeId = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].costumeId;
				state_machine_.l_oldCostumeId = state_machine_.l_costumeId;

				state_machine_.SetState<CostumeChangeDispState>();

				base.OnEnter();
			}

			public override void OnExit()
			{
				Debug.Log("CostumeChangeInitState OnExit");
				// Leaving for the display state brings the menu parts in.
				state_machine_.showUI();
				base.OnExit();
			}

			private void GotoDetail()
			{
				// Back with a changed preview asks for confirmation first. Only OK restores the
				// old body model and costume ID and returns to the detail view; Cancel just closes
				// the dialog and keeps this screen.
				if(state_machine_.l_oldCostumeId != state_machine_.l_costumeId)
				{
					//	元々の服と違う場合だけ警告メッセージだす

					state_machine_._ResultCheckWindow.SetActive( true );
					state_machine_._ResultCheckWindow.GetComponent<ResultCheckWindow>().Show( () => { 

							MasterCharacterCostumes masterCharacterCostumes = GameSystem.instance.master_data_service.masterCharacterCostumes;
							string modelBodyStr = masterCharacterCostumes[state_machine_.l_oldCostumeId].modelBody;
							state_machine_.main_state_machine_._CharaDetailModel.ChangeBody("ch_" + modelBodyStr + "_body");

							state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].costumeId = state_machine_.l_oldCostumeId;

							state_machine_.hideUI();

							state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
							state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().Show();

							state_machine_._GridList.GetComponent<PresentGridTop>().DestoryPoolData();
							state_machine_._ResultCheckWindow.SetActive( false );
							state_machine_.Hide();
							state_machine_.SetButtonEnable( false );

						} );
				}
				else
				{	
					//	やっぱり変えん場合の処理

					state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].costumeId = state_machine_.l_oldCostumeId;
					state_machine_.main_state_machine_.BackSE();
					state_machine_.hideUI();

					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().Show();

					state_machine_._GridList.GetComponent<PresentGridTop>().DestoryPoolData();
					state_machine_.Hide();
					state_machine_.SetButtonEnable( false );
				}
			}

			/// <summary>
			/// Sends the same request as OK, but the flag routes a successful response to the
			/// look-up view.
			/// </summary>
			void NextLookUpMode()
			{
				state_machine_.main_state_machine_.SelectSE();
				
				isLookUp = true;

				OnClickOK();
			}

			void OnClickOK ()
			{
				state_machine_.main_state_machine_.SelectSE();
				
				_API.success_handler = Success;
				_API.failure_handler = Error;
				
				// Sends the previewed costume for the current character. The buttons stay disabled
				// while the request is pending and are not re-enabled on success.
				_API.Request(
					  state_machine_.main_state_machine_.GetCharacterId()
					, state_machine_.l_costumeId
				);

				state_machine_.SetButtonEnable( false );
			}
			
			void Success (WebClient.API.costumeChangeChangeRespons responce)
			{
				// The server has accepted the change, so only now is the local character data
				// given the new costume ID.
				if(state_machine_._LoadingObj != null) {
					state_machine_._LoadingObj.SetActive(false);
				}

				//	相手側のパラメーターの更新
				state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == state_machine_.main_state_machine_.GetCharacterId()).ToArray()[0].costumeId = state_machine_.l_costumeId;

				state_machine_.hideUI();

				// isLookUp picks the destination; both branches then destroy the grid pool and
				// hide this state machine.
				if( isLookUp ) {
					// The view controller that the init state disabled is turned back on only for
					// the look-up view.
					state_machine_.main_state_machine_.ViewControllerEnable( true );
					
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<LookUp.LookUpState>().SetMainStateMachine(state_machine_.main_state_machine_);
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<LookUp.LookUpState>().Show();
				} else {
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().SetMainStateMachine(state_machine_.main_state_machine_);
					state_machine_.main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().Show();
				}

				state_machine_._GridList.GetComponent<PresentGridTop>().DestoryPoolData();
				state_machine_.Hide();
			}
			
			/// <summary>
			/// Handled like the list-load error, but a retry resends the change with the current
			/// l_costumeId instead of re-entering a state.
			/// </summary>
			void Error (WebClient.API.ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
			}

			void ErrorState (bool result)
			{
				if (result)
				{
					_API.success_handler = Success;
					_API.failure_handler = Error;
					
					_API.Request(
						state_machine_.main_state_machine_.GetCharacterId(),
						state_machine_.l_costumeId
						);
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
				}
			}
		}

		/// <summary>
		/// Looks up the reaction script for the previewed costume, loads it, and starts it once
		/// loading is done.
		/// </summary>
		public class CostumeChangeScriptLoadState : SubStateBase<CostumeChangeState, PartnerDetail>
		{
			Adventure.MessageDataLoader _Loader;
			Adventure.MessagePlayer message_player_;

			MasterCharacterCostumes _costumeMaster;
			MasterCharacterReactions _reactionMaster;

			string filename = string.Empty;
			string charaName = string.Empty;
			string l_Key = string.Empty;

			public CostumeChangeScriptLoadState()
			{

			}

			public override void OnEnter()
			{
				_Loader = state_machine_._TalkWindow.GetComponent<Adventure.MessageDataLoader>();
				message_player_ = state_machine_._TalkWindow.GetComponent<Adventure.MessagePlayer>();

				state_machine_.hideUI();

				_costumeMaster = GameSystem.instance.master_data_service.masterCharacterCostumes;
				_reactionMaster = GameSystem.instance.master_data_service.masterCharacterReactions;

				// For the reaction lookup, costume type 0 is treated as type 3.
				int type = _costumeMaster[state_machine_.l_costumeId].type;
				if( type == 0 ) {
					type = 3;
				}
				int charaId = state_machine_.main_state_machine_.GetCharacterId();

				// The key is charaId_type_num with num = 7 + (type - 1) + (charaId - 1) * 12. For
				// example, charaId 2 with type 1 gives 7 + 0 + 12 = 19, key 2_1_19. Type 0 on
				// charaId 1 becomes type 3, giving num 9 and key 1_3_9.
				int num = Mathf.FloorToInt( 7 + (type - 1) + (charaId -1) * 12 );
				l_Key = charaId + "_" + type + "_" + num;

				filename = _reactionMaster[l_Key].message_script;

				Debug.Log(filename);

				// The load completes later; OnUpdate polls is_load and starts playback only then.
				_Loader.load(string.Empty, filename);
			}

			public override void OnUpdate()
			{
				if (_Loader.is_load){
					Adventure.MessageData messageData = _Loader.GetMessageData(filename);
					Adventure.MessagePlayer.Parameter param_t = new Adventure.MessagePlayer.Parameter();
				
					// Manual advance with screen-tap skipping; the 1.5 second wait applies only to
					// auto mode, which is off here.
					param_t.auto_wait_time_ = 1.5f;
					param_t.is_auto_mode_ = false;
					param_t.is_screen_skip_ = true;
				
					param_t.character_list_ = new Dictionary<string, CharaController>();
					param_t.character_list_.Add(charaName, state_machine_.main_state_machine_._CharaDetailModel.CharaCtr);

					state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(_reactionMaster[l_Key].body_state);
					state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(_reactionMaster[l_Key].face_state);

					// Random.Range with ints excludes the upper bound, so dataNum is an index from
					// 0 to Count - 1.
					int dataNum = UnityEngine.Random.Range(0, messageData.param.Count);

					message_player_.Play(messageData, dataNum, param_t);
					
					// The script state waits for the message player to finish.
					state_machine_.SetState<CostumeChangeScriptState>();
				}

				base.OnUpdate();
			}
		}

		public class CostumeChangeScriptState : SubStateBase<CostumeChangeState, PartnerDetail>
		{
			Adventure.MessagePlayer message_player_;

			public CostumeChangeScriptState()
			{
			}

			public override void OnEnter()
			{
				message_player_ = state_machine_._TalkWindow.GetComponent<Adventure.MessagePlayer>();
			}

			public override void OnUpdate()
			{
				// When the message ends, the model goes back to idle and the list is reloaded.
				// With is_gotoDispInit set, the reload lands back in the display state.
				if (message_player_.is_play == false)
				{
					state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle");
					state_machine_.SetState<CostumeChangeApiLoadState>();
				}

				base.OnUpdate();
			}

			/// <summary>
			/// The menu parts hidden while the script played come back here.
			/// </summary>
			public override void OnExit()
			{
				base.OnExit();
				state_machine_.showUI();
			}
		}
	}
}
