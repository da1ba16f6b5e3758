/*
 * Sub-state machine for the character detail screen inside TrainingSelect. Initialize keeps only
 * enabled characters and starts at the check state. If the current character is new, the flag is
 * cleared on the server and locally, and the Adventure scene then plays that character's join
 * script before returning to TrainingSelect. Otherwise Init wires the buttons and finds the
 * character's index, LoadModel loads or reuses the model, and Disp waits for arrow input. Disp
 * steps CharaNo around the list, then goes back to the check for new characters or to LoadModel
 * for others. _characterData and CharaNo are shared by all the nested states.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Adventure;

namespace TrainingSelect_CharaDetail
{
	/// <summary>
	/// キャラクター詳細のステート(メンバー一覧から開く)
	/// 新着のキャラクターは新着を消して加入エピソードを再生し、終わると修業選択のこの画面へ戻る
	/// それ以外はモデルとプロフィールを表示し、矢印でキャラクターを切り替え、じっくり見る(LookUp)へ進める
	/// </summary>
	public class CharaDetailState : Common.SubStateMachineBase<CharaDetailState, TrainingSelect>
	{
		[SerializeField] private ArrowCtrl _Arrow;
		[SerializeField] private BottomProfileCtrl _Profile;
		[SerializeField] private UIButton _LookUpButton;
		[SerializeField] private TrainingSelect_Common.HomeButtonCtrl _Home;
		[SerializeField] private TrainingSelect_Common.BackButtonCtrl _Back;
		[SerializeField] private List<Common.MenuUIBase> _MoveList;

		private List<WebClient.Struct.Character> _characterData;
		private int CharaNo;

		protected override void Initialize()
		{
			// Only characters with enabled == 1 are kept; CharaNo indexes this filtered list, not
			// the full data.
			_characterData = main_state_machine_.GetCharacterData().Where( p => p.enabled == 1 ).ToList();
			SetState<CharaDetailADVCheckState>();
			base.Initialize();
		}

		private void showUI()
		{
			foreach( Common.MenuUIBase ui in _MoveList )
			{
				ui.showUI();
			}
		}

		private void hideUI()
		{
			foreach( Common.MenuUIBase ui in _MoveList )
			{
				ui.hideUI();
			}
			// After the moving UI is hidden, this state machine itself is hidden too.
			Hide();
		}

		private void ButtonColliderEnable( bool flag )
		{
			// Only the look-up and back buttons are toggled; the home button is left alone.
			_LookUpButton.isEnabled = flag;
			_Back.GetButtonCtrl.isEnabled = flag;
		}

		/// <summary>
		/// 新着なら加入エピソードへ、そうでなければ表示
		/// </summary>
		public class CharaDetailADVCheckState : Common.SubStateBase<CharaDetailState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CharaDetailADVCheckState OnEnter" );
				WebClient.Struct.Character data = state_machine_.main_state_machine_.GetCharacterData( state_machine_.main_state_machine_.GetCharacterId() );
				// Here any newFlag other than 0 counts as new, while Disp only returns to this
				// check for newFlag == 1.
				if( data.newFlag == 0 )
				{
					state_machine_.SetState<CharaDetailInitState>();
				}
				else
				{
					state_machine_.SetState<CharaDetailOffNewFlagState>();
				}
				base.OnEnter();
			}
		}

		/// <summary>
		/// 新着を消す(characterOffNewFlagAPI)
		/// </summary>
		public class CharaDetailOffNewFlagState : Common.SubStateBase<CharaDetailState, TrainingSelect>
		{
			private WebClient.API.characterOffNewFlagAPI _API;

			public override void OnEnter()
			{
				_API = new WebClient.API.characterOffNewFlagAPI();
				_API.success_handler = Success;
				_API.failure_handler = Error;
				_API.Request( state_machine_.main_state_machine_.GetCharacterId() );
				state_machine_.main_state_machine_.LoadingObjEnable( true );
				base.OnEnter();
			}

			private void Success( WebClient.API.characterOffNewFlagRespons responce )
			{
				state_machine_.main_state_machine_.LoadingObjEnable( false );
				// The local record is cleared to match the server, so a later check on the same
				// data shows the detail instead.
				state_machine_.main_state_machine_.GetCharacterData( state_machine_.main_state_machine_.GetCharacterId() ).newFlag = 0;
				state_machine_.SetState<CharaDetailADVPlayState>();
			}

			private void Error( WebClient.API.ErrorClass responce )
			{
				// On error, the loading indicator is hidden through GameSystem and input is
				// re-enabled before the error window opens.
				GameSystem.instance.loading_indicator.SetActive( false );
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open( responce, true, false, ErrorState );
			}

			private void ErrorState( bool result )
			{
				// True retries by re-entering this state, which sends a new request; false leaves
				// for HomeMenu.
				if( result )
				{
					state_machine_.SetState<CharaDetailOffNewFlagState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null );
				}
			}
		}

		/// <summary>
		/// 加入エピソードを再生し、終わったらこのキャラクターの詳細へ戻る
		/// </summary>
		public class CharaDetailADVPlayState : Common.SubStateBase<CharaDetailState, TrainingSelect>
		{
			public override void OnEnter()
			{
				int char_id = state_machine_.main_state_machine_.GetCharacterId();
				MasterCharacterData master = GameSystem.instance.master_data_service.masterCharacters[char_id];
				AdventureData adv_data = new AdventureData();
				// The script name comes from the master alphabetName; for example "abc" gives
				// "detail_event_newjoin_abc".
				adv_data.script_name = "detail_event_newjoin_" + master.alphabetName;
				adv_data.next_scene_name = SceneName.TrainingSelect;
				AdventureSystem.adventure_data = adv_data;

				MoveParamData param = new MoveParamData();
				param.characterId = char_id;
				param.NextState = 0;
				// The detail model is deleted before the scene changes.
				state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
				GameSystem.instance.scene_manager.NextScene( SceneName.Adventure, null, param );
				base.OnEnter();
			}
		}

		/// <summary>
		/// 初期化(ボタン・矢印・プロフィール)
		/// </summary>
		public class CharaDetailInitState : Common.SubStateBase<CharaDetailState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CharaDetailInitState OnEnter" );
				int id = state_machine_.main_state_machine_.GetCharacterId();
				// EventDelegate.Set replaces earlier handlers, so re-entering Init does not stack
				// look-up handlers.
				EventDelegate.Set( state_machine_._LookUpButton.onClick, OnLookUp );
				state_machine_._Home.onPush( () => { state_machine_.main_state_machine_._CharaDetailModel.DeleteModel(); } );
				state_machine_._Back.onPush( OnBack, false );
				state_machine_._Arrow.SetParam();
				state_machine_._Profile.SetParam( id );

				// FindIndex gives -1 when the current id is not in the enabled list.
				state_machine_.CharaNo = state_machine_._characterData.FindIndex( p => p.characterId == id );
				// The buttons stay disabled until LoadModel finishes and turns them back on.
				state_machine_.ButtonColliderEnable( false );
				state_machine_.SetState<CharaDetailLoadModelState>();
				base.OnEnter();
			}

			private void OnLookUp()
			{
				state_machine_.ButtonColliderEnable( false );
				state_machine_.main_state_machine_.SelectSE();
				state_machine_.hideUI();
				// LookUpState receives the main machine before it is shown.
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_LookUp.LookUpState>().SetMainStateMachine( state_machine_.main_state_machine_ );
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_LookUp.LookUpState>().Show();
			}

			private void OnBack()
			{
				state_machine_.ButtonColliderEnable( false );
				state_machine_.main_state_machine_.BackSE();
				state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
				state_machine_.hideUI();
				// NextState and BackState are set before the member list is shown.
				state_machine_.main_state_machine_.NextState = SubStateData.TrnType.CharaDetail;
				state_machine_.main_state_machine_.BackState = SubStateData.TrnType.TrainingSelect;
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_MemberList.MemberListState>().SetMainStateMachine( state_machine_.main_state_machine_ );
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_MemberList.MemberListState>().Show();
			}
		}

		/// <summary>
		/// モデル読み込み
		/// </summary>
		public class CharaDetailLoadModelState : Common.SubStateBase<CharaDetailState, TrainingSelect>
		{
			public override void OnEnter()
			{
				state_machine_._Arrow.ArrowEnable( false );
				// A model is loaded only when none exists. The reuse branch also clears any arrow
				// step collected earlier, while the load branch leaves it.
				if( state_machine_.main_state_machine_._CharaDetailModel.CharaCtr == null )
				{
					state_machine_.main_state_machine_.ModelLoad( state_machine_.main_state_machine_.GetCharacterId(), delegate
					{
						state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation( "idle", null );
						state_machine_.main_state_machine_.TapControll( false );
						state_machine_.main_state_machine_.RightStandingCharacter();
						state_machine_.ButtonColliderEnable( true );
						state_machine_.SetState<CharaDetailDispState>();
					} );
				}
				else
				{
					state_machine_._Arrow.DataCount = 0;
					state_machine_.main_state_machine_.RightStandingCharacter();
					state_machine_.ButtonColliderEnable( true );
					state_machine_.SetState<CharaDetailDispState>();
				}
				base.OnEnter();
			}

			public override void OnExit()
			{
				// Runs on every exit from this state, so the scene start and showUI happen after
				// each model switch.
				GameSystem.instance.scene_manager.StartScene( null );
				state_machine_.showUI();
				base.OnExit();
			}
		}

		/// <summary>
		/// 表示(矢印でキャラクターを切り替える)
		/// </summary>
		public class CharaDetailDispState : Common.SubStateBase<CharaDetailState, TrainingSelect>
		{
			public override void OnEnter()
			{
				state_machine_._Arrow.ArrowEnable( true );
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				// Does nothing while a model is loading or while no arrow step is pending.
				if( state_machine_.main_state_machine_._CharaDetailModel.GetLoadFlag() || state_machine_._Arrow.DataCount == 0 )
				{
					return;
				}
				state_machine_._Arrow.ArrowEnable( false );
				// Adding Count keeps the sum non-negative before the modulo. With 5 characters,
				// CharaNo 0 and step -1 give (0-1+5)%5 = 4, and CharaNo 4 and step +1 give
				// (4+1+5)%5 = 0.
				state_machine_.CharaNo = ( state_machine_.CharaNo + state_machine_._Arrow.DataCount + state_machine_._characterData.Count ) % state_machine_._characterData.Count;
				state_machine_._Arrow.DataCount = 0;
				WebClient.Struct.Character data = state_machine_._characterData[state_machine_.CharaNo];
				state_machine_.main_state_machine_.SetCharacterId( data.characterId );
				// A new character goes back through the check, so its join episode plays before
				// the detail is shown.
				if( data.newFlag == 1 )
				{
					state_machine_.SetState<CharaDetailADVCheckState>();
					return;
				}
				state_machine_.ButtonColliderEnable( false );
				state_machine_._Profile.SetParam( data.characterId );
				// The old model is deleted and the profile updated before the next load starts.
				state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
				state_machine_.SetState<CharaDetailLoadModelState>();
			}
		}
	}
}
