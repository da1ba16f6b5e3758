/*
 * Runs the screen where a badge dropped on a grid is used to create a skill in a chosen slot, as a
 * chain of nested states that share the outer machine's fields. The badge list is fetched first,
 * then the grid and the reinforce-point label are filled, and the display state waits for a drop.
 * A drop opens the popup, where the player picks points and a parameter, and a confirmation step
 * then sends the create request. On success the character's local data is updated and a result
 * popup is shown, after which control returns to the SchoolBadgePowerUpState screen.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;
using Common;
using System.Linq;

namespace PowerUp
{
	/// <summary>
	/// スキル生成ステート
	/// </summary>
	public class SkillCreateState : SubStateMachineBase<SkillCreateState, PartnerDetail> {

		#region SerializeField
		[SerializeField]
		private GameObject _InfoWindow;

		[SerializeField]
		private GameObject _GridList;

		[SerializeField]
		private GameObject _BackButton;

		[SerializeField]
		private GameObject _Popup;
		#endregion

		/// <summary>
		/// Master id of the dropped badge. It is taken when the popup opens and is sent both with
		/// the create request and to the result popup.
		/// </summary>
		private int _baseBadgeId;
		/// <summary>
		/// Points and parameter type chosen in the popup. They are set only when the player
		/// proceeds, then read by the create request and the result state.
		/// </summary>
		private int _useReinforcePoint;
		private int _selectParamType;

		/// <summary>
		/// Badge list from the first request; SkillCreateInitState fills the grid from its
		/// baseBadgeInfo.
		/// </summary>
		private badgeListRespons _ResponsData;
		/// <summary>
		/// Create response; SkillCreateResultState writes its skillId into the target slot.
		/// </summary>
		private badgeSuccessRespons _SuccessResponsData;

		#region Common
		/// <summary>
		/// StartからInitの手前までで実行したいことを記述
		/// </summary>
		protected override void Initialize() {
			Debug.Log("CostumePowerUpState Start");
			Debug.Log(main_state_machine_.skillTargetId);
			// Pool data is created here and destroyed in GotoSkillTop, so each visit to this
			// screen pairs one with the other.
			_GridList.GetComponent<SchoolBadgeGridTop>().CreatePoolData();
			SetState<SkillCreateApiLoadState>();
			base.Initialize();
		}
		protected override void Start() {
			base.Start();
		}
		protected override void Update() {
			base.Update();
		}
		protected override void OnDestroy() {
			base.OnDestroy();
		}

		/// <summary>
		/// Show実行
		/// </summary>
		public override void Show() {
			base.Show();
		}
		/// <summary>
		/// Hide実行
		/// </summary>
		public override void Hide() {
			base.Hide();
		}
		private void showUI() {
			_InfoWindow.GetComponent<MenuUIBase>().showUI();
			_GridList.GetComponent<MenuUIBase>().showUI();
			_BackButton.GetComponent<MenuUIBase>().showUI();
			return;
		}
		private void hideUI() {
			_InfoWindow.GetComponent<MenuUIBase>().hideUI();
			_GridList.GetComponent<MenuUIBase>().hideUI();
			_BackButton.GetComponent<MenuUIBase>().hideUI();
		}
		#endregion

		/// <summary>
		/// Common exit path, used by the back button and after the result popup. It shows
		/// SchoolBadgePowerUpState with this main machine, then releases the grid pool and hides
		/// this screen's UI.
		/// </summary>
		private void GotoSkillTop() {
			main_state_machine_.BackSE();
			main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().Show();
			_GridList.GetComponent<SchoolBadgeGridTop>().DestoryPoolData();
			hideUI();
			Hide();
		}

		/// <summary>
		/// バッジ一覧API通信ステート
		/// </summary>
		public class SkillCreateApiLoadState : SubStateBase<SkillCreateState, PartnerDetail> {
			
			private badgeListAPI _API;

			public override void OnEnter() {
				Debug.Log("SkillCreateApiLoadState OnEnter");


				_API = new badgeListAPI();
				_API.success_handler = this.Success;
				_API.failure_handler = this.Error;
				// Requests the badge list for the current character; the reply arrives through
				// Success or Error.
				_API.Request(state_machine_.main_state_machine_.GetCharacterId());


				base.OnEnter();
			}
			public override void OnUpdate() {
				base.OnUpdate();
			}
			public override void OnExit() {
				Debug.Log("SkillCreateApiLoadState OnExit");
				base.OnExit();
			}

			/// <summary>
			/// Api成功
			/// </summary>
			/// <param name="respons">API終了後に実行</param>
			private void Success(badgeListRespons respons) {
				// The response is stored before the state switch because SkillCreateInitState
				// reads it on entry.
				state_machine_._ResponsData = respons;
				state_machine_.SetState<SkillCreateInitState>();
			}

			/// <summary>
			/// Api失敗
			/// </summary>
			/// <param name="responce">API終了後に実行</param>
			private void Error(ErrorClass responce) {
				// Hides the loading indicator and restores input before opening the error window,
				// whose choice comes back to ErrorState.
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
			}

			/// <summary>
			/// エラー処理
			/// </summary>
			/// <param name="result">リトライするか</param>
			private void ErrorState(bool result) {
				// Retry re-enters this state, which sends the request again; declining leaves for
				// the home menu.
				if (result) {
					state_machine_.SetState<SkillCreateApiLoadState>();
				} else {
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
				}
			}
		}

		/// <summary>
		/// チェック状態
		/// </summary>
		public class SkillCreateCheckState : SubStateBase<SkillCreateState, PartnerDetail>{

			public override void OnEnter() {
				Debug.Log("SkillCreateCheckState OnEnter");

				// Show2 opens the confirmation step of the popup, and OnUpdate polls it every
				// frame.
				state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().Show2();

				base.OnEnter();
			}

			public override void OnUpdate() {
				// Once the popup reports it has ended, a confirmed result hides this screen's UI
				// and sends the create request. Otherwise the popup closes and the grid waits for
				// another drop.
				if(state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isEnd) {
					if(state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isResultCheckShow()) {
						state_machine_.hideUI();
						state_machine_.SetState<SkillCreateCreateApiState>();
					} else {
						state_machine_._Popup.SetActive(false);
						state_machine_.SetState<SkillCreateDispState>();
					}
				}
				base.OnUpdate();
			}
		}

		/// <summary>
		/// 実行
		/// </summary>
		public class SkillCreateCreateApiState : SubStateBase<SkillCreateState, PartnerDetail> {
			
			badgeSuccessAPI _API;

			public override void OnEnter() {

				_API = new badgeSuccessAPI();
				_API.success_handler = this.Success;
				_API.failure_handler = this.Error;

				Debug.Log("targetId : " + state_machine_.main_state_machine_.skillTargetId);
				Debug.Log("baseBadgeId : " + state_machine_._baseBadgeId);

				// Sends the character id, target slot, badge id, points and parameter type, all of
				// which were fixed by earlier states.
				_API.Request(state_machine_.main_state_machine_.GetCharacterId()
							 , state_machine_.main_state_machine_.skillTargetId
							 , state_machine_._baseBadgeId
							 , state_machine_._useReinforcePoint
							 , state_machine_._selectParamType);
			}

			/// <summary>
			/// Api成功
			/// </summary>
			/// <param name="respons">API終了後に実行</param>
			private void Success(badgeSuccessRespons respons) {
				state_machine_._SuccessResponsData = new badgeSuccessRespons();
				// The response is stored before the switch so SkillCreateResultState can read it
				// on entry.
				state_machine_._SuccessResponsData = respons;
				state_machine_.SetState<SkillCreateResultState>();
			}

			/// <summary>
			/// Api失敗
			/// </summary>
			/// <param name="responce">API終了後に実行</param>
			private void Error(ErrorClass responce) {
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
			}

			/// <summary>
			/// エラー処理
			/// </summary>
			/// <param name="result">リトライするか</param>
			private void ErrorState(bool result) {
				// Whatever the player chooses in the error window, this failure leads to the home
				// menu and no new request is made.
				GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
			}
		}

		/// <summary>
		/// 表示状態
		/// </summary>
		public class SkillCreateDispState : SubStateBase<SkillCreateState, PartnerDetail>{
			public override void OnEnter() {
				Debug.Log("SkillCreateDispState OnEnter");
				base.OnEnter();
			}
			public override void OnUpdate() {
				// Polls the grid every frame; a reported drop moves to the popup state.
				if (state_machine_._GridList.GetComponent<SchoolBadgeGridTop>().GetDropState()) {
					state_machine_.SetState<SkillCreatePopupState>();
				}
				base.OnUpdate();
			}
			public override void OnExit() {
				Debug.Log("SkillCreateDispState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// 初期化状態
		/// </summary>
		public class SkillCreateInitState : SubStateBase<SkillCreateState, PartnerDetail> {
			public override void OnEnter() {
				Debug.Log("SkillCreateInitState OnEnter");

				// From here on, the back button leaves for the skill top screen in any later
				// state.
				EventDelegate.Set(state_machine_._BackButton.GetComponent<UIButton>().onClick, state_machine_.GotoSkillTop);

				
				var character_id = state_machine_.main_state_machine_.GetCharacterId();
				// The current character must appear in the character data; with no match, indexing
				// the empty array throws.
				var data = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == character_id).ToArray()[0];
				// The info window's top label shows the character's current reinforce points.
				state_machine_._InfoWindow.GetComponent<DetailInfoWindow>().ChangeTopLabel("強化ポイント", data.reinforcePoint.ToString());

				state_machine_._GridList.GetComponent<SchoolBadgeGridTop>().ItemDataCreate(state_machine_._ResponsData.baseBadgeInfo);

				state_machine_.main_state_machine_.CenterStandingCharacter();

				state_machine_.SetState<SkillCreateDispState>();
				

				base.OnEnter();
			}
			public override void OnUpdate() {
				base.OnUpdate();
			}
			public override void OnExit() {
				Debug.Log("SkillCreateInitState OnExit");
				// The UI is shown only when initialization is left, after the grid and labels have
				// been filled.
				state_machine_.showUI();
				

				base.OnExit();
			}
		}
		
		/// <summary>
		/// プロパティウィンドウ
		/// </summary>
		public class SkillCreatePopupState : SubStateBase<SkillCreateState, PartnerDetail>{
			public override void OnEnter() {
				Debug.Log("SkillCreatePopupState OnEnter");

				state_machine_._Popup.SetActive(true);

				// The dropped badge is read from the grid, and its master id is kept for the
				// create request and the result popup.
				state_machine_._baseBadgeId = state_machine_._GridList.GetComponent<SchoolBadgeGridTop>().GetDropBondsData().masterBadgeId;

				var character_id = state_machine_.main_state_machine_.GetCharacterId();
				var data = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == character_id).ToArray()[0];
				// The popup receives the dropped badge and the character's current reinforce
				// points.
				state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().Show(state_machine_._GridList.GetComponent<SchoolBadgeGridTop>().GetDropBondsData(),
																				 data.reinforcePoint);

				base.OnEnter();
			}
			public override void OnUpdate() {
				if (state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isEnd) {
					// isEnd is cleared at once so the same end is not handled again on the next
					// frame; isNext is cleared likewise after its values are copied.
					state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isEnd = false;
					if (state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isNext) {
						state_machine_._selectParamType = state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().SelectParamType;
						state_machine_._useReinforcePoint = state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().UseReinforcePoint;
						state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isNext = false;
						state_machine_.SetState<SkillCreateCheckState>();
					} else {
						// Cancelling closes the popup and returns to waiting for a drop.
						state_machine_._Popup.SetActive(false);
						state_machine_.SetState<SkillCreateDispState>();
					}
				}
				base.OnUpdate();
			}
		}
		
		/// <summary>
		/// 結果待機ステート
		/// </summary>
		public class SkillCreateResultState : SubStateBase<SkillCreateState, PartnerDetail>{
			public override void OnEnter() {
				Debug.Log("SkillCreateResultState OnEnter");

				state_machine_._Popup.SetActive(true);

				var charaId = state_machine_.main_state_machine_.GetCharacterId();
				var chara = state_machine_.main_state_machine_.GetCharacterData().Where(p => p.characterId == charaId).ToArray()[0];

				// Local character data is updated to match the server result without another
				// request: 50 points before and 20 used leave 30.
				int beforeReinforcePoint = chara.reinforcePoint;
				int afterReinforcePoint = beforeReinforcePoint - state_machine_._useReinforcePoint;
				chara.reinforcePoint = afterReinforcePoint;

				// The new skill id goes into the slot given by skillTargetId; a value other than
				// 1, 2 or 3 changes no slot.
				if (state_machine_.main_state_machine_.skillTargetId == 1) {
					chara.skillOne = state_machine_._SuccessResponsData.skillId;
				}else if (state_machine_.main_state_machine_.skillTargetId == 2) {
					chara.skillTwo = state_machine_._SuccessResponsData.skillId;
				}else if (state_machine_.main_state_machine_.skillTargetId == 3) {
					chara.skillThree = state_machine_._SuccessResponsData.skillId;
				}
				 
				// Show3 receives the response, the badge id, the dropped badge count, and the
				// point values before and after.
				state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().Show3(
					state_machine_._SuccessResponsData,
					state_machine_._baseBadgeId,
					state_machine_._GridList.GetComponent<SchoolBadgeGridTop>().GetDropBondsData().count,
					beforeReinforcePoint,
					afterReinforcePoint);
				base.OnEnter();
			}
			public override void OnUpdate() {
				// Once the result display reports it is done, the popup closes and the screen
				// returns to the skill top.
				if (state_machine_._Popup.GetComponent<SkillCreatePopupCtrl>().isEndCheckShow()) {
					state_machine_._Popup.SetActive(false);
					state_machine_.GotoSkillTop();
				}
				base.OnUpdate();
			}
		}
	}
}
