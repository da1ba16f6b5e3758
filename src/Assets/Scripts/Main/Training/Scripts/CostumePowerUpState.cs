/*
 * Runs the costume power-up screen as a sub state machine whose nested states pass control in a
 * fixed loop. Initialize builds the UI and filter list and starts the API load; the item load then
 * leads to the model load on the first pass and to the init state afterwards. The init state
 * chooses the mode, the display states build and preview the material grid, and a drop leads
 * through the alert to the animation state. That state sends the server request and then moves to
 * a result popup, which returns to the API load. The nested states share the outer fields: the
 * object table, mode, sort and filter indexes, and the latest server responses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TrainingSelect_PowerUp
{
	/// <summary>
	/// Outer machine whose fields are read and written directly by every nested state through
	/// state_machine_; main_state_machine_ is the owning training screen that holds the selected
	/// costume and the character view.
	/// </summary>
	public class CostumePowerUpState : Common.SubStateMachineBase<CostumePowerUpState, TrainingSelect>
	{
		/// <summary>
		/// Parent for every object instantiated from _LoadObjList, and the window root given to the
		/// sort window and the level-up window.
		/// </summary>
		[SerializeField] Transform                              _Root			       = null;
		/// <summary>
		/// Switched on while a material is pushed and off when it is dropped, only on the
		/// tap-control path (isAutoRotateEnable false).
		/// </summary>
		[SerializeField] GameObject                             _DropCollider          = null;
		/// <summary>
		/// Starts with the inspector entries; Initialize appends each instantiated object that has
		/// a MenuUIBase, and Hide removes those again, so showUI and hideUI cover both.
		/// </summary>
		[SerializeField] List<Common.MenuUIBase>                _MoveList		       = null;
		/// <summary>
		/// Labels for the sort window; _sortNo indexes it both for the window and for the Sort
		/// button text, so it needs an entry for each index the window can return.
		/// </summary>
		[SerializeField] List<string>                           _SortList              = null;
		/// <summary>
		/// Prefabs instantiated once in Initialize; their names become the _ObjList keys, so keys
		/// such as "Sort", "Filter", "Home", "Back", "PresentGetWindow", "WeaponLevelUp",
		/// "SortWindow_Single" and "TitleBase" must match prefab names here or the lookups throw.
		/// </summary>
		[SerializeField] List<GameObject>                       _LoadObjList	       = null;
		[SerializeField] GameObject                             _GridList              = null;
		[SerializeField] GameObject                             _ScrollView            = null;
		[SerializeField] GameObject                             _LvUpAlphaMask         = null;
		[SerializeField] TrainingSelect_Common.StatusWindow.StatusWindowCtrl _StatusWindow	   = null;
		[SerializeField] ButtonListCtrl                         _ButtonList		       = null;

		/// <summary>
		/// Instance per prefab name, filled in Initialize and emptied in Hide; a second prefab with
		/// the same name overwrites the first entry.
		/// </summary>
		Dictionary<string, GameObject>                          _ObjList               = null; 
		/// <summary>
		/// Filter choices: index 0 has characterId -1 and means no filter, then one entry per
		/// enabled character, then the material character if the master table has it.
		/// </summary>
		List<FilterData>	                                      _FilterList	       = null;
		/// <summary>
		/// Index into SortDisp and _SortList; the default 4 is SpeedUpper, which DispInitState
		/// orders by rarity ascending.
		/// </summary>
		int                                                     _sortNo                = 4;
		int                                                     _filterNo              = 0;
		/// <summary>
		/// Camera limits saved in Initialize and written back in Hide; these defaults are only what
		/// Hide restores if Initialize skipped the backup.
		/// </summary>
		private float                                           _backupRotateX         = 20f;
		private float                                           _backupZoomFarMax      = 8.0f;
		private float                                           _backupZoomNearMax     = -2.5f;
		private float                                           _backupRotaterate      = -2.1f;
		private Vector2                                         _backupCameraEularMin  = Vector2.zero;
		private Vector2                                         _backupCameraEularMax  = Vector2.zero;

		/// <summary>
		/// Before/after data from the last strength or skill request, read by the result popups and
		/// the episode state after the animation state stores it.
		/// </summary>
		private WebClient.Struct.CostumeLvUpData                _CostumeResponsLvUpData = null;
		/// <summary>
		/// Loader for the costume material list and campaign rates; ApiLoadState starts it and
		/// polls IsResult.
		/// </summary>
		private TrainingSelect_Present.PresentApiLoadCostume	_costumeData            = new TrainingSelect_Present.PresentApiLoadCostume();
		private TrainingSelect_Present.PresentGridTop	        _GridTop                = null;
		/// <summary>
		/// Rebuilt on every ApiLoadState result from the loader's response and the current mode,
		/// then passed to the grid and to the campaign point lookup.
		/// </summary>
		private TrainingSelect_Present.PresentGridTop.MagnicationData _magnicationData= new TrainingSelect_Present.PresentGridTop.MagnicationData();
		/// <summary>
		/// Item list from the last item request; the awake paths read the evolution item count from
		/// it.
		/// </summary>
		private WebClient.API.itemListRespons					_ItemRespons            = new WebClient.API.itemListRespons();
		/// <summary>
		/// False until DispInitState has run once; ItemLoadState uses it to send the first pass to
		/// the model load and later passes straight to the init state.
		/// </summary>
		private bool                                            isInitFlag             = false;
		/// <summary>
		/// Set by whichever of the sort or filter window was opened last, so DispState knows where
		/// to store the index picked in the shared SortWindow_Single.
		/// </summary>
		private bool                                            isSort                 = false;
		private WebClient.Struct.CostumeData                    _CostumeResponsAwakeData = new WebClient.Struct.CostumeData();

		/// <summary>
		/// Sort modes by index; DispInitState handles the first six, and the keys it sorts by are
		/// endurance, agility and rarity in pairs, ascending then descending.
		/// </summary>
		public enum SortDisp
		{
			LevelUpper,
			LevelDowner,
			GardUpper,
			GardDowner,
			SpeedUpper,
			SpeedDowner,
			RareUpper,
			RareDowner
		}

		/// <summary>
		/// One filter choice: the character id to match against the costume master's characterId,
		/// and the label shown in the filter window and on the Filter button.
		/// </summary>
		private class FilterData
		{
			public int    characterId;
			public string name;
		}

		/// <summary>
		/// Power-up mode; the API load casts it plus one to the grid's SelectedType, so LevelUp
		/// maps to 1, SkillLevelUp to 2, Awake to 3 and NONE to 4.
		/// </summary>
		private enum DispType
		{
			LevelUp,
			SkillLevelUp,
			Awake,
			NONE
		}
		private DispType    _DispType;

		public override void Show()
		{
			base.Show();
		}

		/// <summary>
		/// Tears down what Initialize built: on the tap path it resets taps first, and on every
		/// path it destroys each instantiated object before calling base.Hide.
		/// </summary>
		public override void Hide()
		{
			if(isAutoRotateEnable() == false)
			{
				main_state_machine_.TapReset();
				main_state_machine_.TapControll( false );
			}
            foreach (var x in _LoadObjList)
            {
                if(x.GetComponent<Common.MenuUIBase>())
                {
                    // Must run before the dictionary entry is removed below, since it finds the
                    // instance through _ObjList[x.name].
                    _MoveList.Remove( _ObjList[x.name].GetComponent<Common.MenuUIBase>() );
                }
                GameObject  bufObj = null;
                // TryGetValue leaves bufObj null when the name is missing, so Destroy is skipped
                // instead of throwing.
                _ObjList.TryGetValue( x.name, out bufObj );
                _ObjList.Remove( x.name );
                if( bufObj != null )
                {
                    Destroy( bufObj );
                }
            }
            // Puts back the camera limits saved in Initialize and returns the view to its own mode
            // with input disabled.
            if(isAutoRotateEnable() == false)
			{
				main_state_machine_.SetCharaViewXRotateMax( _backupRotateX );
				main_state_machine_.SetCharaViewZoomFarMax( _backupZoomFarMax );
				main_state_machine_.SetCharaViewZoomNearMax( _backupZoomNearMax );
				main_state_machine_.SetCharaViewRotateRate( _backupRotaterate );
				main_state_machine_.SetCharaViewCameraEularMax( _backupCameraEularMax );
				main_state_machine_.SetCharaViewCameraEularMin( _backupCameraEularMin );
				main_state_machine_.SetCharaViewMode(true);		
				GameSystem.instance.input_service.isInputEnable = false;
			}			
			base.Hide();
		}


		/// <summary>
		/// Evolution items held by the player: items whose id equals the selected costume's
		/// evolItemId and whose type is 12. An empty list is returned when none match, and evolData
		/// must already be filled by ApiLoadState.
		/// </summary>
		public List<WebClient.Struct.Item>  getCostumeEvolItemList()
		{
			// For example, with evolItemId 500 only an entry with id 500 and type 12 is kept, so
			// Items[0].cnt is the owned count read by the awake state.
			return _ItemRespons.responce.items.Where( p => p.id == main_state_machine_.CostumeList.evolData.evolItemId && p.type == 12 ).ToList();
		}

		/// <summary>
		/// Runs once when the machine starts: it instantiates the UI prefabs, builds the filter
		/// list, locks the camera on the tap path, then enters the API load state.
		/// </summary>
		protected override void Initialize()
		{
			Debug.Log( "CostumePowerUpState Start" );
			_ObjList = new Dictionary<string, GameObject>();
			foreach ( var x in _LoadObjList )
			{
				// Each instance starts inactive under _Root at unit scale; the states switch them
				// on as needed.
				GameObject  bufObj = Instantiate( x );
				bufObj.transform.SetParent( _Root );
				bufObj.transform.localScale = Vector3.one;
                bufObj.SetActive( false );
				_ObjList[x.name] = bufObj;
				if(_ObjList[x.name].GetComponent<Common.MenuUIBase>())
				{
					_MoveList.Add( _ObjList[x.name].GetComponent<Common.MenuUIBase>() );
				}
			}
			// Reset so the first item load after this goes to the model load instead of straight
			// to the init state.
			isInitFlag = false;

			//呼び出し時に毎回取得しない
			MasterCharacters    _master = GameSystem.instance.master_data_service.masterCharacters;
			_FilterList = new List<FilterData>();
			FilterData    bufFilterData        = new FilterData();
			bufFilterData.characterId = -1;
			// Label "すべて" with id -1; DispInitState skips filtering whenever the chosen entry has
			// id -1.
			bufFilterData.name        = "すべて";
			_FilterList.Add( bufFilterData );
			foreach (var x in main_state_machine_.GetEnableCharacterData())
			{
				bufFilterData             = new FilterData();
				bufFilterData.characterId = x.characterId;
				bufFilterData.name        = _master[x.characterId].characterFirstName;
				_FilterList.Add( bufFilterData );
			}
			// The material character gets its own entry after the enabled characters, only when
			// the master table returns a record for it.
			if (_master[TrainingSelect.MaterialCharaId] != null)
			{
				bufFilterData             = new FilterData();
				bufFilterData.characterId = TrainingSelect.MaterialCharaId;
				bufFilterData.name        = _master[TrainingSelect.MaterialCharaId].characterFirstName;
				_FilterList.Add( bufFilterData );
			}
			// Only the tap-control path saves the current view limits and then fixes the camera:
			// no X rotation, zoom between -4.5 and 4.5, and zero Euler limits.
			if(isAutoRotateEnable() == false)
			{
				_backupRotateX         = main_state_machine_.GetCharaViewXRotateMax();
				_backupZoomFarMax      = main_state_machine_.GetCharaViewZoomFarMax();
				_backupZoomNearMax     = main_state_machine_.GetCharaViewZoomNearMax();
				_backupRotaterate      = main_state_machine_.GetCharaViewRotateRate();
				_backupCameraEularMax  = main_state_machine_.GetCharaViewCameraEularMax();
				_backupCameraEularMin  = main_state_machine_.GetCharaViewCameraEularMin();
				main_state_machine_.SetCharaViewXRotateMax(0f);
				main_state_machine_.SetCharaViewZoomFarMax( 4.5f );
				main_state_machine_.SetCharaViewZoomNearMax( -4.5f );
				main_state_machine_.SetCharaViewRotateRate( 2.1f );
				main_state_machine_.SetCharaViewCameraEularMax( Vector2.zero);
				main_state_machine_.SetCharaViewCameraEularMin( Vector2.zero );
				main_state_machine_.SetCharaViewMode( false );
				GameSystem.instance.input_service.isInputEnable = true;
			}			
			// The state is set before base.Initialize, so the loop begins with ApiLoadState.
			SetState<CostumePowerUpApiLoadState>();
			base.Initialize();
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary>
		/// Shows or hides every MenuUIBase in _MoveList together; the init states show it on exit
		/// and the result paths hide it before the animation.
		/// </summary>
		private void showUI()
		{
			foreach ( var x in _MoveList )
			{
				x.showUI();
			}
		}

		private void hideUI()
		{
			foreach ( var x in _MoveList )
			{
				x.hideUI();
			}
		}

		/// <summary>
		/// Opens the shared popup with an OK button and adds a Cancel button only when a cancel
		/// action is given. The back key is reset first so no earlier handler stays bound while the
		/// popup is open.
		/// </summary>
		private void SetCommonPopUp( Transform _windowTrans, System.Action _okAction, System.Action _cancelAction = null )
		{
			GameSystem.instance.android_backkey.Reset();
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> bufEventList = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			bufEventList.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK,
				delegate
				{
					_okAction();
				}
			) );
			if ( _cancelAction != null )
			{
				bufEventList.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.Cancel,
					delegate
					{
						_cancelAction();
					}
				) );
			}
			GameSystem.instance.common_popup_window.Open( _windowTrans, bufEventList );
		}

		/// <summary>
		/// Leaves for the costume list: it stops the model, hides this UI, shows the list state,
		/// frees the sort window and grid pools, deletes the model, then calls Hide. The Back
		/// button, the grid's back key handler and the Android back key all call this.
		/// </summary>
		private void onBack()
		{
			main_state_machine_._CharaDetailModel.StopRotate();
			hideUI();
			main_state_machine_.SubMainStateData.GetObjectState<global::TrainingSelect_CostumeList.CostumeListState>().SetMainStateMachine( main_state_machine_ );
			main_state_machine_.SubMainStateData.GetObjectState<global::TrainingSelect_CostumeList.CostumeListState>().Show();
			_ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
			_GridTop.DestoryPoolData();
			main_state_machine_._CharaDetailModel.DeleteModel();
			Hide();
		}

		/// <summary>
		/// Toggles Home, Back, Sort, Filter and the mode buttons together; DispState disables them
		/// before the alert, and InitState enables them again.
		/// </summary>
		private void ButtonEnable( bool in_flag )
		{
			_ObjList["Home"].GetComponent<TrainingSelect_Common.HomeButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			_ObjList["Back"].GetComponent<TrainingSelect_Common.BackButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			_ObjList["Sort"].GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			_ObjList["Filter"].GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			_ButtonList.SetButtonEnable( in_flag );
		}

  		/// <summary>
  		/// Chooses how the character model moves: true lets the model rotate by itself, false uses
  		/// tap control and the camera limits. As written it returns true, so every caller takes the
  		/// auto-rotate side.
  		/// </summary>
  		private bool    isAutoRotateEnable()
		{
			return true;
		}
        /// <summary>
        /// Confirms a material drop. It counts the flagged grid entries and shows the multi-item
        /// alert when more than one is flagged, or else the single-item alert; OK starts the
        /// power-up and Cancel rebuilds the screen.
        /// </summary>
        public class CostumePowerUpAlertState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			TrainingSelect_Present.PresentGetWindowCtrl window;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpAlertState Enter." );
				window = state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>();
				List<TrainingSelect_Present.PresentGridTop.CostumeListData> bufList = state_machine_._GridTop.GetCostumeListData();
				MasterCharacterCostumes    _master = GameSystem.instance.master_data_service.masterCharacterCostumes;
				bool bufFlag = false;
				int  bufCnt = 0;
				int  bufNo = 0;
				foreach (var x in bufList)
				{
					// bufFlag turns on if any flagged costume has rarity 1 or more; the multi-item
					// alert receives it.
					if (x.flag && _master[x.costumeData.costumeId].rarity >= 1)
					{
						bufFlag = true;
					}
					if ( x.flag )
					{
						// bufNo keeps the last flagged costume id; with no flagged entry it stays
						// 0, bufCnt is 0, and the single-item alert is shown for id 0.
						bufNo = x.costumeData.costumeId;
						bufCnt++;
					}
				}
				if(bufCnt > 1)
				{
					window.SetLevelUpAlertAny( bufFlag );
					state_machine_.SetCommonPopUp(
						window.LevelUpAlertAny.transform,
						() =>
						{
							OkAction();
						},
						() =>
						{
							CancelAction();
						}
					);
				}
				else
				{
					window.SetLevelUpAlertSingle( Common.ItemIcon.ItemCategory.Costume, bufNo );
					state_machine_.SetCommonPopUp(
						window.LevelUpAlertSingle.transform,
						() =>
						{
							OkAction();
						},
						() =>
						{
							CancelAction();
						}
					);
				}
				base.OnEnter();
			}

			/// <summary>
			/// Hides the menu UI before the animation state starts its request.
			/// </summary>
			private void OkAction()
			{
				state_machine_.hideUI();
				state_machine_.SetState<CostumePowerUpAnimationState>();
			}

			/// <summary>
			/// Cancel goes back through the init state, which rebuilds the grid and so clears the
			/// current selection.
			/// </summary>
			private void CancelAction()
			{
				state_machine_.SetState<CostumePowerUpInitState>();
			}
		}

		/// <summary>
		/// Sends the power-up request for the current mode and plays the effect. Then, going by the
		/// before and after data, it moves to the level-up, exp-up, skill or awake result state.
		/// </summary>
		public class CostumePowerUpAnimationState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			WebClient.API.costumeStrength2API   _StrengthAPI = new WebClient.API.costumeStrength2API();
			WebClient.API.costumeSkill2API     _skillAPI = new WebClient.API.costumeSkill2API();
			WebClient.API.costumeEvolAPI        _evolAPI = new WebClient.API.costumeEvolAPI();
			/// <summary>
			/// Set by the success handlers, which run outside OnUpdate; OnUpdate waits on it at
			/// step 0.
			/// </summary>
			private bool    is_success;
			/// <summary>
			/// Step counter for OnUpdate: 0 waits for success, 1 starts the effect, 2 waits for the
			/// effect to end and branches.
			/// </summary>
			private int l_state;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpAnimationState Enter." );
				// Request body: the costume being strengthened as baseId, one entry with cnt 1 for
				// each flagged grid item, and an empty weapon list.
				WebClient.Struct.PresentEquip bufData = new WebClient.Struct.PresentEquip();
				bufData.baseId = state_machine_.main_state_machine_.CostumeList.costumeData.costumeId;
				bufData.costume = new List<WebClient.Struct.PresentCostume>();
				bufData.weapon  = new List<WebClient.Struct.PresentWeapon>();
				List<TrainingSelect_Present.PresentGridTop.CostumeListData> bufList = state_machine_._GridTop.GetCostumeListData();
				foreach (var x in bufList)
				{
					if (x.flag)
					{
						WebClient.Struct.PresentCostume bufData1 = new WebClient.Struct.PresentCostume();
						bufData1.costumeId = x.costumeData.costumeId;
						bufData1.cnt       = 1;
						bufData.costume.Add( bufData1 );
					}
				}
				// LevelUp calls the strength API and Awake calls the evolution API with only the
				// costume id; any other mode, NONE included, calls the skill API with the same
				// body as LevelUp.
				if(state_machine_._DispType == DispType.LevelUp)
				{
					_StrengthAPI.success_handler = new WebClient.APIRequest<WebClient.API.costumeStrength2Respons>.SuccessHandle( StrengthSuccess );
					_StrengthAPI.failure_handler = new WebClient.APIRequest<WebClient.API.costumeStrength2Respons>.FailureHandle( Error );
					_StrengthAPI.Request( bufData );
				}
				else if( state_machine_._DispType == DispType.Awake)
				{
					_evolAPI.failure_handler = new WebClient.APIRequest<WebClient.API.costumeEvolRespons>.FailureHandle( in_response =>
					{
						// Error code 4013 from the evolution API shows the error window and then
						// goes to the home menu instead of offering a retry.
						if( in_response.code == 4013 )
						{
							GameSystem.instance.error_window.Open( in_response, false, false, ( bool in_result ) =>
							{
								GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
								GameSystem.instance.cri_manager.StopBGM( 500 );
								GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
							} );
						}
						else
						{
							Error( in_response );
						}
					} );
					_evolAPI.success_handler = new WebClient.APIRequest<WebClient.API.costumeEvolRespons>.SuccessHandle( AwakeSuccess );
					_evolAPI.Request(state_machine_.main_state_machine_.CostumeList.costumeData.costumeId);
				}
				else
				{
					_skillAPI.success_handler = new WebClient.APIRequest<WebClient.API.costumeSkill2Respons>.SuccessHandle( SkillSuccess );
					_skillAPI.failure_handler = new WebClient.APIRequest<WebClient.API.costumeSkill2Respons>.FailureHandle( Error );
					_skillAPI.Request( bufData );
				}
				// The loading overlay stays up until step 0 sees is_success and turns it off.
				state_machine_.main_state_machine_.LoadingObjEnable( true );
			}

			public override void OnUpdate()
			{
				if(l_state == 0)
				{
					if(is_success == true)
					{
						state_machine_.main_state_machine_.LoadingObjEnable( false );
						// The alpha mask covers the screen from the end of loading until the
						// level-up effect finishes.
						state_machine_._LvUpAlphaMask.SetActive( true );
						l_state ++;
					}
				}
				else if(l_state == 1)
				{
					state_machine_.main_state_machine_.LevelUpEffectInit();
					state_machine_.main_state_machine_.LevelUpEffectPlay();
					l_state = 2;
				}
				else if(l_state == 2)
				{
					if(state_machine_.main_state_machine_.LevelUpEffectIsEnd())
					{
						state_machine_._LvUpAlphaMask.SetActive( false );
						if (state_machine_._DispType == DispType.LevelUp)
						{
							// A level difference of at least 1 counts as a level-up, so the local
							// costume level is brought up to date before the popup. With no new
							// level, only the exp popup is shown.
							if (state_machine_._CostumeResponsLvUpData.after.costumeLevel - state_machine_._CostumeResponsLvUpData.before.costumeLevel >= 1)
							{
								state_machine_.main_state_machine_.CostumeList.costumeData.costumeLevel = state_machine_._CostumeResponsLvUpData.after.costumeLevel;
								state_machine_.SetState<CostumePowerUpLevelUpState>();
							}
							else
							{
								state_machine_.SetState<CostumePowerUpExpUpState>();
							}
						}
						else
						{
							if (state_machine_._DispType == DispType.Awake)
							{
								// The server result is already stored by AwakeSuccess; here the
								// local item count is lowered by evolItemValue so the result
								// window shows the count before and after.
								state_machine_.main_state_machine_.CostumeList.costumeData.evolution = state_machine_._CostumeResponsAwakeData.evolution;
								WebClient.Struct.CostumeListData    CostumeList = state_machine_.main_state_machine_.CostumeList;
								List<WebClient.Struct.Item>         Items = state_machine_._ItemRespons.responce.items.Where( p => p.id == CostumeList.evolData.evolItemId ).ToList();
								int                                 Items_before_cnt = 0;
								if(Items != null && Items.Count > 0)
								{
									Items_before_cnt = Items[0].cnt;
									// For example, owning 5 items with evolItemValue 3 gives
									// Items_before_cnt 5 and Items_after_cnt 2; with no matching
									// item both stay 0.
									Items[0].cnt -= CostumeList.evolData.evolItemValue;
								}
								int                                 Items_after_cnt = (Items != null && Items.Count > 0) ? Items[0].cnt : Items_before_cnt;
								WeaponLevelUpCtrl                   bufWeaponLevelUpCtrl = state_machine_._ObjList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>();
								bufWeaponLevelUpCtrl.gameObject.SetActive( true );
								bufWeaponLevelUpCtrl.SetAwakeCostumeData( state_machine_._CostumeResponsAwakeData );
								bufWeaponLevelUpCtrl.ShowTake3( 0, 0, state_machine_._DispType == DispType.SkillLevelUp,
									TrainingSelect_LevelUpWindow.LevelUpStepOne.DispState.AwakeCostume,
									CostumeList.evolData.evolItemId, Items_before_cnt, Items_after_cnt );
								bufWeaponLevelUpCtrl = null;
								// AwakeResultState waits for the level-up window to close before
								// loading again.
								state_machine_.SetState<CostumePowerUpAwakeResultState>();
							}
							else
							{
								// Skill mode compares the master levels of the before and after
								// skillLvUpId1; a rise of 1 or more copies both new skill ids
								// locally and shows the level-up popup, or else the exp popup.
								// With no skill id after the request, it goes straight back to the
								// API load.
								if (state_machine_._CostumeResponsLvUpData.after.skillLvUpId1 > 0)
								{
									int bufafter =  state_machine_._CostumeResponsLvUpData.after.skillLvUpId1;
									int bufbefore = state_machine_._CostumeResponsLvUpData.before.skillLvUpId1;
									MasterSkillLevelUpData bufafterData = GameSystem.instance.master_data_service.masterSkillLevelUps[bufafter];
									MasterSkillLevelUpData bufbeforeData = GameSystem.instance.master_data_service.masterSkillLevelUps[bufbefore] ;
									if ( bufafterData.level - bufbeforeData.level >= 1)
									{
										state_machine_.main_state_machine_.CostumeList.costumeData.skillLvUpId1 = bufafter;
										state_machine_.main_state_machine_.CostumeList.costumeData.skillLvUpId2 = state_machine_._CostumeResponsLvUpData.after.skillLvUpId2;
										state_machine_.SetState<CostumePowerUpSkillLevelUpState>();
									}
									else
									{
										state_machine_.SetState<CostumePowerUpSkillExpUpState>();
									}
								}
								else
								{
									state_machine_.SetState<CostumePowerUpApiLoadState>();
								}
							}
						}
					}
				}
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log( "CostumePowerUpAnimationState Exit." );
				base.OnExit();
			}

			/// <summary>
			/// The strength response replaces the local costume data at once, while the level check
			/// in OnUpdate still reads the saved before and after.
			/// </summary>
			private void StrengthSuccess(WebClient.API.costumeStrength2Respons response)
			{
				state_machine_._CostumeResponsLvUpData = response.costumeList;
				state_machine_.main_state_machine_.CostumeList.costumeData = response.costumeList.after;
				is_success = true;
			}

			/// <summary>
			/// The skill response keeps the local costume data, and OnUpdate and the skill result
			/// states copy over only the fields they need.
			/// </summary>
			private void SkillSuccess( WebClient.API.costumeSkill2Respons response )
			{
				state_machine_._CostumeResponsLvUpData = response.costumeList;
				is_success = true;
			}

			/// <summary>
			/// Hides the level-up window left from the awake confirm, so OnUpdate can turn it on
			/// again for the result.
			/// </summary>
			private void AwakeSuccess(WebClient.API.costumeEvolRespons respons)
			{
				state_machine_._CostumeResponsAwakeData = respons.costumeList;
				state_machine_.main_state_machine_.CostumeList.costumeData = respons.costumeList;
				Debug.Log( respons.costumeList );
				state_machine_._ObjList["WeaponLevelUp"].SetActive( false );
				is_success = true;
			}


			/// <summary>
			/// Clears loading and re-enables input so the error window can be used; its result
			/// comes back through ErrorState.
			/// </summary>
			private void Error(WebClient.API.ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, this.ErrorState);
			}

			/// <summary>
			/// Retry enters this state again and resets the step counter; declining leaves for the
			/// home menu.
			/// </summary>
			private void ErrorState(bool result)
			{
				if (result)
				{
					state_machine_.SetState<CostumePowerUpAnimationState>();
					l_state = 0;
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
				}
			}
		}

		/// <summary>
		/// Reloads the costume power-up data each time a result is done. When level, skill and
		/// awakening are all at their limit, it shows an alert and returns to the costume list
		/// instead.
		/// </summary>
		public class CostumePowerUpApiLoadState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log("CostumePowerUpApiLoadState OnEnter");
				// Skill counts as maxed when there is no skill id or its master level is 10 or
				// more; awakening counts as maxed when the master's evolution flag is 0 or the
				// costume's evolution has reached its rarity.
				if (state_machine_.main_state_machine_.CostumeList.costumeData.costumeLevel >= state_machine_.main_state_machine_.CostumeList.costumeData.costumeMaxLv)
				{
					MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
					if (state_machine_.main_state_machine_.CostumeList.costumeData.skillLvUpId1 <= 0 ||
                        masterSkillLevelUps[state_machine_.main_state_machine_.CostumeList.costumeData.skillLvUpId1].level >= 10 )
					{
						MasterCharacterCostumeData master       = GameSystem.instance.master_data_service.masterCharacterCostumes[state_machine_.main_state_machine_.CostumeList.costumeData.costumeId];
						if (master.evolution == 0 || state_machine_.main_state_machine_.CostumeList.costumeData.evolution >= master.rarity)
						{
							state_machine_._ObjList["PresentGetWindow"].SetActive( true );
							TrainingSelect_Present.PresentGetWindowCtrl bufWindow = state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>();
							bufWindow.AnyAlert.SetActive( true );
							// Alert text saying costume level, skill level and awakening are all
							// at maximum and the screen will return to the list.
							bufWindow.SetAnyAlertParam( "衣装レベル・スキルレベル・覚醒度が最大になったので、\n一覧に戻ります" );
							state_machine_.SetCommonPopUp(
								bufWindow.AnyAlert.transform,
									() =>
								{
									state_machine_.hideUI();
									state_machine_._ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().ReleasePoolData();
									state_machine_._GridTop.DestoryPoolData();
									state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
									state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CostumeList.CostumeListState>().SetMainStateMachine( state_machine_.main_state_machine_ );
									state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CostumeList.CostumeListState>().Show();
									state_machine_.Hide();
								},null
							);
							return;
						}
					}
				}
				// Starts the loader that OnUpdate polls through IsResult.
				state_machine_._costumeData.Start(1);
				state_machine_.main_state_machine_.LoadingObjEnable(true);
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				if (state_machine_._costumeData.IsResult)
				{
					// IsResult is cleared first so this block runs once for each load.
					state_machine_._costumeData.IsResult = false;
					state_machine_.main_state_machine_.LoadingObjEnable(false);
					MasterCharacterCostumeData master = GameSystem.instance.master_data_service.masterCharacterCostumes[state_machine_.main_state_machine_.CostumeList.costumeData.costumeId];
					state_machine_._magnicationData = new TrainingSelect_Present.PresentGridTop.MagnicationData();
					// The selected type follows _DispType, which the init state resets on each
					// entry.
					state_machine_._magnicationData.selectedType = (TrainingSelect_Present.PresentGridTop.SelectedType)( state_machine_._DispType + 1 );
					state_machine_._magnicationData.selectedMode = TrainingSelect_Present.PresentGridTop.SelectedMode.Costume;
					state_machine_._magnicationData.characterId = master.characterId;
					state_machine_._magnicationData.normalMag            = state_machine_._costumeData.ResponseData.normalUpExp;
					state_machine_._magnicationData.allSpecialMag		 = state_machine_._costumeData.ResponseData.campaignUpExp;
					state_machine_._magnicationData.allPowUpParam		 = state_machine_._costumeData.ResponseData.campaignParam;
					state_machine_._magnicationData.allPowUpId			 = state_machine_._costumeData.ResponseData.campaignType;
					state_machine_._magnicationData.campaignInfo         = state_machine_._costumeData.ResponseData.campaignInfo;
					WebClient.Struct.CostumeListData CostumeList = state_machine_.main_state_machine_.CostumeList;
					MasterEvolutions masterEvolutions = GameSystem.instance.master_data_service.masterEvolutions;
					// Evolution data is looked up only while evolution is below a positive rarity;
					// if no record matches, evolData keeps its previous value.
					if ( CostumeList.costumeData.evolution < master.rarity && master.rarity > 0)
					{
						MasterEvolutionData bufData = masterEvolutions.GetByCostume( master.rarity, CostumeList.costumeData.evolution, CostumeList.costumeData.costumeId );
						if ( bufData != null )
						{
							CostumeList.evolData = new WebClient.Struct.EvolData();
							CostumeList.evolData.evolId        = bufData.id;
							CostumeList.evolData.evolItemId    = bufData.itemId;
							CostumeList.evolData.evolItemValue = bufData.cnt;
						}
					}
					// The item list is fetched after each load so the evolution item counts stay
					// up to date.
					state_machine_.SetState<CostumePowerUpItemLoadState>();
				}
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log("CostumePowerUpApiLoadState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// Waits for the awake result window to close, then hides it and reloads the data.
		/// </summary>
		public class CostumePowerUpAwakeResultState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpAwakeResultState OnEnter" );
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				if ( state_machine_._ObjList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().isEndCheck )
				{
					state_machine_._ObjList["WeaponLevelUp"].SetActive( false );
					state_machine_.SetState<CostumePowerUpApiLoadState>();
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// Opens the awake confirmation window with the costume data and the owned evolution item
		/// count. It then waits for the player to confirm or cancel it.
		/// </summary>
		public class CostumePowerUpAwakeState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpAwakeState OnEnter" );
				WebClient.Struct.CostumeListData    CostumeList = state_machine_.main_state_machine_.CostumeList;
				
				int                                 Items_before_cnt = 0;
				List<WebClient.Struct.Item>         Items = state_machine_.getCostumeEvolItemList();
				if ( Items != null && Items.Count > 0 )
				{
					Items_before_cnt = Items[0].cnt;
				}
				state_machine_._ObjList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().SetCostumeData( CostumeList );
                state_machine_._ObjList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().Show( state_machine_._Root,
                    TrainingSelect_LevelUpWindow.LevelUpStepOne.DispState.AwakeCostume,
					0, state_machine_._DispType == DispType.Awake, Items_before_cnt, null );
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				if( state_machine_._ObjList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().isEndCheck )
				{
					// GetResult true means confirmed: the UI is hidden and the animation state
					// sends the evolution request. Otherwise the window is closed and the screen
					// is rebuilt.
					if( state_machine_._ObjList["WeaponLevelUp"].GetComponent<WeaponLevelUpCtrl>().GetResult )
					{
						state_machine_.hideUI();
						state_machine_.SetState<CostumePowerUpAnimationState>();
					}
					else
					{
						state_machine_._ObjList["WeaponLevelUp"].SetActive( false );
						state_machine_.SetState<CostumePowerUpInitState>();
					}
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// Loads the "bg_lab" background and moves to the model load in its callback.
		/// </summary>
		public class CostumePowerUpBgLoadState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				state_machine_.main_state_machine_.BGLoad( "bg_lab", () => { state_machine_.SetState<CostumePowerUpModelLoadState>(); } );
				base.OnEnter();
			}
		}

		/// <summary>
		/// Fetches the item list as a retry path; on success it always goes to the model load,
		/// whatever isInitFlag is.
		/// </summary>
		public class CostumePowerUpConnectItemState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			private WebClient.API.itemListAPI    _API;
			public override void OnEnter()
			{
				_API = new WebClient.API.itemListAPI();
				_API.success_handler = new WebClient.APIRequest<WebClient.API.itemListRespons>.SuccessHandle( Success );
				_API.failure_handler = new WebClient.APIRequest<WebClient.API.itemListRespons>.FailureHandle( Error );
				_API.Request();
				state_machine_.main_state_machine_.LoadingObjEnable( true );
				base.OnEnter();
			}
			private void Success( WebClient.API.itemListRespons responce )
			{
				state_machine_._ItemRespons = responce;
				state_machine_.main_state_machine_.LoadingObjEnable( false );
				state_machine_.SetState<CostumePowerUpModelLoadState>();
			}
			private void Error( WebClient.API.ErrorClass responce )
			{
				GameSystem.instance.loading_indicator.SetActive( false );
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open( responce, true, false, this.ErrorState );
			}

			private void ErrorState( bool result )
			{
				if ( result )
				{
					state_machine_.SetState<CostumePowerUpConnectItemState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
				}
			}
		}
		/// <summary>
		/// Fills the status window, sorts and filters the material list from the last API load into
		/// the grid, sets the Sort and Filter labels, then moves to DispState. The preview and drag
		/// callbacks below are handed to the grid here.
		/// </summary>
		public class CostumePowerUpDispInitState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpDispInitState OnEnter" );
				List<WebClient.API.presentListRespons.PresentCostumeData>        bufCostumeList = null;
				MasterCharacterCostumes _master = GameSystem.instance.master_data_service.masterCharacterCostumes;
				WebClient.Struct.CostumeData bufCostumeData = state_machine_.main_state_machine_.CostumeList.costumeData;
				MasterSkillLevelUps bufSkillMaster = GameSystem.instance.master_data_service.masterSkillLevelUps;
				int costume_id    = bufCostumeData.costumeId;
				int bufLevel1     = bufCostumeData.costumeLevel;
				int SkillId       = 0;
				int bufTotalPoint = 0;
				// Adds the exp needed for each level from 2 up to the current level; the exp
				// inside the current level is what remains, e.g. at level 3 WeaponExp(2) and
				// WeaponExp(3) are taken from exp.
				for( int i = 2 ; i <= bufLevel1 ; i++ )
				{
					bufTotalPoint += Common.CharaParamUtility.WeaponExp( i );
				}
				int bufExp            = bufCostumeData.exp - bufTotalPoint;
				int bufNextExp        = bufCostumeData.nextLevelExp ;

				if(bufCostumeData.skillLvUpId1 > 0)
				{
					SkillId = bufSkillMaster[bufCostumeData.skillLvUpId1].level;
				}
				int bufSkillId2       = 0;
				if(bufCostumeData.skillLvUpId2 > 0)
				{
					bufSkillId2 = bufSkillMaster[bufCostumeData.skillLvUpId2].level;
				}
				// At max level the upper UI gets 0 as next exp instead of nextLevelExp.
				if(bufLevel1 >= bufCostumeData.costumeMaxLv )
				{
					state_machine_._StatusWindow.UpperUI.SetParam( bufLevel1, 0 );
				}
				else
				{
					state_machine_._StatusWindow.UpperUI.SetParam( bufLevel1, bufCostumeData.nextLevelExp );
				}
				// The bar runs from the exp earned inside this level to that amount plus what the
				// next level needs.
				state_machine_._StatusWindow.UpperUI.SetExpBarParam( bufExp, bufExp + bufNextExp );
				state_machine_._StatusWindow.BottomUI.SetCostumeParam( costume_id, bufLevel1, SkillId, bufSkillId2 );
				// Each ordering breaks ties by costumeId, so equal keys keep a stable order across
				// rebuilds.
				switch(state_machine_._sortNo)
				{
					case (int)SortDisp.LevelUpper:
					{
						bufCostumeList = state_machine_._costumeData.ResponseData.costumeList.OrderBy( p => _master[p.costumeId].baseEndurancePoint ).ThenBy( p => p.costumeId ).ToList();
						break;
					}
					case (int)SortDisp.LevelDowner:
					{
						bufCostumeList = state_machine_._costumeData.ResponseData.costumeList.OrderByDescending( p => _master[p.costumeId].baseEndurancePoint ).ThenBy( p => p.costumeId ).ToList();
						break;
					}
					case (int)SortDisp.GardUpper:
					{
						bufCostumeList = state_machine_._costumeData.ResponseData.costumeList.OrderBy( p => _master[p.costumeId].baseAgilityPoint ).ThenBy( p => p.costumeId ).ToList();
						break;
					}
					case (int)SortDisp.GardDowner:
					{
						bufCostumeList = state_machine_._costumeData.ResponseData.costumeList.OrderByDescending( p => _master[p.costumeId].baseAgilityPoint ).ThenBy( p => p.costumeId ).ToList();
						break;
					}
					case (int)SortDisp.SpeedUpper:
					{
						bufCostumeList = state_machine_._costumeData.ResponseData.costumeList.OrderBy( p => _master[p.costumeId].rarity ).ThenBy( p => p.costumeId ).ToList();
						break;
					}
					case (int)SortDisp.SpeedDowner:
					{
						bufCostumeList = state_machine_._costumeData.ResponseData.costumeList.OrderByDescending( p => _master[p.costumeId].rarity ).ThenBy( p => p.costumeId ).ToList();
						break;
					}
				}

				// Entry id -1 keeps every costume; any other id keeps only costumes whose master
				// characterId matches.
				if(state_machine_._FilterList[state_machine_._filterNo].characterId != -1)
				{
					bufCostumeList = bufCostumeList.Where( p => _master[p.costumeId].characterId == state_machine_._FilterList[state_machine_._filterNo].characterId ).ToList();
				}
				bool    flag = false;
				// With neither the level nor the skill button active, no list is passed and Sort
				// and Filter are hidden; flag tells the grid about this case.
				if ( !( state_machine_._ButtonList.isLevelActive || state_machine_._ButtonList.isSkillActive ) )
				{
					bufCostumeList = null;
					state_machine_._ObjList["Sort"].SetActive( false );
					state_machine_._ObjList["Filter"].SetActive( false );
					flag = true;
				}
				state_machine_._GridTop.CostumeDataCreate( bufCostumeList, state_machine_._magnicationData, true, flag, PushPresent, DropPresent, onDragStart, onDragEnd, onDescriptionWindowStart, onDescriptionWindowEnd );
				state_machine_._ObjList["Sort"].GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().SetParam( state_machine_._SortList[state_machine_._sortNo] );
				state_machine_._ObjList["Filter"].GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().SetParam( state_machine_._FilterList[state_machine_._filterNo].name );
				state_machine_.isInitFlag = true;
				// The grid marks the costume being strengthened; PushPresent compares against it
				// to pick the campaign point path.
				state_machine_._GridTop.TargetItemId = state_machine_.main_state_machine_.CostumeList.costumeData.costumeId;
				state_machine_.SetState<CostumePowerUpDispState>();
				base.OnEnter();
			}
			public override void OnExit()
			{
				Debug.Log( "CostumePowerUpDispInitState OnExit" );
				state_machine_.showUI();
				base.OnExit();
			}
			/// <summary>
			/// Previews what the pushed material would give. It shows the remaining exp and, once a
			/// level would be gained, the new level and stats in the highlight colour; in skill
			/// mode it shows the new skill level.
			/// </summary>
			private void PushPresent( TrainingSelect_Present.PresentItem in_present_item )
			{
				if(state_machine_.isAutoRotateEnable() == false)
				{
					state_machine_._DropCollider.SetActive( true );
					state_machine_.main_state_machine_.TapControll(false);
				}				
				Color bufRed = new Color( 1.0f, 0f, 168.0f / 255.0f );
				WebClient.Struct.CostumeData bufCostumeData = state_machine_.main_state_machine_.CostumeList.costumeData;
				// Base points come from the pushed costume's addReforcePoint; the grid's campaign
				// lookup recalculates them only when the pushed id equals TargetItemId.
				int                         bufTotalPoint = GameSystem.instance.master_data_service.masterCharacterCostumes[in_present_item.ItemId].addReforcePoint;
				if ( state_machine_._GridTop.TargetItemId == in_present_item.ItemId )
				{
					bufTotalPoint = state_machine_._GridList.GetComponent<TrainingSelect_Present.PresentGridTop>().GetCampaingData( GameSystem.instance.master_data_service.masterCharacterCostumes[in_present_item.ItemId].characterId, bufTotalPoint, state_machine_._magnicationData );
				}
				TrainingSelect_Common.StatusWindow.BottomUI.BottomUICtrl    bufBottom = state_machine_._StatusWindow.BottomUI;
				TrainingSelect_Common.StatusWindow.UpperUI.UpperUICtrl      bufUpper = state_machine_._StatusWindow.UpperUI;
				int bufCount = bufTotalPoint;
				// Adds the grid's current total; if the pushed item already shows a check, its own
				// points are taken back out, which leaves only the grid total.
				bufTotalPoint += state_machine_._GridList.GetComponent<TrainingSelect_Present.PresentGridTop>().TotalPoint;
				if ( in_present_item.isCheckIcon )
				{
					bufTotalPoint -= bufCount;
				}
				if(state_machine_._DispType == DispType.LevelUp)
				{
					bufUpper.SetRemainingExp( bufTotalPoint );
					// Below the exp needed for the next level, only the remaining exp is shown and
					// the stat preview is left as is.
					if( bufTotalPoint - bufCostumeData.nextLevelExp < 0 )
					{
						return;
					}
					int addLevel = 0;
					// Above level 1, nextLevelExp pays for the first level; the loop then pays
					// WeaponExp for each further level. E.g. level 3, nextLevelExp 50, total 120
					// and WeaponExp(5) of 100 gives 70 after one level, then -30, so level 4.
					if ( bufCostumeData.costumeLevel - 1 > 0 )
					{
						bufTotalPoint -= bufCostumeData.nextLevelExp;
						addLevel++;
					}
					int exp = 0;
					while( bufTotalPoint >= 0 )
					{
						exp = Common.CharaParamUtility.WeaponExp( bufCostumeData.costumeLevel + addLevel + 1 );
						bufTotalPoint -= exp;
						if ( bufTotalPoint >= 0 )
						{
							addLevel++;
						}
					}
					int level = bufCostumeData.costumeLevel + addLevel;
					// Clamped to costumeMaxLv, so addLevel becomes the distance to the cap.
					if( level >= bufCostumeData.costumeMaxLv )
					{
						level = bufCostumeData.costumeMaxLv;
						addLevel = bufCostumeData.costumeMaxLv - bufCostumeData.costumeLevel;
						bufTotalPoint = 0;
					}
					// Stat gains are the difference between the stats at the previewed level and
					// at the current level.
					int nextParam = Common.CharaParamUtility.EnduranceParam( bufCostumeData.costumeId, level );
					int addEnduranceParam = nextParam - Common.CharaParamUtility.EnduranceParam( bufCostumeData.costumeId, bufCostumeData.costumeLevel );
					int nextGard = Common.CharaParamUtility.AgilityParam( bufCostumeData.costumeId, level );
					int addAgilityParam = nextGard - Common.CharaParamUtility.AgilityParam( bufCostumeData.costumeId, bufCostumeData.costumeLevel );
					bufUpper.SetLevelParam( level, bufRed, addLevel );
					bufBottom.SetCostumeText( nextParam, nextGard, addEnduranceParam, addAgilityParam );
					bufBottom.SetCostumeColor( bufRed );
				}
				else if(state_machine_._DispType == DispType.SkillLevelUp)
				{
					// Walks forward from skillLvUpId1 through consecutive master ids while the
					// next id's needReinforcePoint fits skillExp1 plus the points, stopping at
					// level 10. E.g. exp 30 plus 20 points reaches an id needing 40, but not one
					// after it needing 80.
					int bufSkillLvUp1 = bufCostumeData.skillLvUpId1;
					int bufSkillBefore = bufCostumeData.skillExp1 + bufTotalPoint;
					MasterSkillLevelUps bufSkillMaster = GameSystem.instance.master_data_service.masterSkillLevelUps;
					int bufSkillAfter = 0;
					while (true)
					{
						if(bufSkillMaster[bufSkillLvUp1 + bufSkillAfter].level >= 10 )
						{
							break;
						}
						if (bufSkillMaster[bufSkillLvUp1 + bufSkillAfter + 1].needReinforcePoint <= bufSkillBefore )
						{
							bufSkillAfter += 1;
						}
						else
						{
							break;
						}
					}
					// No step gained leaves the skill preview unchanged.
					if ( bufSkillAfter <= 0)
					{
						return;
					}
					bufBottom.SetSkill1Text( bufSkillMaster[bufSkillLvUp1 + bufSkillAfter].level.ToString() );
					bufBottom.SetSkill1Color( bufRed );
				}
			}
			/// <summary>
			/// Restores the status window to the costume's current level, stats and skill level in
			/// black once a material is dropped.
			/// </summary>
			private void DropPresent( TrainingSelect_Present.PresentItem in_present_item )
			{
				WebClient.Struct.CostumeData bufCostumeData = state_machine_.main_state_machine_.CostumeList.costumeData;
				TrainingSelect_Common.StatusWindow.UpperUI.UpperUICtrl  bufUpper = state_machine_._StatusWindow.UpperUI;
				TrainingSelect_Common.StatusWindow.BottomUI.BottomUICtrl bufBottom = state_machine_._StatusWindow.BottomUI;
				bufUpper.SetParam( bufCostumeData.costumeLevel, bufCostumeData.nextLevelExp );
				int bufEnduranceParam = Common.CharaParamUtility.EnduranceParam( bufCostumeData.costumeId, bufCostumeData.costumeLevel );
				int bufAgilityParam = Common.CharaParamUtility.AgilityParam( bufCostumeData.costumeId, bufCostumeData.costumeLevel );
				bufBottom.SetCostumeText( bufEnduranceParam, bufAgilityParam, -1, -1 );
				bufBottom.SetCostumeColor( Color.black );
				if ( bufCostumeData.skillLvUpId1 > 0 )
				{
					MasterSkillLevelUps bufSkillMaster = GameSystem.instance.master_data_service.masterSkillLevelUps;
					bufBottom.SetSkill1Text( bufSkillMaster[bufCostumeData.skillLvUpId1].level.ToString() );
					bufBottom.SetSkill1Color( Color.black );
				}
				if(state_machine_.isAutoRotateEnable() == false)
				{
					state_machine_._DropCollider.SetActive( false );
					state_machine_.main_state_machine_.TapControll( true );
				}				
			}
			private void onDragStart( TrainingSelect_Present.PresentItem in_present_item )
			{
				if(state_machine_.isAutoRotateEnable())
				{
					return;
				}
				state_machine_.main_state_machine_.TapControll( false );
			}
			/// <summary>
			/// Taps come back on after a drag unless a description window is open, in which case
			/// they are turned off again.
			/// </summary>
			private void onDragEnd( TrainingSelect_Present.PresentItem in_present_item )
			{
				if(state_machine_.isAutoRotateEnable())
				{
					return;
				}
				state_machine_.main_state_machine_.TapControll( true );
				if ( state_machine_._GridTop.isDescriptionWindow )
				{
					state_machine_.main_state_machine_.TapControll( false );
				}
			}
			private void onDescriptionWindowEnd()
			{
				if(state_machine_.isAutoRotateEnable())
				{
					return;
				}
				state_machine_.main_state_machine_.TapControll( true );
			}
			private void onDescriptionWindowStart()
			{
				if(state_machine_.isAutoRotateEnable())
				{
					return;
				}
				state_machine_.main_state_machine_.TapControll(false);
			}
		}

		/// <summary>
		/// Idle state of the screen: it waits for the sort/filter window to close or for the grid
		/// to report a costume drop, and binds the back key to onBack.
		/// </summary>
		public class CostumePowerUpDispState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			TrainingSelect_Common.SortWindow_Single sortWindow;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpDispState OnEnter" );
				sortWindow = state_machine_._ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>();
				if(state_machine_.isAutoRotateEnable())
				{
					state_machine_.main_state_machine_._CharaDetailModel.PlayRotate();
				}
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent(delegate { state_machine_.onBack(); });
				if(state_machine_.isAutoRotateEnable() == false)
				{
					state_machine_.main_state_machine_.TapControll( true );
				}
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				// When the shared window closes, its line index goes to _sortNo or _filterNo
				// depending on isSort. The scroll view goes back to depth 3, and the init state
				// rebuilds the grid with the new order.
				if (sortWindow.IsEnd() == true)
				{
					sortWindow.gameObject.SetActive( false );
					state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
					sortWindow.SetEnd( false );
					if ( state_machine_.isSort )
					{
						state_machine_._sortNo = sortWindow.GetLineSortID();
					}
					else
					{
						state_machine_._filterNo = sortWindow.GetLineSortID();
					}
					GameSystem.instance.android_backkey.Reset();
					state_machine_.SetState<CostumePowerUpInitState>();
				}
				else if(state_machine_._GridTop.GetDropState == TrainingSelect_Present.PresentGridTop.PresentDrop.Costume)
				{
					if ( state_machine_.isAutoRotateEnable() == true )
					{
						state_machine_.main_state_machine_._CharaDetailModel.StopRotate();
					}
					else
					{
						state_machine_.main_state_machine_.TapReset();
						state_machine_.main_state_machine_.TapControll( false );
					}
					state_machine_.main_state_machine_.CenterStandingCharacter();
					GameSystem.instance.android_backkey.Reset();
					state_machine_.ButtonEnable(false);
					state_machine_.SetState<CostumePowerUpAlertState>();
				}
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log( "CostumePowerUpDispState OnExit" );
				base.OnExit();
			}
		}

		/// <summary>
		/// Shows the exp-gained popup using the new level and the next exp from before and after;
		/// OK closes it and reloads.
		/// </summary>
		public class CostumePowerUpExpUpState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			TrainingSelect_Present.PresentGetWindowCtrl window;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpExpUpState OnEnter" );
				state_machine_._ObjList["PresentGetWindow"].SetActive( true );
				window = state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>();
				window.ExpUp.SetActive( true );
				WebClient.Struct.CostumeData beforeCostumeData = state_machine_._CostumeResponsLvUpData.before;
				WebClient.Struct.CostumeData afterCostumeData = state_machine_._CostumeResponsLvUpData.after;
				window.SetExpUp( afterCostumeData.costumeLevel , beforeCostumeData.nextLevelExp , afterCostumeData.nextLevelExp );
				state_machine_.SetCommonPopUp(
				window.ExpUp.transform,
					() =>
					{
						OkAction();
					}
				);
				base.OnEnter();
			}

			private void OkAction()
			{
				window.ExpUp.SetActive( false );
				window.gameObject.SetActive( false );
				state_machine_.SetState<CostumePowerUpApiLoadState>();
			}
		}

		/// <summary>
		/// Sets up the screen for the current costume: it binds Sort and Filter, creates the grid
		/// pool and picks the mode and the state of each mode button. The sort window is also
		/// initialized here before moving to DispInitState.
		/// </summary>
		public class CostumePowerUpInitState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpInitState OnEnter" );
				state_machine_._ObjList["Sort"].GetComponent<TrainingSelect_ItemList.SortButtonCtrl>().onPush( OpenSortWindow );
				state_machine_._ObjList["Filter"].GetComponent<TrainingSelect_ItemList.FilterButtonCtrl>().onPush( OpenFilterWindow );
				state_machine_._GridTop = state_machine_._GridList.GetComponent<TrainingSelect_Present.PresentGridTop>();
				state_machine_._GridTop.CreatePoolData( string.Empty );
				state_machine_._GridTop.AndroidBackKey = state_machine_.onBack;
				WebClient.Struct.CostumeListData    CostumeApiData = state_machine_.main_state_machine_.CostumeList;
				MasterSkillLevelUps      masterSkillLevelUps       = GameSystem.instance.master_data_service.masterSkillLevelUps;
				MasterCharacterCostumeData master                  = GameSystem.instance.master_data_service.masterCharacterCostumes[CostumeApiData.costumeData.costumeId];
				int                        CostumeLv               = CostumeApiData.costumeData.costumeLevel;

				// The mode starts as NONE, then skill mode is set if the skill can still rise, and
				// level mode last, so level mode wins when both apply.
				state_machine_._DispType = DispType.NONE;

				state_machine_.ButtonEnable( true );
				if(CostumeApiData.costumeData.skillLvUpId1 > 0 &&
                  masterSkillLevelUps[CostumeApiData.costumeData.skillLvUpId1].level < 10 )
				{
					state_machine_._DispType = DispType.SkillLevelUp;
					state_machine_._ButtonList.SetSkillEnable( ButtonParamCtrl.ButtonType.Selected );
					state_machine_._ButtonList.onSkillPush( onSkill );
				}
				else
				{
					state_machine_._ButtonList.SetSkillEnable( ButtonParamCtrl.ButtonType.Disable );
				}
				if ( CostumeLv < CostumeApiData.costumeData.costumeMaxLv)
				{
					state_machine_._DispType = DispType.LevelUp;
					state_machine_._ButtonList.SetLevelEnable( ButtonParamCtrl.ButtonType.Selected );
					state_machine_._ButtonList.onLevelPush( onLevel );
				}
				else
				{
					state_machine_._ButtonList.SetLevelEnable( ButtonParamCtrl.ButtonType.Disable );
				}
				// Awake is offered only at max level, with evolution below rarity and the master's
				// evolution flag at 1; it is set Active rather than Selected because pushing it
				// opens the confirm window.
				if(CostumeLv >= CostumeApiData.costumeData.costumeMaxLv &&
					CostumeApiData.costumeData.evolution < master.rarity &&  master.evolution == 1)
				{
					state_machine_._ButtonList.SetAwakeEnable( ButtonParamCtrl.ButtonType.Active );
					state_machine_._ButtonList.onAwakePush( onAwake );
				}
				else
				{
					state_machine_._ButtonList.SetAwakeEnable( ButtonParamCtrl.ButtonType.Disable );
				}

				state_machine_._ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().WindowRoot = state_machine_._Root.gameObject;
				state_machine_._ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Initialize( "CostumePowerUpSort");
				// Reset so the sort window's result counts as a filter choice unless the Sort
				// button sets it again.
				state_machine_.isSort = false;
				state_machine_.SetState<CostumePowerUpDispInitState>();
				base.OnEnter();
			}
			public override void OnExit()
			{
				Debug.Log( "CostumePowerUpInitState OnExit" );
				state_machine_.showUI();
				base.OnExit();
			}
			/// <summary>
			/// Opens the shared window with the sort labels; depth 0 drops the scroll view while
			/// the window is open.
			/// </summary>
			private void OpenSortWindow()
			{
				if(state_machine_.isAutoRotateEnable() == false)
				{
					state_machine_.main_state_machine_.TapControll( false );
				}
				state_machine_.isSort = true;
				state_machine_._ObjList["SortWindow_Single"].SetActive( true );
				state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
				state_machine_._ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Show( state_machine_._SortList, state_machine_._sortNo );
			}

			/// <summary>
			/// Opens the same window with the filter names, marked by isSort false.
			/// </summary>
			private void OpenFilterWindow()
			{
				if(state_machine_.isAutoRotateEnable() == false)
				{
					state_machine_.main_state_machine_.TapControll( false );
				}
				state_machine_.isSort = false;
				state_machine_._ObjList["SortWindow_Single"].SetActive( true );
				state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
				List<string>    bufList = new List<string>();
				foreach(var x in state_machine_._FilterList)
				{
					bufList.Add( x.name );
				}
				state_machine_._ObjList["SortWindow_Single"].GetComponent<TrainingSelect_Common.SortWindow_Single>().Show( bufList, state_machine_._filterNo );
			}

			/// <summary>
			/// Switches to level mode and rebuilds the grid; pushing the mode already selected does
			/// nothing.
			/// </summary>
			private void onLevel()
			{
				if(state_machine_._DispType == DispType.LevelUp)
				{
					return;
				}
				state_machine_._DispType = DispType.LevelUp;
				state_machine_._ButtonList.SetLevelEnable( ButtonParamCtrl.ButtonType.Selected);
				state_machine_.SetState<CostumePowerUpDispInitState>();
			}
			private void onSkill()
			{
				if ( state_machine_._DispType == DispType.SkillLevelUp )
				{
					return;
				}
				state_machine_._DispType = DispType.SkillLevelUp;
				state_machine_._ButtonList.SetSkillEnable( ButtonParamCtrl.ButtonType.Selected );
				state_machine_.SetState<CostumePowerUpDispInitState>();
			}
			/// <summary>
			/// Enters awake mode without rebuilding the grid: it stops the model, centres the
			/// character and opens the confirm window.
			/// </summary>
			private void onAwake()
			{
				state_machine_._DispType = DispType.Awake;
				state_machine_._ButtonList.SetAwakeEnable( ButtonParamCtrl.ButtonType.Selected );
				GameSystem.instance.android_backkey.Reset();
				if(state_machine_.isAutoRotateEnable() == true)
				{
					state_machine_.main_state_machine_._CharaDetailModel.StopRotate();
				}
				else
				{
					state_machine_.main_state_machine_.TapReset();
					state_machine_.main_state_machine_.TapControll( false );
				}			
				state_machine_.main_state_machine_.CenterStandingCharacter();
				state_machine_.SetState<CostumePowerUpAwakeState>();
			}
		}		

		/// <summary>
		/// Fetches the item list after each data load; success goes to the init state once the
		/// screen has been built, or to the model load on the first pass.
		/// </summary>
		public class CostumePowerUpItemLoadState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{

			private WebClient.API.itemListAPI    _API;
			public override void OnEnter()
			{
				_API = new WebClient.API.itemListAPI();
				_API.success_handler = new WebClient.APIRequest<WebClient.API.itemListRespons>.SuccessHandle( Success );
				_API.failure_handler = new WebClient.APIRequest<WebClient.API.itemListRespons>.FailureHandle( Error );
				_API.Request();
				state_machine_.main_state_machine_.LoadingObjEnable( true );
				base.OnEnter();
			}
			private void Success( WebClient.API.itemListRespons responce )
			{
				state_machine_._ItemRespons = responce;
				state_machine_.main_state_machine_.LoadingObjEnable( false );
				if ( state_machine_.isInitFlag )
				{
					state_machine_.SetState<CostumePowerUpInitState>();
				}
				else
				{
					state_machine_.SetState<CostumePowerUpModelLoadState>();
				}
			}
			private void Error( WebClient.API.ErrorClass responce )
			{
				GameSystem.instance.loading_indicator.SetActive( false );
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open( responce, true, false, this.ErrorState );
			}

			/// <summary>
			/// Retry goes through ConnectItemState, whose success always leads to the model load.
			/// </summary>
			private void ErrorState( bool result )
			{
				if ( result )
				{
					state_machine_.SetState<CostumePowerUpConnectItemState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
				}
			}
		}

		/// <summary>
		/// Shows the costume level-up popup from before and after; OK shows any new episodes, or
		/// else reloads.
		/// </summary>
		public class CostumePowerUpLevelUpState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			TrainingSelect_Present.PresentGetWindowCtrl window;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpLevelUpState OnEnter" );
				state_machine_._ObjList["PresentGetWindow"].SetActive( true );
				window = state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>();
				WebClient.Struct.CostumeData beftData = state_machine_._CostumeResponsLvUpData.before;
				WebClient.Struct.CostumeData aftData = state_machine_._CostumeResponsLvUpData.after;
				window.CostumeLevelUp.SetActive( true );
				window.SetCotumeLevelUp( aftData.costumeId, beftData.costumeLevel, aftData.costumeLevel );
				state_machine_.SetCommonPopUp(
					window.CostumeLevelUp.transform,
					() =>
					{
						OkAction();
					}
				);
				base.OnEnter();
			}

			private void OkAction()
			{
				window.CostumeLevelUp.SetActive( false );
				window.gameObject.SetActive( false );
				// newEpisode may be null or empty, and both mean there is nothing to show.
				if ( state_machine_._CostumeResponsLvUpData.newEpisode != null && state_machine_._CostumeResponsLvUpData.newEpisode.Count > 0 )
				{
					state_machine_.SetState<CostumePowerUpNewEpisodeState>();
				}
				else
				{
					state_machine_.SetState<CostumePowerUpApiLoadState>();
				}
			}
		}

		/// <summary>
		/// Loads the character model for the costume's character and body and head models. The
		/// callback starts the idle animation and binds Title, Home and Back, then enters the init
		/// state.
		/// </summary>
		public class CostumePowerUpModelLoadState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				WebClient.Struct.CostumeListData        CostumeApiData = state_machine_.main_state_machine_.CostumeList;
				MasterCharacterCostumeData master      = GameSystem.instance.master_data_service.masterCharacterCostumes[CostumeApiData.costumeData.costumeId];
				MasterCharacterData        characterdata = GameSystem.instance.master_data_service.masterCharacters[master.characterId];
				state_machine_.main_state_machine_.SetCharacterId( master.characterId );
				string bufAlphabetName = characterdata.alphabetName;
				string bufBodyName     = master.modelBody;
				string bufHeadName     = master.modelHead;
				state_machine_.main_state_machine_._CharaDetailModel.Initialize( bufAlphabetName, bufBodyName, bufHeadName, delegate
				{
					state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation( "idle" );
					if(state_machine_.isAutoRotateEnable() == false)
					{
						state_machine_.main_state_machine_.TapControll( true );
					}
					state_machine_.main_state_machine_.CenterStandingCharacter();
					state_machine_._ObjList["TitleBase"].GetComponent<TrainingSelect_ItemList.TitleCtrl>().SetParam( "衣装の強化" );
					// Home only deletes the model here; the button itself does the rest.
					state_machine_._ObjList["Home"].GetComponent<TrainingSelect_Common.HomeButtonCtrl>().onPush( () => { state_machine_.main_state_machine_._CharaDetailModel.DeleteModel(); } );
					state_machine_._ObjList["Back"].GetComponent<TrainingSelect_Common.BackButtonCtrl>().onPush( state_machine_.onBack , false);
					state_machine_.SetState<CostumePowerUpInitState>();
				} );

				base.OnEnter();
			}
		}

		/// <summary>
		/// Shows one new episode title at a time: OK removes the first entry and enters this state
		/// again while any are left, then reloads.
		/// </summary>
		public class CostumePowerUpNewEpisodeState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpNewEpisodeState Enter." );
				state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>().SetEpisode( state_machine_._CostumeResponsLvUpData.newEpisode[0].title );
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> bufEventList = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				bufEventList.Add( new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>( CommonPopUpWindow.ButtonType.OK,
					delegate
					{
						state_machine_._CostumeResponsLvUpData.newEpisode.RemoveAt( 0 );
						if ( state_machine_._CostumeResponsLvUpData.newEpisode.Count > 0 )
						{
							state_machine_.SetState<CostumePowerUpNewEpisodeState>();
						}
						else
						{
							state_machine_.SetState<CostumePowerUpApiLoadState>();
						}
					}
				) );
				GameSystem.instance.common_popup_window.Open( state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>().NewEpisode.transform, bufEventList );
				base.OnEnter();
			}
		}

		/// <summary>
		/// Shows the skill exp popup and copies the new next skill exp and skill exp into the local
		/// costume, so the next preview starts from them.
		/// </summary>
		public class CostumePowerUpSkillExpUpState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			TrainingSelect_Present.PresentGetWindowCtrl window;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpExpUpState OnEnter" );
				state_machine_._ObjList["PresentGetWindow"].SetActive( true );
				window = state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>();
				WebClient.Struct.CostumeData beforeCostumeData = state_machine_._CostumeResponsLvUpData.before;
				WebClient.Struct.CostumeData afterCostumeData = state_machine_._CostumeResponsLvUpData.after;
				window.SkillExpUp.SetActive( true );
				window.SetBeforeSkillExpUp( beforeCostumeData.skillLvUpId1 , beforeCostumeData.skillLvUpId2 , beforeCostumeData.nextSkillLevelExp );
				window.SetAfterSkillExpUp(  afterCostumeData.skillLvUpId1 , afterCostumeData.skillLvUpId2 , afterCostumeData.nextSkillLevelExp );
				state_machine_.SetCommonPopUp(
					window.SkillExpUp.transform,
					() =>
					{
						OkAction();
					}
				);
				state_machine_.main_state_machine_.CostumeList.costumeData.nextSkillLevelExp = afterCostumeData.nextSkillLevelExp;
				state_machine_.main_state_machine_.CostumeList.costumeData.skillExp1 = afterCostumeData.skillExp1;
				base.OnEnter();
			}

			private void OkAction()
			{
				window.SkillExpUp.SetActive( false );
				window.gameObject.SetActive( false );
				state_machine_.SetState<CostumePowerUpApiLoadState>();
			}
		}

		/// <summary>
		/// Shows the skill level-up popup from before and after skill ids; the new ids were already
		/// copied in the animation state, and here the skill exp fields are copied too.
		/// </summary>
		public class CostumePowerUpSkillLevelUpState : Common.SubStateBase<CostumePowerUpState, TrainingSelect>
		{
			TrainingSelect_Present.PresentGetWindowCtrl window;
			public override void OnEnter()
			{
				Debug.Log( "CostumePowerUpSkillLevelUpState OnEnter" );
				state_machine_._ObjList["PresentGetWindow"].SetActive( true );
				window = state_machine_._ObjList["PresentGetWindow"].GetComponent<TrainingSelect_Present.PresentGetWindowCtrl>();
				WebClient.Struct.CostumeData beforeCostumeData = state_machine_._CostumeResponsLvUpData.before;
				WebClient.Struct.CostumeData afterCostumeData = state_machine_._CostumeResponsLvUpData.after;
				window.SkillLevelUp.SetActive( true );
				window.SetBeforeSkillLevelUp( beforeCostumeData.skillLvUpId1, beforeCostumeData.skillLvUpId2 );
				window.SetAfterSkillLevelUp( afterCostumeData.skillLvUpId1, afterCostumeData.skillLvUpId2 );
				state_machine_.main_state_machine_.CostumeList.costumeData.nextSkillLevelExp = afterCostumeData.nextSkillLevelExp;
				state_machine_.main_state_machine_.CostumeList.costumeData.skillExp1 = afterCostumeData.skillExp1;
				state_machine_.SetCommonPopUp(
					window.SkillLevelUp.transform,
						() =>
					{
						OkAction();
					}
				);
				base.OnEnter();
			}

			private void OkAction()
			{
				window.SkillLevelUp.SetActive( false );
				window.gameObject.SetActive( false );
				state_machine_.SetState<CostumePowerUpApiLoadState>();
			}
		}

	}
}
