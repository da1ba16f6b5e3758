/*
 * Runs the present screen of the training menu as a state machine of nested states. Initialize
 * starts at PresentApiLoadState, which chains the bonds, weapon and costume list loaders into
 * ResponseData. On the first pass the flow then goes through model, background, object creation
 * and button wiring before PresentDispInitState fills the grid for the active tab.
 * PresentDispState watches the grid's drop state and the sort and select windows. A drop leads
 * through an alert or straight to a character talk, then to an add or equip request, then to
 * popups, and finally back to PresentApiLoadState to reload. The nested states share data through
 * fields on the outer object, such as objList, ResponseData, the message counters and the mouth
 * timer. objList must be filled by PresentInitState before any state looks up an entry by name.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using TrainingSelect_Common;
using TrainingSelect_Common.StatusWindow;
using TrainingSelect_ItemList;
using UnityEngine;
using WebClient;
using WebClient.API;
namespace TrainingSelect_Present
{
	/// <summary>
	/// Outer state machine. Each nested state reaches the shared fields below through
	/// state_machine_, and reaches the owning TrainingSelect through main_state_machine_.
	/// </summary>
	public class PresentState : SubStateMachineBase<PresentState, TrainingSelect>
	{
		/// <summary>
		/// The active tab. onSort and PresentDispState cast it by numeric value to
		/// PresentGridTop.PresentData, so its member order is tied to that enum.
		/// </summary>
		private enum DispState
		{
			Weapon,
			Costume,
			Bonds
		}

		private enum HideList
		{
			Discription,
			infoWindow,
			GridList,
			SortButton,
			BackButton,
			MAX
		}

		/// <summary>
		/// The sort index fields are cast straight to this enum, so the label at position 0 of
		/// GetLine1SortList maps to gettime, position 1 to rare_down and position 2 to rare_up.
		/// </summary>
		public enum SortData_Order
		{
			gettime,
			rare_down,
			rare_up,
			none_get,
			MAX
		}

		public class SortData_Filter
		{
			public string name;

			public string id;
		}

		/// <summary>
		/// Index into both GetLine2SortList and GetLine2IDSortList. Index 0 is the leading "all"
		/// entry, whose id is 0.
		/// </summary>
		private int _weaponFilter;

		private int _costumeFilter;

		/// <summary>
		/// Starts on the bonds tab; PresentInitState sets Bonds again each time objects are
		/// created.
		/// </summary>
		private PresentState.DispState _Disp = PresentState.DispState.Bonds;

		/// <summary>
		/// Starts at 1, so the first weapon display uses the second sort label and
		/// SortData_Order.rare_down; _costumeSort starts the same way.
		/// </summary>
		private int _weaponSort = 1;

		private int _costumeSort = 1;

		[SerializeField]
		private Transform _PresentRoot;

		[SerializeField]
		private GameObject _GridList;

		[SerializeField]
		private GameObject _ScrollView;

		[SerializeField]
		private GameObject _TabList;

		[SerializeField]
		private StatusWindowCtrl _StatusWindow;

		[SerializeField]
		private UIButton _TutorialOK;

		[SerializeField]
		private List<GameObject> _LoadObjList;

		[SerializeField]
		private List<MenuUIBase> _MoveList;

		[SerializeField]
		private List<UIButton> _ButtonList;

		/// <summary>
		/// Clones of the _LoadObjList prefabs, keyed by prefab name, built in PresentInitState and
		/// emptied in Hide. The indexer throws KeyNotFoundException for any name that is absent,
		/// such as "Home", "Sort" or "PresentGetWindow".
		/// </summary>
		private Dictionary<string, GameObject> objList;

		/// <summary>
		/// Result of a give action, read by PresentDearUpState, PresentExpUpState and
		/// PresentDispNewOpenEpisodeState. It comes from the add request, is rebuilt from the equip
		/// response in PresentItemApiLoadState, or is filled with fixed levels during the tutorial.
		/// </summary>
		private presentAddRespons ResponseAddData;

		private presentAddAllRespons ResponseAddAllData;

		/// <summary>
		/// List response passed from loader to loader in PresentApiLoadState. Each loader receives
		/// the previous result and hands back its own, so by the last step this holds the bonds,
		/// weapon and costume data together.
		/// </summary>
		private presentListRespons ResponseData;

		/// <summary>
		/// Sorted and filtered view that PresentDispInitState rebuilds from ResponsWeaponDataBase
		/// on every display.
		/// </summary>
		private List<presentListRespons.PresentWeaponData> ResponsWeaponData;

		/// <summary>
		/// Full weapon list from the last load. It is kept as a separate List so that the sorted
		/// view can be replaced without touching it.
		/// </summary>
		private List<presentListRespons.PresentWeaponData> ResponsWeaponDataBase;

		private List<presentListRespons.PresentCostumeData> ResponsCostumeData;

		private List<presentListRespons.PresentCostumeData> ResponsCostumeDataBase;

		private int charaId;

		/// <summary>
		/// Five entries are appended on each entry into PresentButtonInitState.
		/// </summary>
		private List<bool> is_Hide = new List<bool>();

		/// <summary>
		/// Index of the next talk message to play. The script states compare it against
		/// maxMessageCount, the count returned by the talk control's Initialize.
		/// </summary>
		private int nowMessageCount;

		private int maxMessageCount;

		/// <summary>
		/// Filled from the list response at step 4 of PresentApiLoadState. It is passed to the grid
		/// when weapon or costume entries are created, and to GetCampaingData when a gift is
		/// previewed.
		/// </summary>
		private PresentGridTop.MagnicationData _magnicationData = new PresentGridTop.MagnicationData();

		/// <summary>
		/// Reset in Initialize; PresentScriptLoadState reads it to choose emotion group 6 over
		/// group 5.
		/// </summary>
		private bool is_SelectAll;

		/// <summary>
		/// Set at the end of PresentInitState. Once it is true, a later PresentApiLoadState skips
		/// model, background and object creation and goes straight to PresentDispInitState.
		/// </summary>
		private bool isInitFlag;

		/// <summary>
		/// True when the single sort window was opened from Sort, false when opened from Filter.
		/// PresentDispState uses it to decide which index field receives the choice.
		/// </summary>
		private bool isUpper = true;

		/// <summary>
		/// Seconds of talk between face resets to "3002". The script states add Time.deltaTime to
		/// _mouth_blink_time and compare the total against this value; at 60 frames per second that
		/// is about 60 frames.
		/// </summary>
		private float _mouth_blink_ = 1f;

		private float _mouth_blink_time;

		public PresentState()
		{
		}

		public override void Show()
		{
			base.Show();
		}

		/// <summary>
		/// Tears down the clones made by PresentInitState. For each prefab it finds the clone by
		/// name, drops the clone's MenuUIBase from _MoveList, drops the prefab's own UIButton from
		/// _ButtonList, removes the key and destroys the clone.
		/// </summary>
		public override void Hide()
		{
			TabList component = this._TabList.GetComponent<TabList>();
			component.LeftButtonDisable();
			foreach (GameObject current in this._LoadObjList)
			{
				GameObject gameObject = null;
				// TryGetValue leaves gameObject null when the name is absent; the null check below
				// and ObjectDestroy both skip that case.
				this.objList.TryGetValue(current.name, out gameObject);
				if (gameObject != null && gameObject.GetComponent<MenuUIBase>())
				{
					this._MoveList.Remove(gameObject.GetComponent<MenuUIBase>());
				}
				if (current.GetComponent<UIButton>())
				{
					this._ButtonList.Remove(current.GetComponent<UIButton>());
				}
				this.objList.Remove(current.name);
				this.ObjectDestroy(gameObject);
			}
			base.Hide();
		}

		/// <summary>
		/// Caches the character id and clears the select-all and init flags, so every showing
		/// starts with a fresh load from PresentApiLoadState.
		/// </summary>
		protected override void Initialize()
		{
			Debug.Log("PresentState Start");
			this.charaId = base.main_state_machine_.GetCharacterId();
			this.is_SelectAll = false;
			this.isInitFlag = false;
			base.SetState<PresentState.PresentApiLoadState>();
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

		private void ObjectDestroy(GameObject obj)
		{
			if (obj != null)
			{
				UnityEngine.Object.Destroy(obj);
			}
		}

		/// <summary>
		/// Shows the grid first, then every MenuUIBase in _MoveList, which includes the clones that
		/// PresentInitState added.
		/// </summary>
		private void showUI()
		{
			this._GridList.GetComponent<MenuUIBase>().showUI(null);
			using (List<MenuUIBase>.Enumerator enumerator = this._MoveList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MenuUIBase current = enumerator.Current;
					current.showUI(null);
				}
			}
		}

		/// <summary>
		/// Hides the same set that showUI shows, in the same order.
		/// </summary>
		private void hideUI(Action env = null)
		{
			this._GridList.GetComponent<MenuUIBase>().hideUI(null);
			using (List<MenuUIBase>.Enumerator enumerator = this._MoveList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MenuUIBase current = enumerator.Current;
					current.hideUI(null);
				}
			}
		}

		/// <summary>
		/// Labels for the sort window. The chosen position is cast to SortData_Order, so reordering
		/// these entries changes which order each label applies.
		/// </summary>
		private List<string> GetLine1SortList()
		{
			return new List<string>
			{
				"入手順",
				"レア度昇順",
				"レア度降順"
			};
		}

		/// <summary>
		/// Builds the filter labels: "すべて" first, then one first name per character from
		/// GetCharacterData, then the material character when master data has it. This list must
		/// stay parallel to GetLine2IDSortList. For example, with characters 3 and 5 the names are
		/// [all, name3, name5, material] and the ids are [0, 3, 5, MaterialCharaId], so filter
		/// index 2 selects id 5.
		/// </summary>
		private List<string> GetLine2SortList()
		{
			List<string> list = new List<string>();
			MasterCharacters masterCharacters = GameSystem.instance.master_data_service.masterCharacters;
			list.Add("すべて");
			using (List<WebClient.Struct.Character>.Enumerator enumerator = base.main_state_machine_.GetCharacterData().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					WebClient.Struct.Character current = enumerator.Current;
					list.Add(masterCharacters[current.characterId].characterFirstName);
				}
			}
			// The material entry is appended only when the master lookup returns an entry; the id
			// list applies the same check so that both lists keep the same length.
			if (masterCharacters[TrainingSelect.MaterialCharaId] != null)
			{
				list.Add(masterCharacters[TrainingSelect.MaterialCharaId].characterFirstName);
			}
			return list;
		}

		/// <summary>
		/// Ids matching GetLine2SortList position by position. The leading 0 stands for the "all"
		/// entry, and PresentDispInitState passes the id at the filter index to WeaponSort and
		/// CostumeSort.
		/// </summary>
		private List<int> GetLine2IDSortList()
		{
			List<int> list = new List<int>();
			list.Add(0);
			using (List<WebClient.Struct.Character>.Enumerator enumerator = base.main_state_machine_.GetCharacterData().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					WebClient.Struct.Character current = enumerator.Current;
					list.Add(current.characterId);
				}
			}
			MasterCharacters masterCharacters = GameSystem.instance.master_data_service.masterCharacters;
			if (masterCharacters[TrainingSelect.MaterialCharaId] != null)
			{
				list.Add(TrainingSelect.MaterialCharaId);
			}
			return list;
		}

		/// <summary>
		/// Sets all four header buttons together. It needs objList to be filled, so it can only run
		/// after PresentInitState.
		/// </summary>
		private void ButtonEnable(bool in_flag)
		{
			this.objList["Home"].GetComponent<HomeButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			this.objList["Back"].GetComponent<BackButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			this.objList["Sort"].GetComponent<SortButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
			this.objList["Filter"].GetComponent<FilterButtonCtrl>().GetButtonCtrl.isEnabled = in_flag;
		}

		/// <summary>
		/// Leaves the screen. Input is shut off and the UI is hidden at once; the switch to the
		/// next sub-state, the pool release and Hide run only when the fade-out completes.
		/// </summary>
		private void onBack()
		{
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.fade_controller.FadeOut(delegate
			{
				// For MemberList it shows that state, deletes the model and sets NextState to
				// Present. For CharaDetail it shows that state and leaves NextState unchanged. For
				// any other value no state is shown, but the cleanup and Hide below still run.
				if (main_state_machine_.NextState == SubStateData.TrnType.MemberList)
				{
					main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_MemberList.MemberListState>().SetMainStateMachine(main_state_machine_);
					main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_MemberList.MemberListState>().Show();
					main_state_machine_._CharaDetailModel.DeleteModel();
					main_state_machine_.NextState = SubStateData.TrnType.Present;
				}
				else if (main_state_machine_.NextState == SubStateData.TrnType.CharaDetail)
				{
					main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CharaDetail.CharaDetailState>().SetMainStateMachine(main_state_machine_);
					main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_CharaDetail.CharaDetailState>().Show();
					main_state_machine_.NextState = SubStateData.TrnType.CharaDetail;
				}
				_GridList.GetComponent<PresentGridTop>().DestoryPoolData();
				objList["SortWindow_Single"].GetComponent<SortWindow_Single>().ReleasePoolData();
				this.Hide();
			});
			// Disables the buttons while the fade runs, so a second press cannot start another
			// transition.
			using (List<UIButton>.Enumerator enumerator = this._ButtonList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UIButton current = enumerator.Current;
					current.isEnabled = false;
				}
			}
			this.hideUI(null);
		}

		/// <summary>
		/// Talk shown after the tutorial's first level-up. It loads the reaction script for the key
		/// built from the character id plus "_1_194", and waits for the load before starting the
		/// talk.
		/// </summary>
		public class PrsentAfterTutorialScriptLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			private int charaId;

			private PresentGetWindowCtrl _TalkCtrl;

			private MasterCharacterReactions _reactionMaster;

			private string filename = string.Empty;

			public PrsentAfterTutorialScriptLoadState()
			{
			}

			public override void OnEnter()
			{
				this._reactionMaster = GameSystem.instance.master_data_service.masterCharacterReactions;
				this._TalkCtrl = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._TalkCtrl.gameObject.SetActive(true);
				this.charaId = base.state_machine_.main_state_machine_.GetCharacterId();
				// For character 3 the key becomes "3_1_194"; the same key supplies the body and
				// face states in OnUpdate.
				this.filename = this._reactionMaster[this.charaId + "_1_194"].message_script;
				this._TalkCtrl.load(this.filename);
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				// Polled every frame until loading completes. It then plays the reaction's body
				// and face animations, gets the message count from Initialize, and starts the
				// playing state at message 0.
				if (this._TalkCtrl.is_load)
				{
					MasterCharacters masterCharacters = GameSystem.instance.master_data_service.masterCharacters;
					this.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(this._reactionMaster[this.charaId + "_1_194"].body_state, null, float.NegativeInfinity);
					this.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(this._reactionMaster[this.charaId + "_1_194"].face_state);
					this.state_machine_.maxMessageCount = this._TalkCtrl.Initialize(masterCharacters[this.state_machine_.charaId].characterFirstName, this.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr);
					this.state_machine_.nowMessageCount = 0;
					base.state_machine_.SetState<PresentState.PresentAfterTutorialScriptState>();
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// Plays one message per entry and re-enters itself to advance to the next. Once every
		/// message has played, it hands control back to the member list at tutorial step
		/// MemberList_2.
		/// </summary>
		public class PresentAfterTutorialScriptState : SubStateBase<PresentState, TrainingSelect>
		{
			private PresentGetWindowCtrl _TalkCtrl;

			private int lip_sync_num;

			public PresentAfterTutorialScriptState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentBeforeTutorialScriptState Enter.");
				this._TalkCtrl = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._TalkCtrl.play(base.state_machine_.nowMessageCount);
				base.state_machine_._mouth_blink_time = 0f;
				// The face is set to "3000" only when lip_sync_num does not already hold that
				// value.
				if (this.lip_sync_num != 3000)
				{
					this.lip_sync_num = 3000;
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(this.lip_sync_num.ToString());
				}
				// The count is raised after play starts, so it counts messages started. With
				// maxMessageCount 3, messages 0, 1 and 2 play, and after the third the check 3 > 3
				// fails and the talk ends.
				base.state_machine_.nowMessageCount++;
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				if (!this._TalkCtrl.is_play)
				{
					// More messages remain, so the mouth timer is reset and the state re-enters to
					// play the next one.
					if (base.state_machine_.maxMessageCount > base.state_machine_.nowMessageCount)
					{
						base.state_machine_._mouth_blink_time = 0f;
						base.state_machine_.SetState<PresentState.PresentAfterTutorialScriptState>();
						return;
					}
					else
					{
						// Last message has ended. The face is reset, the fade runs, the grid pool
						// and the model are released, the tutorial step advances, the member list
						// is shown and this screen is hidden.
						base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("3002");
						base.state_machine_._mouth_blink_time = 0f;
						GameSystem.instance.fade_controller.FadeOut();
						base.state_machine_._GridList.GetComponent<PresentGridTop>().DestoryPoolData();
						base.state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
						base.state_machine_.main_state_machine_.SetTutorialNo(TrainingSelect.TutorialStep.MemberList_2);
						base.state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_MemberList.MemberListState>().SetMainStateMachine(base.state_machine_.main_state_machine_);
						base.state_machine_.main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_MemberList.MemberListState>().Show();
						base.state_machine_.Hide();
						return;
					}
				}
				else
				{
					// While a message plays, the mouth timer counts up. Each time it reaches
					// _mouth_blink_, face "3002" is played and the timer restarts.
					base.state_machine_._mouth_blink_time += Time.deltaTime;
					if (base.state_machine_._mouth_blink_time >= base.state_machine_._mouth_blink_)
					{
						this.lip_sync_num = 3002;
						base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(this.lip_sync_num.ToString());
						base.state_machine_._mouth_blink_time = 0f;
					}
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// Confirms a weapon or costume drop before the talk and the equip request. It counts the
		/// checked items in both grid lists; more than one opens the multi-item alert, and one
		/// opens the single-item alert for that category and id.
		/// </summary>
		public class PresentAlertState : SubStateBase<PresentState, TrainingSelect>
		{
			private PresentGetWindowCtrl window;

			private PresentGridTop _GridTop;

			public PresentAlertState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("SkillCreateAlertState Enter.");
				this.window = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._GridTop = base.state_machine_._GridList.GetComponent<PresentGridTop>();
				// The grid's drop state is saved here and written back after the popup is built,
				// so the value that PresentScriptState later reads is the one the player caused.
				PresentGridTop.PresentDrop getDropState = this._GridTop.GetDropState;
				List<PresentGridTop.CostumeListData> costumeListData = this._GridTop.GetCostumeListData();
				List<PresentGridTop.WeaponListData> weaponListData = this._GridTop.GetWeaponListData();
				MasterCharacterCostumes masterCharacterCostumes = GameSystem.instance.master_data_service.masterCharacterCostumes;
				MasterCharacterWeapons masterCharacterWeapons = GameSystem.instance.master_data_service.masterCharacterWeapons;
				bool isSR = false;
				int selectCount = 0;
				int costumeId = 0;
				int weaponId = 0;
				using (List<PresentGridTop.CostumeListData>.Enumerator enumerator = costumeListData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PresentGridTop.CostumeListData current = enumerator.Current;
						// The flag passed to SetLevelUpAlertAny is set when any checked item has a
						// master rarity of at least 1.
						if (current.flag && masterCharacterCostumes[current.costumeData.costumeId].rarity >= 1)
						{
							isSR = true;
						}
						if (current.flag)
						{
							// Only the last checked id of each kind is kept, which is enough for
							// the single-item path where exactly one is checked.
							costumeId = current.costumeData.costumeId;
							selectCount++;
						}
					}
				}
				using (List<PresentGridTop.WeaponListData>.Enumerator weaponEnumerator = weaponListData.GetEnumerator())
				{
					while (weaponEnumerator.MoveNext())
					{
						PresentGridTop.WeaponListData weaponItem = weaponEnumerator.Current;
						if (weaponItem.flag && masterCharacterWeapons[weaponItem.weaponData.weaponId].rarity >= 1)
						{
							isSR = true;
						}
						if (weaponItem.flag)
						{
							weaponId = weaponItem.weaponData.weaponId;
							selectCount++;
						}
					}
				}
				if (selectCount > 1)
				{
					this.window.SetLevelUpAlertAny(isSR);
					this.SetCommonPopUp(this.window.LevelUpAlertAny.transform, new Action(this.OkAction), new Action(this.CancelAction));
				}
				else
				{
					// When no item is checked, both ids stay 0, so no single alert is configured,
					// but the single popup still opens.
					if (costumeId != 0)
					{
						this.window.SetLevelUpAlertSingle(ItemIcon.ItemCategory.Costume, costumeId);
					}
					else if (weaponId != 0)
					{
						this.window.SetLevelUpAlertSingle(ItemIcon.ItemCategory.Weapon, weaponId);
					}
					this.SetCommonPopUp(this.window.LevelUpAlertSingle.transform, new Action(this.OkAction), new Action(this.CancelAction));
				}
				this._GridTop.GetDropState = getDropState;
				base.OnEnter();
			}

			/// <summary>
			/// Confirming hides the UI and starts the talk. PresentScriptState then routes to
			/// PresentItemApiLoadState by drop state.
			/// </summary>
			private void OkAction()
			{
				base.state_machine_.hideUI(null);
				base.state_machine_.SetState<PresentState.PresentScriptLoadState>();
			}

			/// <summary>
			/// Cancelling closes the window and rebuilds the display for the current tab from the
			/// existing data.
			/// </summary>
			private void CancelAction()
			{
				this.window.gameObject.SetActive(false);
				base.state_machine_.SetState<PresentState.PresentDispInitState>();
			}

			/// <summary>
			/// Builds the button list for the common popup. OK is always added; Cancel is added
			/// only when a cancel action is given.
			/// </summary>
			private void SetCommonPopUp(Transform _windowTrans, Action _okAction, Action _cancelAction = null)
			{
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate
				{
					_okAction();
				}));
				if (_cancelAction != null)
				{
					list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, delegate
					{
						_cancelAction();
					}));
				}
				GameSystem.instance.common_popup_window.Open(_windowTrans, list);
			}
		}

		/// <summary>
		/// Reloads the present list as a stepped sequence, with l_state advancing one step per
		/// loader result: bonds, then weapon, then costume, then copying the lists, then choosing
		/// the next state.
		/// </summary>
		public class PresentApiLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			private PresentApiLoadBonds _bondsData = new PresentApiLoadBonds();

			private PresentApiLoadWeapon _weaponData = new PresentApiLoadWeapon();

			private PresentApiLoadCostume _costumeData = new PresentApiLoadCostume();

			private int tutorialFlg;

			private int l_state;

			public PresentApiLoadState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentApiLoadState OnEnter");
				this.l_state = 0;
				base.state_machine_.main_state_machine_.LoadingObjEnable(true);
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				// During the tutorial the bonds loader is started and its ResponseData is taken in
				// the same frame, without waiting for IsResult, and the flow goes straight to the
				// model load.
				if (base.state_machine_.main_state_machine_.isTutorial())
				{
					this._bondsData.Start(base.state_machine_.charaId);
					base.state_machine_.ResponseData = this._bondsData.ResponseData;
					base.state_machine_.main_state_machine_.LoadingObjEnable(false);
					base.state_machine_.SetState<PresentState.PresentModelLoadState>();
				}
				else if (this.l_state == 0)
				{
					this._bondsData.ResponseData = base.state_machine_.ResponseData;
					this._bondsData.Start(base.state_machine_.charaId);
					this.l_state++;
				}
				else if (this.l_state == 1)
				{
					if (this._bondsData.IsResult)
					{
						base.state_machine_.ResponseData = this._bondsData.ResponseData;
						// tutorialFlg is read from the bonds result; a value of 1 sends step 4 to
						// PresentTutorialLoadState.
						this.tutorialFlg = base.state_machine_.ResponseData.tutorialFlg;
						this._weaponData.ResponseData = base.state_machine_.ResponseData;
						this._weaponData.Start(base.state_machine_.charaId);
						this.l_state++;
					}
				}
				else if (this.l_state == 2)
				{
					if (this._weaponData.IsResult)
					{
						base.state_machine_.ResponseData = this._weaponData.ResponseData;
						this._costumeData.ResponseData = base.state_machine_.ResponseData;
						this._costumeData.Start(base.state_machine_.charaId);
						this.l_state++;
					}
				}
				else if (this.l_state == 3)
				{
					if (this._costumeData.IsResult)
					{
						base.state_machine_.ResponseData = this._costumeData.ResponseData;
						// The lists are copied through arrays into two new List objects, so
						// replacing the sorted view never changes the base list it is rebuilt
						// from.
						presentListRespons.PresentCostumeData[] costumeArray = new presentListRespons.PresentCostumeData[base.state_machine_.ResponseData.costumeList.Count];
						base.state_machine_.ResponsCostumeData = new List<presentListRespons.PresentCostumeData>();
						base.state_machine_.ResponsCostumeDataBase = new List<presentListRespons.PresentCostumeData>();
						base.state_machine_.ResponseData.costumeList.CopyTo(costumeArray);
						base.state_machine_.ResponsCostumeData.AddRange(costumeArray);
						base.state_machine_.ResponsCostumeDataBase.AddRange(costumeArray);
						presentListRespons.PresentWeaponData[] weaponArray = new presentListRespons.PresentWeaponData[base.state_machine_.ResponseData.weaponList.Count];
						base.state_machine_.ResponsWeaponData = new List<presentListRespons.PresentWeaponData>();
						base.state_machine_.ResponsWeaponDataBase = new List<presentListRespons.PresentWeaponData>();
						base.state_machine_.ResponseData.weaponList.CopyTo(weaponArray);
						base.state_machine_.ResponsWeaponData.AddRange(weaponArray);
						base.state_machine_.ResponsWeaponDataBase.AddRange(weaponArray);
						this.l_state++;
					}
				}
				else if (this.l_state == 4)
				{
					base.state_machine_.main_state_machine_.LoadingObjEnable(false);
					base.state_machine_._magnicationData.selectedMode = PresentGridTop.SelectedMode.Character;
					base.state_machine_._magnicationData.selectedType = PresentGridTop.SelectedType.Level;
					base.state_machine_._magnicationData.characterId = base.state_machine_.main_state_machine_.GetCharacterId();
					base.state_machine_._magnicationData.normalMag = base.state_machine_.ResponseData.normalUpExp;
					base.state_machine_._magnicationData.allSpecialMag = base.state_machine_.ResponseData.campaignUpExp;
					base.state_machine_._magnicationData.allPowUpId = base.state_machine_.ResponseData.campaignType;
					base.state_machine_._magnicationData.allPowUpParam = base.state_machine_.ResponseData.campaignParam;
					base.state_machine_._magnicationData.campaignInfo = base.state_machine_.ResponseData.campaignInfo;
					if (this.tutorialFlg == 1)
					{
						base.state_machine_.SetState<PresentState.PresentTutorialLoadState>();
					}
					else if (!base.state_machine_.isInitFlag)
					{
						base.state_machine_.SetState<PresentState.PresentModelLoadState>();
					}
					else
					{
						base.state_machine_.SetState<PresentState.PresentDispInitState>();
					}
				}
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log("PresentApiLoadState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// Talk shown before the tutorial's first present. The script comes from the fixed key
		/// "3_1_193", while the animations come from the character id plus "_1_193".
		/// </summary>
		public class PresentBeforeTutorialScriptLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			private int charaId;

			private PresentGetWindowCtrl _TalkCtrl;

			private MasterCharacterReactions _reactionMaster;

			private string filename = string.Empty;

			public PresentBeforeTutorialScriptLoadState()
			{
			}

			public override void OnEnter()
			{
				this._reactionMaster = GameSystem.instance.master_data_service.masterCharacterReactions;
				// The Android back key is cleared so that it does nothing while the tutorial talk
				// runs.
				GameSystem.instance.android_backkey.Reset();
				this._TalkCtrl = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._TalkCtrl.gameObject.SetActive(true);
				this.charaId = base.state_machine_.main_state_machine_.GetCharacterId();
				this.filename = this._reactionMaster["3_1_193"].message_script;
				this._TalkCtrl.load(this.filename);
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				// Once loading finishes, the body and face states are played through
				// PlayAnimation, the message count is read, and the talk starts at message 0.
				if (this._TalkCtrl.is_load)
				{
					MasterCharacters masterCharacters = GameSystem.instance.master_data_service.masterCharacters;
					this.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(this._reactionMaster[this.charaId + "_1_193"].body_state, null, float.NegativeInfinity);
					this.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(this._reactionMaster[this.charaId + "_1_193"].face_state, null, float.NegativeInfinity);
					this.state_machine_.maxMessageCount = this._TalkCtrl.Initialize(masterCharacters[this.state_machine_.charaId].characterFirstName, this.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr);
					this.state_machine_.nowMessageCount = 0;
					base.state_machine_.SetState<PresentState.PresentBeforeTutorialScriptState>();
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// Same message loop as the after-tutorial talk. When it finishes, the face goes to "3002",
		/// the body goes to idle, the UI is shown and PresentDispState lets the player make the
		/// tutorial drop.
		/// </summary>
		public class PresentBeforeTutorialScriptState : SubStateBase<PresentState, TrainingSelect>
		{
			private PresentGetWindowCtrl _TalkCtrl;

			private int lip_sync_num;

			public PresentBeforeTutorialScriptState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentBeforeTutorialScriptState Enter.");
				this._TalkCtrl = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._TalkCtrl.play(base.state_machine_.nowMessageCount);
				if (this.lip_sync_num != 3000)
				{
					this.lip_sync_num = 3000;
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(this.lip_sync_num.ToString());
				}
				base.state_machine_._mouth_blink_time = 0f;
				base.state_machine_.nowMessageCount++;
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				if (!this._TalkCtrl.is_play)
				{
					// More messages remain, so the state re-enters itself to play the next one.
					if (base.state_machine_.maxMessageCount > base.state_machine_.nowMessageCount)
					{
						base.state_machine_._mouth_blink_time = 0f;
						base.state_machine_.SetState<PresentState.PresentBeforeTutorialScriptState>();
					}
					else
					{
						base.state_machine_._mouth_blink_time = 0f;
						base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("3002");
						base.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle", null, float.NegativeInfinity);
						base.state_machine_.showUI();
						base.state_machine_.SetState<PresentState.PresentDispState>();
					}
				}
				// Unlike the after-tutorial state, the mouth timer here also runs on the frame
				// when a message ends.
				base.state_machine_._mouth_blink_time += Time.deltaTime;
				if (base.state_machine_._mouth_blink_time >= base.state_machine_._mouth_blink_)
				{
					this.lip_sync_num = 3002;
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(this.lip_sync_num.ToString());
					base.state_machine_._mouth_blink_time = 0f;
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// Loads the "bg_lab" background and moves to PresentInitState only in the load callback,
		/// so the machine waits here until the load finishes.
		/// </summary>
		public class PresentBgLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentBgLoadState()
			{
			}

			public override void OnEnter()
			{
				base.state_machine_.main_state_machine_.BGLoad("bg_lab", delegate
				{
					base.state_machine_.SetState<PresentState.PresentInitState>();
				});
				base.OnEnter();
			}
		}

		/// <summary>
		/// Sends the bonds gift to the server and shows the level-up popup on success.
		/// </summary>
		public class PresentBondsApiLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			private presentAddAPI _API;

			public PresentBondsApiLoadState()
			{
			}

			public override void OnEnter()
			{
				// Outside the tutorial, the request carries the character id, 1 and the
				// mustBondsPoint of the dropped bonds entry. In the tutorial, no request is made
				// and a response from level 1 to 2 is built locally.
				if (!GameSystem.instance.user_parameter_.user_data_.isTutorial())
				{
					this._API = new presentAddAPI();
					base.state_machine_.main_state_machine_.LoadingObjEnable(true);
					this._API.success_handler = new APIRequest<presentAddRespons>.SuccessHandle(this.Success);
					this._API.failure_handler = new APIRequest<presentAddRespons>.FailureHandle(this.Error);
					this._API.Request(base.state_machine_.charaId, 1, base.state_machine_._GridList.GetComponent<PresentGridTop>().GetDropBondsData().mustBondsPoint);
				}
				else
				{
					base.state_machine_.ResponseAddData = new presentAddRespons();
					base.state_machine_.ResponseAddData.afterDearLevel = 2;
					base.state_machine_.ResponseAddData.nowDearLevel = 1;
					base.state_machine_.SetState<PresentState.PresentDearUpState>();
				}
				base.OnEnter();
			}

			private void Success(presentAddRespons response)
			{
				base.state_machine_.ResponseAddData = response;
				Debug.Log(response);
				base.state_machine_.main_state_machine_.LoadingObjEnable(false);
				base.state_machine_.SetState<PresentState.PresentDearUpState>();
			}

			/// <summary>
			/// On failure the loading indicator is hidden and input is enabled so that the error
			/// window can be used. Its result decides between a retry and leaving the scene.
			/// </summary>
			private void Error(WebClient.API.ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, new Action<bool>(this.ErrorState));
			}

			/// <summary>
			/// A true result re-enters this state, which sends the same request again; a false
			/// result leaves for the home menu.
			/// </summary>
			private void ErrorState(bool result)
			{
				if (result)
				{
					base.state_machine_.SetState<PresentState.PresentBondsApiLoadState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
				}
			}
		}

		/// <summary>
		/// Wires the header buttons, the Android back key and the tabs once the clones exist, fades
		/// in, and shows the display for the current tab.
		/// </summary>
		public class PresentButtonInitState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentButtonInitState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentButtonInitState OnEnter");
				TabList component = base.state_machine_._TabList.GetComponent<TabList>();
				// Home only deletes the model here; HomeButtonCtrl handles the rest of the press.
				base.state_machine_.objList["Home"].GetComponent<HomeButtonCtrl>().onPush(delegate
				{
					base.state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
				});
				base.state_machine_.objList["Back"].GetComponent<BackButtonCtrl>().onPush(new Action(base.state_machine_.onBack), false);
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent(new Action(base.state_machine_.onBack));
				// Sort and Filter are set up hidden, with their start positions and tween targets.
				// PresentDispInitState activates them only on the weapon and costume tabs.
				if (!base.state_machine_.main_state_machine_.isTutorial())
				{
					base.state_machine_.objList["Sort"].GetComponent<SortButtonCtrl>().onPush(new Action(this.onSort));
					base.state_machine_.objList["Sort"].SetActive(false);
					base.state_machine_.objList["Sort"].transform.localPosition = new Vector3(495f, -630f);
					base.state_machine_.objList["Sort"].GetComponent<LeanTweenMoveLocal>().to = new Vector3(495f, -177f);
					base.state_machine_.objList["Filter"].GetComponent<FilterButtonCtrl>().onPush(new Action(this.onFilter));
					base.state_machine_.objList["Filter"].SetActive(false);
					base.state_machine_.objList["Filter"].transform.localPosition = new Vector3(495f, -257f);
					base.state_machine_.objList["Filter"].GetComponent<LeanTweenMoveLocal>().to = new Vector3(495f, -257f);
					EventDelegate.Set(component.LeftTabButton.onClick, new EventDelegate.Callback(this.onBondsTab));
					EventDelegate.Set(component.CenterTabButton.onClick, new EventDelegate.Callback(this.onWeaponTab));
					EventDelegate.Set(component.RightTabButton.onClick, new EventDelegate.Callback(this.onCostumeTab));
				}
				else
				{
					// In the tutorial the tabs are disabled, so the bonds tab stays fixed.
					GameSystem.instance.scene_manager.StartScene(null);
					component.LeftTabButton.isEnabled = false;
					component.CenterTabButton.isEnabled = false;
					component.RightTabButton.isEnabled = false;
				}
				// Five entries are added, one for each HideList member before MAX.
				for (int i = 0; i < 5; i++)
				{
					base.state_machine_.is_Hide.Add(false);
				}
				GameSystem.instance.fade_controller.FadeIn();
				base.state_machine_.SetState<PresentState.PresentDispInitState>();
				base.OnEnter();
			}

			/// <summary>
			/// Outside the tutorial the UI is shown on exit. In the tutorial, the before-tutorial
			/// talk calls showUI once it ends.
			/// </summary>
			public override void OnExit()
			{
				Debug.Log("PresentButtonInitState OnExit");
				if (!base.state_machine_.main_state_machine_.isTutorial())
				{
					base.state_machine_.showUI();
				}
				base.OnExit();
			}

			/// <summary>
			/// Opens the single sort window with the sort labels and the current tab's sort index,
			/// marking the choice as a sort. It also reapplies the rarity from AllPresentWindow to
			/// the grid's select-all.
			/// </summary>
			private void onSort()
			{
				base.state_machine_.isUpper = true;
				this.OperSortWindow();
				int rare = base.state_machine_.objList["AllPresentWindow"].GetComponent<PresentSelectWindow>().GetRare();
				base.state_machine_._GridList.GetComponent<PresentGridTop>().SetAllSelect((PresentGridTop.PresentData)base.state_machine_._Disp, rare);
				if (base.state_machine_._Disp == PresentState.DispState.Weapon)
				{
					base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(base.state_machine_.GetLine1SortList(), base.state_machine_._weaponSort, null);
				}
				else
				{
					base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(base.state_machine_.GetLine1SortList(), base.state_machine_._costumeSort, null);
				}
			}

			/// <summary>
			/// Opens the same window with the filter labels and the current tab's filter index,
			/// marking the choice as a filter so that PresentDispState stores it in the filter
			/// field.
			/// </summary>
			private void onFilter()
			{
				base.state_machine_.isUpper = false;
				this.OperSortWindow();
				if (base.state_machine_._Disp == PresentState.DispState.Weapon)
				{
					base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(base.state_machine_.GetLine2SortList(), base.state_machine_._weaponFilter, null);
				}
				else
				{
					base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Show(base.state_machine_.GetLine2SortList(), base.state_machine_._costumeFilter, null);
				}
			}

			/// <summary>
			/// The bonds tab disables the header buttons, while the weapon and costume tabs enable
			/// them. Each tab handler also resets the grid and disables its own tab button before
			/// rebuilding the display.
			/// </summary>
			private void onBondsTab()
			{
				base.state_machine_.main_state_machine_.SelectSE();
				base.state_machine_._Disp = PresentState.DispState.Bonds;
				base.state_machine_._GridList.GetComponent<PresentGridTop>().Reset();
				base.state_machine_.ButtonEnable(false);
				base.state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();
				base.state_machine_.SetState<PresentState.PresentDispInitState>();
			}

			private void onWeaponTab()
			{
				base.state_machine_.main_state_machine_.SelectSE();
				base.state_machine_._Disp = PresentState.DispState.Weapon;
				base.state_machine_._GridList.GetComponent<PresentGridTop>().Reset();
				base.state_machine_.ButtonEnable(true);
				base.state_machine_._TabList.GetComponent<TabList>().CenterButtonDisable();
				base.state_machine_.SetState<PresentState.PresentDispInitState>();
			}

			private void onCostumeTab()
			{
				base.state_machine_.main_state_machine_.SelectSE();
				base.state_machine_._Disp = PresentState.DispState.Costume;
				base.state_machine_.ButtonEnable(true);
				base.state_machine_._GridList.GetComponent<PresentGridTop>().Reset();
				base.state_machine_._TabList.GetComponent<TabList>().RightButtonDisable();
				base.state_machine_.SetState<PresentState.PresentDispInitState>();
			}

			/// <summary>
			/// Disables every button in _ButtonList and deletes the model.
			/// </summary>
			private void onHome()
			{
				using (List<UIButton>.Enumerator enumerator = base.state_machine_._ButtonList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						UIButton current = enumerator.Current;
						current.isEnabled = false;
					}
				}
				base.state_machine_.main_state_machine_._CharaDetailModel.DeleteModel();
			}

			/// <summary>
			/// Activates the sort window under the present root and drops the scroll view's panel
			/// depth to 0. PresentDispState sets the depth back to 3 when the window ends.
			/// </summary>
			private void OperSortWindow()
			{
				base.state_machine_.objList["SortWindow_Single"].SetActive(true);
				base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().WindowRoot = base.state_machine_._PresentRoot.gameObject;
				base.state_machine_._ScrollView.GetComponent<UIPanel>().depth = 0;
			}
		}

		/// <summary>
		/// Shows the level-up popup with the levels before and after, then continues from its OK
		/// button.
		/// </summary>
		public class PresentDearUpState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentDearUpState()
			{
			}

			public override void OnEnter()
			{
				base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetLevelUp(base.state_machine_.main_state_machine_.GetCharacterId(), base.state_machine_.ResponseAddData.nowDearLevel, base.state_machine_.ResponseAddData.afterDearLevel);
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate
				{
					// In the tutorial, OK rebuilds the bonds grid at level 2, sets the character's
					// level to 2, and starts the after-tutorial talk instead of reloading.
					if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
					{
						base.state_machine_._GridList.GetComponent<PresentGridTop>().BondsDataCreate(base.state_machine_.ResponseData.afterLvInfo, 0, 2, null, null);
						base.state_machine_.main_state_machine_.GetCharacterData(base.state_machine_.main_state_machine_.GetCharacterId()).level = 2;
						base.state_machine_.hideUI(null);
						base.state_machine_.SetState<PresentState.PrsentAfterTutorialScriptLoadState>();
					}
					else if (base.state_machine_.ResponseAddData.newEpisode != null && base.state_machine_.ResponseAddData.newEpisode.Count > 0)
					{
						base.state_machine_.SetState<PresentState.PresentDispNewOpenEpisodeState>();
					}
					else
					{
						base.state_machine_.SetState<PresentState.PresentApiLoadState>();
					}
				}));
				GameSystem.instance.common_popup_window.Open(base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().LevelUp.transform, list);
				base.OnEnter();
			}
		}

		/// <summary>
		/// Rebuilds the status window and the grid for the active tab from ResponseData and the
		/// sort and filter fields, then moves on to the interactive state.
		/// </summary>
		public class PresentDispInitState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentDispInitState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentDispInitState OnEnter");
				PresentGridTop component = base.state_machine_._GridList.GetComponent<PresentGridTop>();
				// Sort and Filter are shown only on the weapon and costume tabs; their labels are
				// looked up by the tab's stored indices.
				if (base.state_machine_._Disp == PresentState.DispState.Weapon)
				{
					base.state_machine_.objList["Filter"].SetActive(true);
					base.state_machine_.objList["Sort"].SetActive(true);
					base.state_machine_.objList["Filter"].GetComponent<FilterButtonCtrl>().SetParam(base.state_machine_.GetLine2SortList()[base.state_machine_._weaponFilter]);
					base.state_machine_.objList["Sort"].GetComponent<SortButtonCtrl>().SetParam(base.state_machine_.GetLine1SortList()[base.state_machine_._weaponSort]);
				}
				else if (base.state_machine_._Disp == PresentState.DispState.Costume)
				{
					base.state_machine_.objList["Filter"].SetActive(true);
					base.state_machine_.objList["Sort"].SetActive(true);
					base.state_machine_.objList["Filter"].GetComponent<FilterButtonCtrl>().SetParam(base.state_machine_.GetLine2SortList()[base.state_machine_._costumeFilter]);
					base.state_machine_.objList["Sort"].GetComponent<SortButtonCtrl>().SetParam(base.state_machine_.GetLine1SortList()[base.state_machine_._costumeSort]);
				}
				else
				{
					base.state_machine_.objList["Filter"].SetActive(false);
					base.state_machine_.objList["Sort"].SetActive(false);
				}
				// The level from the response is written onto the character data returned for the
				// current id.
				WebClient.Struct.Character character = base.state_machine_.main_state_machine_.GetCharacterData(base.state_machine_.main_state_machine_.GetCharacterId());
				character.level = base.state_machine_.ResponseData.nowDearLevel;
				int nowExp = base.state_machine_.ResponseData.nowExp;
				int nextExp = nowExp;
				// The exp bar is relative to the current level. For example, with nowDearLevel 3,
				// beforeLevelExp 200, nowExp 260 and afterLevelExp 400, the bar shows 60 of 200;
				// level 1 uses a base of 0. Without afterLvInfo, the bar gets nowExp over nowExp.
				if (base.state_machine_.ResponseData.afterLvInfo != null && base.state_machine_.ResponseData.afterLvInfo.Count > 0)
				{
					int baseExp = (base.state_machine_.ResponseData.nowDearLevel == 1) ? 0 : base.state_machine_.ResponseData.beforeLevelExp;
					nowExp -= baseExp;
					nextExp = base.state_machine_.ResponseData.afterLvInfo[0].afterLevelExp - baseExp;
					base.state_machine_._StatusWindow.UpperUI.SetParam(character.level, base.state_machine_.ResponseData.afterLvInfo[0].mustBondsPoint);
				}
				else
				{
					base.state_machine_._StatusWindow.UpperUI.SetParam(character.level, 0);
				}
				base.state_machine_._StatusWindow.UpperUI.SetExpBarParam(nowExp, nextExp);
				base.state_machine_._StatusWindow.BottomUI.SetParam(character);
				if (base.state_machine_._Disp == PresentState.DispState.Bonds)
				{
					component.BondsDataCreate(base.state_machine_.ResponseData.afterLvInfo, base.state_machine_.ResponseData.userBondsPoint, base.state_machine_.ResponseData.nowDearLevel, new Action<PresentItem>(this.PushPresent), new Action<PresentItem>(this.DropPresent));
				}
				else if (base.state_machine_._Disp == PresentState.DispState.Weapon)
				{
					// At level 100 or above the base list is cleared, so WeaponSort receives null;
					// the next PresentApiLoadState builds new lists.
					if (base.state_machine_.ResponseData.nowDearLevel >= 100)
					{
						base.state_machine_.ResponsWeaponDataBase = null;
					}
					// The filter id is taken from GetLine2IDSortList at the filter index, so index
					// 0 passes id 0.
					base.state_machine_.ResponsWeaponData = component.WeaponSort(base.state_machine_.ResponsWeaponDataBase, (PresentState.SortData_Order)base.state_machine_._weaponSort, base.state_machine_.GetLine2IDSortList()[base.state_machine_._weaponFilter]);
					component.WeaponDataCreate(base.state_machine_.ResponsWeaponData, base.state_machine_._magnicationData, true, false, new Action<PresentItem>(this.PushPresent), new Action<PresentItem>(this.DropPresent));
				}
				else if (base.state_machine_._Disp == PresentState.DispState.Costume)
				{
					if (base.state_machine_.ResponseData.nowDearLevel >= 100)
					{
						base.state_machine_.ResponsCostumeDataBase = null;
					}
					base.state_machine_.ResponsCostumeData = component.CostumeSort(base.state_machine_.ResponsCostumeDataBase, (PresentState.SortData_Order)base.state_machine_._costumeSort, base.state_machine_.GetLine2IDSortList()[base.state_machine_._costumeFilter]);
					component.CostumeDataCreate(base.state_machine_.ResponsCostumeData, base.state_machine_._magnicationData, true, false, new Action<PresentItem>(this.PushPresent), new Action<PresentItem>(this.DropPresent), null, null, null, null);
				}
				component.TargetItemId = -1;
				if (base.state_machine_.main_state_machine_.isTutorial())
				{
					base.state_machine_.SetState<PresentState.PresentBeforeTutorialScriptLoadState>();
				}
				else
				{
					base.state_machine_.SetState<PresentState.PresentDispState>();
				}
				base.OnEnter();
			}

			public override void OnExit()
			{
				Debug.Log("PresentInitState OnExit");
				if (!base.state_machine_.main_state_machine_.isTutorial())
				{
					base.state_machine_.showUI();
				}
				base.OnExit();
			}

			/// <summary>
			/// Preview shown when an item is pushed on the grid. It totals the points the selection
			/// would give, shows them as remaining exp and, if they reach the next level, shows the
			/// predicted level and stats in the highlight colour. It returns early when there is no
			/// afterLvInfo.
			/// </summary>
			private void PushPresent(PresentItem in_present_item)
			{
				if (base.state_machine_.ResponseData.afterLvInfo == null || base.state_machine_.ResponseData.afterLvInfo.Count <= 0)
				{
					return;
				}
				PresentGridTop component = base.state_machine_._GridList.GetComponent<PresentGridTop>();
				Color newColor = new Color(1f, 0f, 0.67058825f);
				TrainingSelect_Common.StatusWindow.UpperUI.UpperUICtrl upperUI = base.state_machine_._StatusWindow.UpperUI;
				TrainingSelect_Common.StatusWindow.BottomUI.BottomUICtrl bottomUI = base.state_machine_._StatusWindow.BottomUI;
				int needExp = base.state_machine_.ResponseData.afterLvInfo[0].mustBondsPoint;
				int addPoint = 0;
				int levelUpCount = 0;
				int characterId = base.state_machine_.main_state_machine_.GetCharacterId();
				int itemCharaId = 1;
				WebClient.Struct.Character character = base.state_machine_.main_state_machine_.GetCharacterData(characterId);
				// Item points come from the master addReforcePoint of the weapon or costume,
				// adjusted by GetCampaingData for the item's own character and the current
				// magnification data.
				if (in_present_item.ItemType == ItemIcon.ItemCategory.Weapon)
				{
					addPoint = GameSystem.instance.master_data_service.masterCharacterWeapons[in_present_item.ItemId].addReforcePoint;
					itemCharaId = GameSystem.instance.master_data_service.masterCharacterWeapons[in_present_item.ItemId].characterId;
					addPoint = component.GetCampaingData(itemCharaId, addPoint, base.state_machine_._magnicationData);
				}
				else if (in_present_item.ItemType == ItemIcon.ItemCategory.Costume)
				{
					addPoint = GameSystem.instance.master_data_service.masterCharacterCostumes[in_present_item.ItemId].addReforcePoint;
					itemCharaId = GameSystem.instance.master_data_service.masterCharacterCostumes[in_present_item.ItemId].characterId;
					addPoint = component.GetCampaingData(itemCharaId, addPoint, base.state_machine_._magnicationData);
				}
				else
				{
					// For a bonds entry, ItemId is used as the index into afterLvInfo.
					addPoint = base.state_machine_.ResponseData.afterLvInfo[in_present_item.ItemId].mustBondsPoint;
				}
				// For items, the grid's TotalPoint is added, and the item's own points are taken
				// off again when its icon is already checked.
				if (in_present_item.ItemType == ItemIcon.ItemCategory.Weapon || in_present_item.ItemType == ItemIcon.ItemCategory.Costume)
				{
					int itemPoint = addPoint;
					addPoint += component.TotalPoint;
					if (in_present_item.isCheckIcon)
					{
						addPoint -= itemPoint;
					}
				}
				upperUI.SetRemainingExp(addPoint);
				// Below the first level's requirement, only the remaining exp changes.
				if (addPoint - needExp < 0)
				{
					return;
				}
				addPoint += base.state_machine_.ResponseData.nowExp;
				// Counts levels by checking GirlsExp for each next level against addPoint, which
				// now includes nowExp; the loop stops only once the next level's requirement
				// exceeds addPoint. For example, at level 5 with addPoint 350, GirlsExp(6) 300 and
				// GirlsExp(7) 500, the count is 1 and the preview shows level 6.
				while (addPoint >= needExp)
				{
					needExp = CharaParamUtility.GirlsExp(character.level + (levelUpCount + 1));
					if (addPoint >= needExp)
					{
						levelUpCount++;
					}
				}
				// The tutorial always previews exactly one level.
				if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
				{
					levelUpCount = 1;
				}
				int afterLevel = character.level + levelUpCount;
				// The predicted level is capped at 100 before the stats are read.
				if (afterLevel >= 100)
				{
					afterLevel = 100;
				}
				int attack = CharaParamUtility.GetAttack(characterId, afterLevel);
				int endurance = CharaParamUtility.GetEndurance(characterId, afterLevel);
				int agility = CharaParamUtility.GetAgility(characterId, afterLevel);
				upperUI.SetLevelParam(afterLevel + "▲", newColor);
				bottomUI.SetWeaponText(attack + "▲");
				bottomUI.SetWeaponColor(newColor);
				bottomUI.SetCostumeText(endurance + "▲", agility + "▲");
				bottomUI.SetCostumeColor(newColor);
			}

			/// <summary>
			/// Resets the status window to the response level and the default colours when an item
			/// is dropped back. It expects afterLvInfo to hold at least one entry.
			/// </summary>
			private void DropPresent(PresentItem in_present_item)
			{
				base.state_machine_._StatusWindow.UpperUI.SetParam(base.state_machine_.ResponseData.nowDearLevel, base.state_machine_.ResponseData.afterLvInfo[0].mustBondsPoint);
				int characterId = base.state_machine_.main_state_machine_.GetCharacterId();
				WebClient.Struct.Character character = base.state_machine_.main_state_machine_.GetCharacterData(characterId);
				base.state_machine_._StatusWindow.BottomUI.SetParam(character);
				base.state_machine_._StatusWindow.BottomUI.SetWeaponColor(Color.black);
				base.state_machine_._StatusWindow.BottomUI.SetCostumeColor(Color.black);
			}
		}

		/// <summary>
		/// Shows the first new episode's title. OK removes that entry and re-enters while any
		/// remain; for example, two episodes give two popups and then a reload through
		/// PresentApiLoadState.
		/// </summary>
		public class PresentDispNewOpenEpisodeState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentDispNewOpenEpisodeState()
			{
			}

			public override void OnEnter()
			{
				base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetEpisode(base.state_machine_.ResponseAddData.newEpisode[0].title);
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate
				{
					base.state_machine_.ResponseAddData.newEpisode.RemoveAt(0);
					if (base.state_machine_.ResponseAddData.newEpisode.Count > 0)
					{
						base.state_machine_.SetState<PresentState.PresentDispNewOpenEpisodeState>();
					}
					else
					{
						base.state_machine_.SetState<PresentState.PresentApiLoadState>();
					}
				}));
				GameSystem.instance.common_popup_window.Open(base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().NewEpisode.transform, list);
				base.OnEnter();
			}
		}

		/// <summary>
		/// Interactive state of the screen. It waits for the sort window, the select-all window or
		/// a drop on the grid, and routes each to the matching next state.
		/// </summary>
		public class PresentDispState : SubStateBase<PresentState, TrainingSelect>
		{
			private Present_TutorialCtrl Tutotial_Ctrl;

			private PresentSelectWindow SelectWindowCtrl;

			private SortWindow_Single SortCtrl;

			private PresentGridTop GridTop;

			public PresentDispState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentDispState OnEnter");
				this.GridTop = base.state_machine_._GridList.GetComponent<PresentGridTop>();
				// The tutorial shows the looping arrow and leaves the back key empty. Otherwise
				// the windows are cached, the back key calls onBack and the buttons and tabs are
				// enabled.
				if (base.state_machine_.main_state_machine_.isTutorial())
				{
					this.Tutotial_Ctrl = base.state_machine_.main_state_machine_.GetTutorialData().GetComponent<Present_TutorialCtrl>();
					this.Tutotial_Ctrl.SetEnable(true);
					this.Tutotial_Ctrl.SetArrowParam(Vector3.zero);
					this.Tutotial_Ctrl.play(new Vector3(-464f, -261f), new Vector3(45f, -13f), UITweener.Style.Loop);
					base.state_machine_.main_state_machine_.GetTutorialData().SetActive(true);
					GameSystem.instance.android_backkey.Reset();
				}
				else
				{
					this.SelectWindowCtrl = base.state_machine_.objList["AllPresentWindow"].GetComponent<PresentSelectWindow>();
					this.SortCtrl = base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>();
					GameSystem.instance.android_backkey.Reset();
					GameSystem.instance.android_backkey.SetEvent(new Action(base.state_machine_.onBack));
					base.state_machine_.ButtonEnable(true);
					this.GridTop.GetTabList.ButtonEnable(true);
				}
				base.OnEnter();
			}

			public override void OnUpdate()
			{
				if (!base.state_machine_.main_state_machine_.isTutorial())
				{
					// When the sort window ends, its chosen index goes into one of four fields,
					// picked by isUpper and the tab. The window is then closed, the panel depth is
					// restored to 3, the end flag is cleared and the display is rebuilt.
					if (this.SortCtrl.IsEnd())
					{
						if (base.state_machine_.isUpper)
						{
							if (base.state_machine_._Disp == PresentState.DispState.Weapon)
							{
								base.state_machine_._weaponSort = this.SortCtrl.GetLineSortID();
							}
							else
							{
								base.state_machine_._costumeSort = this.SortCtrl.GetLineSortID();
							}
						}
						else if (base.state_machine_._Disp == PresentState.DispState.Weapon)
						{
							base.state_machine_._weaponFilter = this.SortCtrl.GetLineSortID();
						}
						else
						{
							base.state_machine_._costumeFilter = this.SortCtrl.GetLineSortID();
						}
						base.state_machine_.objList["SortWindow_Single"].SetActive(false);
						base.state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
						this.SortCtrl.SetEnd(false);
						base.state_machine_.SetState<PresentState.PresentDispInitState>();
					}
					// When the select-all window ends, its rarity is applied to the grid selection
					// for the tab, the window is closed and the display is rebuilt.
					if (this.SelectWindowCtrl.isEndCheck())
					{
						int rare = this.SelectWindowCtrl.GetRare();
						this.GridTop.SetAllSelect((PresentGridTop.PresentData)base.state_machine_._Disp, rare);
						this.SelectWindowCtrl.SetEndCheck(false);
						base.state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
						base.state_machine_.objList["AllPresentWindow"].SetActive(false);
						base.state_machine_.SetState<PresentState.PresentDispInitState>();
					}
				}
				// Max means nothing has been dropped. Any other value locks the header, the back
				// key and the tabs. A bonds drop starts the talk directly, while weapon and
				// costume drops go through the alert first.
				if (this.GridTop.GetDropState != PresentGridTop.PresentDrop.Max)
				{
					if (base.state_machine_.main_state_machine_.isTutorial())
					{
						this.Tutotial_Ctrl.stop();
						this.Tutotial_Ctrl.SetEnable(false);
					}
					base.state_machine_.ButtonEnable(false);
					GameSystem.instance.android_backkey.Reset();
					this.GridTop.GetTabList.ButtonEnable(false);
					if (this.GridTop.GetDropState != PresentGridTop.PresentDrop.Bonds)
					{
						base.state_machine_.SetState<PresentState.PresentAlertState>();
					}
					else
					{
						base.state_machine_.SetState<PresentState.PresentScriptLoadState>();
					}
				}
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log("PresentDispState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// Popup for a gift that raises exp without a level-up. It shows the level and points
		/// before and after, and OK reloads the list.
		/// </summary>
		public class PresentExpUpState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentExpUpState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentExpUpState OnEnter");
				base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetBeforeParam(base.state_machine_.ResponseAddData.nowDearLevel, base.state_machine_.ResponseAddData.beforeReinforcePoint);
				base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().SetAfterParam(base.state_machine_.ResponseAddData.afterDearLevel, base.state_machine_.ResponseAddData.afterReinforcePoint, base.state_machine_.ResponseAddData.beforeReinforcePoint);
				List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate
				{
					base.state_machine_.SetState<PresentState.PresentApiLoadState>();
				}));
				GameSystem.instance.common_popup_window.Open(base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>().NewEquip.transform, list);
				base.OnEnter();
			}

			public override void OnExit()
			{
				Debug.Log("PresentExpUpState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// Creates the clones of the UI prefabs, prepares the grid and the sort window, and sets
		/// the starting tab before the buttons are wired.
		/// </summary>
		public class PresentInitState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentInitState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentInitState OnEnter");
				if (base.state_machine_.main_state_machine_.isTutorial())
				{
					base.state_machine_.main_state_machine_.GetTutorialData().GetComponent<Present_TutorialCtrl>().SetCursorParam(new Vector3(-510f, -228f), 182, 146);
					base.state_machine_.main_state_machine_.GetTutorialData().SetActive(false);
				}
				base.state_machine_.objList = new Dictionary<string, GameObject>();
				foreach (GameObject current in base.state_machine_._LoadObjList)
				{
					// Each clone is parented under _PresentRoot, given the prefab's name and left
					// inactive, so lookups in objList and in Hide match by prefab name.
					base.state_machine_.objList[current.name] = UnityEngine.Object.Instantiate<GameObject>(current);
					base.state_machine_.objList[current.name].transform.SetParent(base.state_machine_._PresentRoot, false);
					// Instantiate would otherwise leave a "(Clone)" suffix on the name.
					base.state_machine_.objList[current.name].name = current.name;
					base.state_machine_.objList[current.name].SetActive(false);
					// Clones with a MenuUIBase join _MoveList, so showUI and hideUI animate them.
					if (base.state_machine_.objList[current.name].GetComponent<MenuUIBase>())
					{
						base.state_machine_._MoveList.Add(base.state_machine_.objList[current.name].GetComponent<MenuUIBase>());
					}
				}
				base.state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>().Initialize("Present");
				base.state_machine_._Disp = PresentState.DispState.Bonds;
				base.state_machine_.ButtonEnable(false);
				PresentGridTop component = base.state_machine_._GridList.GetComponent<PresentGridTop>();
				component.CreatePoolData("");
				component.ChangeBaseWindowParam("絆", base.state_machine_.ResponseData.userBondsPoint, 0);
				component.AndroidBackKey = new Action(base.state_machine_.onBack);
				base.state_machine_._TabList.GetComponent<TabList>().LeftButtonDisable();
				base.state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
				base.state_machine_.objList["TitleBase"].GetComponent<TitleCtrl>().SetParam("育成");
				base.state_machine_.SetState<PresentState.PresentButtonInitState>();
				// isInitFlag is set, so later reloads skip this creation step.
				base.state_machine_.isInitFlag = true;
				base.OnEnter();
			}

			public override void OnExit()
			{
				Debug.Log("PresentInitState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// Sends the checked weapons and costumes as one equip request, with a count of 1 per
		/// checked item and the character id as the base. A null list from the grid is treated as
		/// empty.
		/// </summary>
		public class PresentItemApiLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			private presentEquipAPI _API;

			public PresentItemApiLoadState()
			{
			}

			public override void OnEnter()
			{
				this._API = new presentEquipAPI();
				WebClient.Struct.PresentEquip presentEquip = new WebClient.Struct.PresentEquip();
				List<WebClient.Struct.PresentWeapon> _presentWeapon = new List<WebClient.Struct.PresentWeapon>();
				List<WebClient.Struct.PresentCostume> _presentCostume = new List<WebClient.Struct.PresentCostume>();
				PresentGridTop component = base.state_machine_._GridList.GetComponent<PresentGridTop>();
				List<PresentGridTop.CostumeListData> costumeListData = component.GetCostumeListData();
				List<PresentGridTop.WeaponListData> weaponListData = component.GetWeaponListData();
				if (costumeListData == null)
				{
					costumeListData = new List<PresentGridTop.CostumeListData>();
				}
				if (weaponListData == null)
				{
					weaponListData = new List<PresentGridTop.WeaponListData>();
				}
				costumeListData.ForEach(delegate(PresentGridTop.CostumeListData p)
				{
					if (p.flag)
					{
						WebClient.Struct.PresentCostume item = new WebClient.Struct.PresentCostume
						{
							costumeId = p.costumeData.costumeId,
							cnt = 1
						};
						_presentCostume.Add(item);
					}
				});
				weaponListData.ForEach(delegate(PresentGridTop.WeaponListData p)
				{
					if (p.flag)
					{
						WebClient.Struct.PresentWeapon item = new WebClient.Struct.PresentWeapon
						{
							weaponId = p.weaponData.weaponId,
							cnt = 1
						};
						_presentWeapon.Add(item);
					}
				});
				presentEquip.baseId = base.state_machine_.charaId;
				presentEquip.costume = _presentCostume;
				presentEquip.weapon = _presentWeapon;
				base.state_machine_.main_state_machine_.LoadingObjEnable(true);
				this._API.success_handler = new APIRequest<presentEquipRespons>.SuccessHandle(this.Success);
				this._API.failure_handler = new APIRequest<presentEquipRespons>.FailureHandle(this.Error);
				this._API.Request(presentEquip);
				base.OnEnter();
			}

			/// <summary>
			/// Converts the equip response into ResponseAddData so that the same popups serve both
			/// kinds of gift. With nextDearLevelExp 120 and addExp 30, the before points are 150
			/// and the after points are 120. A level gain of at least 1 shows the level-up popup;
			/// otherwise the exp popup is shown.
			/// </summary>
			private void Success(presentEquipRespons response)
			{
				base.state_machine_.ResponseAddData = new presentAddRespons();
				base.state_machine_.ResponseAddData.nowDearLevel = response.beforeDearLevel;
				base.state_machine_.ResponseAddData.afterDearLevel = response.afterDearLevel;
				base.state_machine_.ResponseAddData.beforeReinforcePoint = response.nextDearLevelExp + response.addExp;
				base.state_machine_.ResponseAddData.afterReinforcePoint = response.nextDearLevelExp;
				base.state_machine_.ResponseAddData.newEpisode = response.newEpisode;
				base.state_machine_.main_state_machine_.LoadingObjEnable(false);
				if (response.afterDearLevel - response.beforeDearLevel >= 1)
				{
					base.state_machine_.SetState<PresentState.PresentDearUpState>();
				}
				else
				{
					base.state_machine_.SetState<PresentState.PresentExpUpState>();
				}
			}

			/// <summary>
			/// Same failure handling as the bonds request: a retry re-enters this state and sends
			/// the request again, and a refusal goes to the home menu.
			/// </summary>
			private void Error(WebClient.API.ErrorClass responce)
			{
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, new Action<bool>(this.ErrorState));
			}

			private void ErrorState(bool result)
			{
				if (result)
				{
					base.state_machine_.SetState<PresentState.PresentItemApiLoadState>();
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
				}
			}
		}

		/// <summary>
		/// Loads the character model only when none exists, then plays idle, centres the character
		/// and moves on to the background load.
		/// </summary>
		public class PresentModelLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentModelLoadState()
			{
			}

			public override void OnEnter()
			{
				// With no model, NextScene runs as the ModelLoad callback; with a model already
				// present, it runs at once within OnEnter.
				if (base.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr == null)
				{
					base.state_machine_.main_state_machine_.LoadingObjEnable(true);
					int charaId = base.state_machine_.main_state_machine_.GetCharacterId();
					base.state_machine_.main_state_machine_.ModelLoad(charaId, new Action(this.NextScene));
				}
				else
				{
					this.NextScene();
				}
				base.OnEnter();
			}

			private void NextScene()
			{
				base.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle", null, float.NegativeInfinity);
				base.state_machine_.main_state_machine_.CenterStandingCharacter();
				base.state_machine_.main_state_machine_.LoadingObjEnable(false);
				base.state_machine_.SetState<PresentState.PresentBgLoadState>();
			}
		}

		/// <summary>
		/// Picks and loads the reaction talk for a gift. The key has the form
		/// charaId_category_emotion, and the result depends on the tab, the level and the grid's
		/// GetLvUpNum.
		/// </summary>
		public class PresentScriptLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			private int charaId;

			private PresentGetWindowCtrl _TalkCtrl;

			private MasterCharacterReactions _reactionMaster;

			private MasterCharacterData _master;

			private string charaName = string.Empty;

			private string keyName = string.Empty;

			public PresentScriptLoadState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentScriptLoadState Enter.");
				this._reactionMaster = GameSystem.instance.master_data_service.masterCharacterReactions;
				this.charaId = base.state_machine_.main_state_machine_.GetCharacterId();
				this._TalkCtrl = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._TalkCtrl.gameObject.SetActive(true);
				base.state_machine_.hideUI(null);
				this._master = GameSystem.instance.master_data_service.masterCharacters[base.state_machine_.charaId];
				this.charaName = this._master.characterFirstName;
				int emotionId = 1;
				int category = 1;
				// The bonds tab, or a character at level 100 or above, uses category 1, with
				// emotion group 1, 2 or 3 for level-up counts 1, 5 or 10 and group 4 otherwise.
				// For character 2 with a count of 5, the key is "2_1_14".
				if (base.state_machine_._Disp == PresentState.DispState.Bonds || base.state_machine_.main_state_machine_.GetCharacterData(this.charaId).level >= 100)
				{
					if (base.state_machine_._GridList.GetComponent<PresentGridTop>().GetLvUpNum() == 1)
					{
						emotionId = this.GetEmotionId(1, this.charaId);
					}
					else if (base.state_machine_._GridList.GetComponent<PresentGridTop>().GetLvUpNum() == 5)
					{
						emotionId = this.GetEmotionId(2, this.charaId);
					}
					else if (base.state_machine_._GridList.GetComponent<PresentGridTop>().GetLvUpNum() == 10)
					{
						emotionId = this.GetEmotionId(3, this.charaId);
					}
					else
					{
						emotionId = this.GetEmotionId(4, this.charaId);
					}
					this.keyName = string.Concat(new object[]
					{
						this.charaId,
						"_",
						1,
						"_",
						emotionId
					});
				}
				else
				{
					// Weapon and costume gifts below level 100 use category 2, with group 6 when
					// is_SelectAll is set and group 5 otherwise.
					category = 2;
					if (!base.state_machine_.is_SelectAll)
					{
						emotionId = this.GetEmotionId(5, this.charaId);
					}
					else
					{
						emotionId = this.GetEmotionId(6, this.charaId);
					}
					this.keyName = string.Concat(new object[]
					{
						this.charaId,
						"_",
						category,
						"_",
						emotionId
					});
				}
				this._TalkCtrl.load(this._reactionMaster[this.keyName].message_script);
			}

			/// <summary>
			/// Once the script loads, the reaction's animations play, the message count is reset,
			/// and PresentScriptState plays the talk.
			/// </summary>
			public override void OnUpdate()
			{
				if (this._TalkCtrl.is_load)
				{
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation(this._reactionMaster[this.keyName].body_state, null, float.NegativeInfinity);
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation(this._reactionMaster[this.keyName].face_state);
					base.state_machine_.nowMessageCount = 0;
					base.state_machine_.maxMessageCount = this._TalkCtrl.Initialize(this.charaName, base.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr);
					base.state_machine_.SetState<PresentState.PresentScriptState>();
				}
				base.OnUpdate();
			}

			/// <summary>
			/// Offsets the group by 12 for each character id above 1; for example, group 6 for
			/// character 3 gives 6 + 24 = 30.
			/// </summary>
			private int GetEmotionId(int in_id, int in_charaId)
			{
				return in_id + 12 * (in_charaId - 1);
			}
		}

		/// <summary>
		/// Plays the gift talk one message per entry. When it ends, it sends the matching server
		/// request, or rebuilds the display when the character is at level 100 or above.
		/// </summary>
		public class PresentScriptState : SubStateBase<PresentState, TrainingSelect>
		{
			private PresentGetWindowCtrl _TalkCtrl;

			public PresentScriptState()
			{
			}

			public override void OnEnter()
			{
				Debug.Log("PresentScriptState Enter.");
				this._TalkCtrl = base.state_machine_.objList["PresentGetWindow"].GetComponent<PresentGetWindowCtrl>();
				this._TalkCtrl.play(base.state_machine_.nowMessageCount);
				base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("3000");
				base.state_machine_.nowMessageCount++;
			}

			public override void OnUpdate()
			{
				// Each time a message ends, the face is reset and the timer cleared; the state
				// re-enters while messages remain.
				if (!this._TalkCtrl.is_play)
				{
					base.state_machine_._mouth_blink_time = 0f;
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("3002");
					if (base.state_machine_.maxMessageCount > base.state_machine_.nowMessageCount)
					{
						base.state_machine_.SetState<PresentState.PresentScriptState>();
						return;
					}
					else
					{
						base.state_machine_.main_state_machine_._CharaDetailModel.PlayAnimation("idle", null, float.NegativeInfinity);
						base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("1000");
						int characterId = base.state_machine_.main_state_machine_.GetCharacterId();
						if (base.state_machine_.main_state_machine_.GetCharacterData(characterId).level >= 100)
						{
							base.state_machine_.SetState<PresentState.PresentDispInitState>();
							return;
						}
						else
						{
							PresentGridTop.PresentDrop getDropState = base.state_machine_._GridList.GetComponent<PresentGridTop>().GetDropState;
							// Bonds drops go to the add request, and weapon or costume drops go to
							// the equip request. Any other drop state causes no transition, so
							// this branch runs again on later frames.
							if (getDropState != PresentGridTop.PresentDrop.Bonds)
							{
								if (getDropState == PresentGridTop.PresentDrop.Weapon || getDropState == PresentGridTop.PresentDrop.Costume)
								{
									base.state_machine_.SetState<PresentState.PresentItemApiLoadState>();
								}
							}
							else
							{
								base.state_machine_.SetState<PresentState.PresentBondsApiLoadState>();
							}
						}
					}
				}
				// The mouth timer runs every frame, including frames where a message is still
				// playing.
				base.state_machine_._mouth_blink_time += Time.deltaTime;
				if (base.state_machine_._mouth_blink_time >= base.state_machine_._mouth_blink_)
				{
					base.state_machine_.main_state_machine_._CharaDetailModel.PlayFaceAnimation("3002");
					base.state_machine_._mouth_blink_time = 0f;
				}
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log("PresentScriptState Exit.");
				base.OnExit();
			}
		}

		/// <summary>
		/// Opens the tutorial intro. Once the "tutorial_chara_streng" background loads, it hides
		/// any model, shows the OK button, fades in and waits in PresentTutorialState.
		/// </summary>
		public class PresentTutorialLoadState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentTutorialLoadState()
			{
			}

			public override void OnEnter()
			{
				base.state_machine_.main_state_machine_.BGLoad("tutorial_chara_streng", delegate
				{
					if (base.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr != null)
					{
						base.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr.gameObject.SetActive(false);
					}
					base.state_machine_._TutorialOK.gameObject.SetActive(true);
					GameSystem.instance.fade_controller.FadeIn();
					base.state_machine_.SetState<PresentState.PresentTutorialState>();
				});
				base.OnEnter();
			}
		}

		public class PresentTutorialState : SubStateBase<PresentState, TrainingSelect>
		{
			public PresentTutorialState()
			{
			}

			/// <summary>
			/// OK is the only input here, because the back key is cleared.
			/// </summary>
			public override void OnEnter()
			{
				EventDelegate.Set(base.state_machine_._TutorialOK.onClick, new EventDelegate.Callback(this.onOk));
				GameSystem.instance.android_backkey.Reset();
				base.OnEnter();
			}

			/// <summary>
			/// OK hides the button and fades out, then shows the model again. PresentModelLoadState
			/// follows, and since the model exists it goes straight to the background load and
			/// object creation.
			/// </summary>
			private void onOk()
			{
				base.state_machine_.main_state_machine_.SelectSE();
				GameSystem.instance.android_backkey.Reset();
				base.state_machine_._TutorialOK.gameObject.SetActive(false);
				GameSystem.instance.fade_controller.FadeOut(delegate
				{
					if (base.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr != null)
					{
						base.state_machine_.main_state_machine_._CharaDetailModel.CharaCtr.gameObject.SetActive(true);
					}
					base.state_machine_.SetState<PresentState.PresentModelLoadState>();
				});
			}
		}
	}
}
