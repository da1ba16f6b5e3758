/*
 * Runs the weapon list screen as a chain of sub-states. Initialize clones every template in
 * _ObjList under the list root, keyed by GameObject name, and starts with the connect state. That
 * state fetches all weapons, then goes either through the tutorial states or straight to the
 * background load. From there the init state wires the buttons and hands over to the display
 * state. The display state polls the info window and the shared sort window each frame. Choosing a
 * weapon moves on to WeaponPowerUpState, while Back returns to TrainingSelectState. Every path
 * away from the screen releases pooled data, then calls Hide, which destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrainingSelect_WeaponList
{
	/// <summary>
	/// 武装一覧のステート(強化する武装を選ぶ)
	/// 衣装一覧(TrainingSelect_CostumeList.CostumeListState)と同じ流れで、武装の一覧と武装強化を扱う
	/// </summary>
	public class WeaponListState : Common.SubStateMachineBase<WeaponListState, TrainingSelect>
	{
		[SerializeField] Transform _WeaponListRoot;
		[SerializeField] UIButton _TutorialOK;
		/// <summary>
		/// Templates cloned in Initialize. Later code looks the clones up by the names
		/// "InfoWindow", "SortWindow_Single", "UpperSort", "UpperFilter", "Home", "Back" and
		/// "TitleBase", so those names must be present.
		/// </summary>
		[SerializeField] List<GameObject> _ObjList;
		/// <summary>
		/// Indexed by the sort type cast to int, so its order must match WeaponListSortType.
		/// </summary>
		[SerializeField] List<string> _sortString;

		/// <summary>
		/// 0 means all characters. A value n above 0 means the n-th entry, counting from 1, of
		/// GetCharacterData, matching _fillterList where index 0 is "すべて".
		/// </summary>
		int filterCharacterId = 0;
		List<string> _fillterList;
		List<Common.MenuUIBase> _MoveList;
		List<UIButton> _ButtonList;
		Dictionary<string, GameObject> _CopyObjList = new Dictionary<string, GameObject>();
		/// <summary>
		/// Tells the display state which setting the shared sort window was opened for: true for
		/// the sort order, false for the character filter.
		/// </summary>
		bool is_Sort = false;
		TrainingSelect_ItemList.ItemWindowCtrl.WeaponListSortType _sortType = TrainingSelect_ItemList.ItemWindowCtrl.WeaponListSortType.RareDowner;
		WebClient.API.weaponAllListRespons _WeaponListData = new WebClient.API.weaponAllListRespons();
		/// <summary>
		/// The grid returned by ItemListLoad is passed back into the next load. It is cleared when
		/// the display state exits.
		/// </summary>
		UIScrollableGridData_Action<TrainingSelect_Present.PresentItem, TrainingSelect_ItemList.ItemWindowCtrl.WeaponItemData> _GridData = null;

		public override void Hide()
		{
			// Removes each clone made in Initialize and destroys it, so the next Initialize
			// rebuilds from the templates. A missing name leaves copy null and Remove does
			// nothing.
			_MoveList.Clear();
			_ButtonList.Clear();
			foreach( var obj in _ObjList )
			{
				GameObject copy = null;
				_CopyObjList.TryGetValue( obj.name, out copy );
				_CopyObjList.Remove( obj.name );
				if( copy != null )
				{
					Object.Destroy( copy );
				}
			}
			base.Hide();
		}

		protected override void Initialize()
		{
			GameSystem.instance.android_backkey.Reset();
			_MoveList = new List<Common.MenuUIBase>();
			_ButtonList = new List<UIButton>();
			foreach( var obj in _ObjList )
			{
				// Clones start inactive under the list root. Passing false to SetParent keeps
				// their local layout. The name is reset because Instantiate appends "(Clone)", and
				// every _CopyObjList lookup relies on the plain name.
				_CopyObjList[obj.name] = GameObject.Instantiate( obj );
				_CopyObjList[obj.name].transform.SetParent( _WeaponListRoot, false );
				_CopyObjList[obj.name].name = obj.name;
				_CopyObjList[obj.name].SetActive( false );
				if( _CopyObjList[obj.name].GetComponent<Common.MenuUIBase>() )
				{
					_MoveList.Add( _CopyObjList[obj.name].GetComponent<Common.MenuUIBase>() );
				}
				if( _CopyObjList[obj.name].GetComponent<UIButton>() )
				{
					_ButtonList.Add( _CopyObjList[obj.name].GetComponent<UIButton>() );
				}
			}
			// The first sub-state is the network fetch; the background load and the UI setup only
			// follow its success.
			SetState<WeaponListConnectState>();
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
		}

		private void ButtonEnable( bool in_flag )
		{
			foreach( UIButton button in _ButtonList )
			{
				button.isEnabled = in_flag;
			}
			// Grid item buttons are toggled too, but only once a grid has been loaded.
			if( _GridData != null && _GridData.items != null )
			{
				foreach( var item in _GridData.items )
				{
					item.GetComponent<UIButton>().isEnabled = in_flag;
				}
			}
		}

		/// <summary>
		/// キャラクターの絞り込みの一覧
		/// </summary>
		private List<string> GetLine2SortList()
		{
			// Index 0 is "all" and index i is the i-th character of GetCharacterData, which is how
			// UpdateSort maps filterCharacterId back. For example, three characters give four
			// entries, and choosing entry 2 filters by charList[1].
			var list = new List<string>();
			var master = GameSystem.instance.master_data_service.masterCharacters;
			list.Add( "すべて" );
			foreach( var character in main_state_machine_.GetCharacterData() )
			{
				list.Add( master[character.characterId].characterFirstName );
			}
			return list;
		}

		private void ReleasePoolData()
		{
			// Called before Hide on each way out (back, home, power-up), while the clones still
			// exist.
			_CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
			_CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>().ReleasePoolData();
		}

		private void onBack()
		{
			// Menu UI hides at once. The state switch, the release and the Hide run only after the
			// fade-out completes, and then TrainingSelectState is shown with the same main state
			// machine.
			hideUI();
			GameSystem.instance.fade_controller.FadeOut( delegate ()
			{
				main_state_machine_.NextState = SubStateData.TrnType.TrainingSelect;
				ReleasePoolData();
				Hide();
				main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().SetMainStateMachine( main_state_machine_ );
				main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().Show();
			} );
		}

		/// <summary>
		/// 背景読込み
		/// </summary>
		public class WeaponListBgLoadState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			public override void OnEnter()
			{
				// The init state is entered from the load callback, so button wiring waits until
				// the "bg_lab" background is ready.
				state_machine_.main_state_machine_.BGLoad( "bg_lab", delegate ()
				{
					state_machine_.SetState<WeaponListInitState>();
				} );
				base.OnEnter();
			}
		}

		/// <summary>
		/// 通信(武装一覧全件)
		/// </summary>
		public class WeaponListConnectState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			WebClient.API.weaponAllListAPI _API = new WebClient.API.weaponAllListAPI();

			public override void OnEnter()
			{
				Debug.Log( "WeaponListConnectState Enter." );
				_API.success_handler = Success;
				_API.failure_handler = Error;
				_API.Request();
				// The loading object stays on while the request is in flight. Success turns it
				// off, and so does a retry from the error window.
				state_machine_.main_state_machine_.LoadingObjEnable( true );
				base.OnEnter();
			}

			private void Success( WebClient.API.weaponAllListRespons respons )
			{
				state_machine_.main_state_machine_.LoadingObjEnable( false );
				state_machine_._WeaponListData = respons;
				// A tutorial flag of 1 shows the tutorial first; its OK button later leads to the
				// same background load.
				if( respons.tutorialFlg == 1 )
				{
					state_machine_.SetState<WeaponListTutorialLoadState>();
				}
				else
				{
					state_machine_.SetState<WeaponListBgLoadState>();
				}
			}

			private void Error( WebClient.API.ErrorClass responce )
			{
				GameSystem.instance.loading_indicator.SetActive( false );
				GameSystem.instance.input_service.isInputEnable = true;
				// ErrorState receives the error window's answer. true re-enters this state, which
				// sends the request again; false leaves for the home menu scene.
				GameSystem.instance.error_window.Open( responce, true, false, ErrorState );
			}

			private void ErrorState( bool result )
			{
				if( result )
				{
					state_machine_.main_state_machine_.LoadingObjEnable( false );
					state_machine_.SetState<WeaponListConnectState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu, null );
				}
			}
		}

		/// <summary>
		/// 表示(選ぶと武装強化へ)
		/// </summary>
		public class WeaponListDispState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			TrainingSelect_Common.SortWindow_Single SortCtrl;
			TrainingSelect_ItemList.ItemWindowCtrl _InfoWindow;

			public override void OnEnter()
			{
				Debug.Log( "WeaponListDispState Enter." );
				// The info window is fetched before UpdateSort, because UpdateSort loads the grid
				// through it. Back-key and info-window back both call onBack.
				_InfoWindow = state_machine_._CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>();
				_InfoWindow.AndroidBackKey = state_machine_.onBack;
				UpdateSort();
				SortCtrl = state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>();
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent( state_machine_.onBack );
			}

			public override void OnExit()
			{
				// Dropping the grid makes the next entry build a fresh one instead of reusing this
				// one.
				state_machine_._GridData = null;
			}

			public override void OnUpdate()
			{
				// isNext is a flag the info window raises on selection. Clearing it makes the move
				// fire once, and the chosen weapon data is copied to the main state machine for
				// the power-up screen.
				if( _InfoWindow.isNext )
				{
					state_machine_.ButtonEnable( false );
					_InfoWindow.isNext = false;
					state_machine_.main_state_machine_.WeaponList = _InfoWindow.weaponListData;
					GameSystem.instance.android_backkey.Reset();
					state_machine_.SetState<WeaponListStateMoveState>();
				}

				// When the sort window finishes, its selected line goes to the sort type or to the
				// filter according to is_Sort. The window then closes, Back is bound to onBack
				// again, the buttons are re-enabled and the list reloads.
				if( SortCtrl.IsEnd() )
				{
					if( state_machine_.is_Sort )
					{
						state_machine_._sortType = (TrainingSelect_ItemList.ItemWindowCtrl.WeaponListSortType)SortCtrl.GetLineSortID();
					}
					else
					{
						state_machine_.filterCharacterId = SortCtrl.GetLineSortID();
					}
					state_machine_._CopyObjList["SortWindow_Single"].SetActive( false );
					GameSystem.instance.android_backkey.Reset();
					GameSystem.instance.android_backkey.SetEvent( state_machine_.onBack );
					SortCtrl.SetEnd( false );
					state_machine_.ButtonEnable( true );
					UpdateSort();
				}
				base.OnUpdate();
			}

			private void UpdateSort()
			{
				var charId = 0;
				var charList = state_machine_.main_state_machine_.GetCharacterData();
				// A filter index outside 1..Count falls back to charId 0, meaning all. For
				// example, filterCharacterId 2 with three characters gives
				// charList[1].characterId.
				if( state_machine_.filterCharacterId > 0 && state_machine_.filterCharacterId <= charList.Count )
				{
					charId = charList[state_machine_.filterCharacterId - 1].characterId;
				}
				state_machine_._GridData = _InfoWindow.ItemListLoad( state_machine_._WeaponListData, state_machine_._sortType, charId, state_machine_._GridData );
				// Both header buttons show their current choice by indexing _sortString with the
				// sort type and _fillterList with the filter index.
				state_machine_._CopyObjList["UpperSort"].GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam( state_machine_._sortString[(int)state_machine_._sortType] );
				state_machine_._CopyObjList["UpperFilter"].GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().SetParam( state_machine_._fillterList[state_machine_.filterCharacterId] );
			}
		}

		/// <summary>
		/// 初期化(ボタンと一覧)
		/// </summary>
		public class WeaponListInitState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "WeaponListInitState Enter." );
				// Wires Home, Back, Sort and Filter, then builds the filter list before the info
				// window and sort window are initialized. It fades in and passes straight to the
				// display state.
				state_machine_._CopyObjList["InfoWindow"].SetActive( true );
				state_machine_._CopyObjList["Home"].GetComponent<TrainingSelect_Common.HomeButtonCtrl>().onPush( this.onHome );
				state_machine_._CopyObjList["Back"].GetComponent<TrainingSelect_Common.BackButtonCtrl>().onPush( state_machine_.onBack, false );
				state_machine_._CopyObjList["UpperSort"].GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().onPush( this.onSort );
				state_machine_._CopyObjList["UpperFilter"].GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().onPush( this.onFilter );
				state_machine_._CopyObjList["TitleBase"].SetActive( true );
				state_machine_._CopyObjList["TitleBase"].GetComponent<TrainingSelect_ItemList.TitleCtrl>().SetParam( "武装一覧" );
				state_machine_._fillterList = state_machine_.GetLine2SortList();
				state_machine_._CopyObjList["InfoWindow"].GetComponent<TrainingSelect_ItemList.ItemWindowCtrl>().Initialize( state_machine_._WeaponListRoot );
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Initialize( "WeaponItem" );
				GameSystem.instance.fade_controller.FadeIn();
				state_machine_.SetState<WeaponListDispState>();
				base.OnEnter();
			}

			public override void OnExit()
			{
				// Menu UI is shown on the way out to the display state.
				state_machine_.showUI();
				base.OnExit();
			}

			private void onSort()
			{
				// is_Sort is set before the window opens so the display state writes the result to
				// the right setting; onFilter clears it the same way.
				state_machine_.is_Sort = true;
				OperSortWindow();
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Show( state_machine_._sortString, (int)state_machine_._sortType, null );
			}

			private void onFilter()
			{
				state_machine_.is_Sort = false;
				OperSortWindow();
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Show( state_machine_.GetLine2SortList(), state_machine_.filterCharacterId, null );
			}

			private void OperSortWindow()
			{
				state_machine_._CopyObjList["SortWindow_Single"].SetActive( true );
				// Both sort and filter use one window instance, activated here and rooted at the
				// list.
				state_machine_._CopyObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().WindowRoot = state_machine_._WeaponListRoot.gameObject;
			}

			private void onHome()
			{
				// Releases and hides only; no next sub-state or screen is set here.
				state_machine_.ReleasePoolData();
				state_machine_.Hide();
			}
		}

		/// <summary>
		/// 武装強化へ移る
		/// </summary>
		public class WeaponListStateMoveState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			public override void OnEnter()
			{
				// Sets NextState, releases the pools, hides the UI and this state, then shows
				// WeaponPowerUpState bound to the same main state machine.
				state_machine_.main_state_machine_.SelectSE();
				state_machine_.main_state_machine_.NextState = SubStateData.TrnType.TrainingSelect;
				state_machine_.ReleasePoolData();
				state_machine_.hideUI();
				state_machine_.Hide();
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_PowerUp.WeaponPowerUpState>().SetMainStateMachine( state_machine_.main_state_machine_ );
				state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_PowerUp.WeaponPowerUpState>().Show();
				base.OnEnter();
			}
		}

		/// <summary>
		/// チュートリアル背景読込み
		/// </summary>
		public class WeaponListTutorialLoadState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			public override void OnEnter()
			{
				// Loads the tutorial background; the OK button appears and the screen fades in
				// only after loading.
				state_machine_.main_state_machine_.BGLoad( "tutorial_weapon_streng", delegate ()
				{
					state_machine_._TutorialOK.gameObject.SetActive( true );
					GameSystem.instance.fade_controller.FadeIn();
					state_machine_.SetState<WeaponListTutorialState>();
				} );
				base.OnEnter();
			}
		}

		/// <summary>
		/// チュートリアル(OK で一覧へ)
		/// </summary>
		public class WeaponListTutorialState : Common.SubStateBase<WeaponListState, TrainingSelect>
		{
			public override void OnEnter()
			{
				// OK click runs onOk, which hides the button and fades out, then enters the normal
				// background load so the list follows.
				EventDelegate.Set( state_machine_._TutorialOK.onClick, onOk );
				GameSystem.instance.android_backkey.Reset();
				base.OnEnter();
			}

			private void onOk()
			{
				state_machine_.main_state_machine_.SelectSE();
				GameSystem.instance.android_backkey.Reset();
				state_machine_._TutorialOK.gameObject.SetActive( false );
				GameSystem.instance.fade_controller.FadeOut( delegate ()
				{
					state_machine_.SetState<WeaponListBgLoadState>();
				} );
			}
		}
	}
}
