/*
 * Runs the screen listing a character's three skill slots and their reinforce points, as nested
 * states that share the outer machine. Initialization fills the info window and binds each slot:
 * an empty slot opens the skill creation screen for that slot, and a filled one asks whether to
 * delete its skill. Confirming deletion sends a delete request; on success the slot is cleared in
 * local data, and a result popup returns to initialization, which redraws the slots. The back
 * button leaves for the training select screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebClient.API;
using WebClient.Struct;
using Common;
using System.Linq;

namespace PowerUp
{
	/// <summary>
	/// スクールバッジ強化ステート
	/// </summary>
	public class SchoolBadgePowerUpState : SubStateMachineBase<SchoolBadgePowerUpState, TrainingSelect> {

		#region SerializeField
		[SerializeField]
		private GameObject _InfoWindow;

		[SerializeField]
		private GameObject _BackButton;

		[SerializeField]
		private GameObject _ReforcePoint;

		[SerializeField]
		private GameObject _LoadingObj;
		#endregion

		/// <summary>
		/// Slot number picked for deletion. A filled slot's action sets it, and the delete request
		/// and its success handler read it.
		/// </summary>
		private int targetId;

		#region Common
		/// <summary>
		/// StartからInitの手前までで実行したいことを記述
		/// </summary>
		protected override void Initialize() {
			Debug.Log("SchoolBadgePowerUpState Start");

			// The back button is bound once here rather than in each state.
			EventDelegate.Set(_BackButton.GetComponent<UIButton>().onClick, GotoBack);
			SetState<SchoolBadgePowerUpInitState>();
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
			_BackButton.GetComponent<MenuUIBase>().showUI();
			_ReforcePoint.GetComponent<MenuUIBase>().showUI();
		}
		private void hideUI() {
			_BackButton.GetComponent<MenuUIBase>().hideUI();
			_InfoWindow.GetComponent<MenuUIBase>().hideUI();
			_ReforcePoint.GetComponent<MenuUIBase>().hideUI();
		}
		#endregion

		/// <summary>
		/// Shows the training select state with this main machine, then hides this screen and its
		/// UI.
		/// </summary>
		private void GotoBack() {
			main_state_machine_.BackSE();
			main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_TrainingSelect.TrainingSelectState>().Show();
			hideUI();
			Hide();
		}

		/// <summary>
		/// Shows the skill creation state with this main machine and hides this screen; the slot
		/// was stored in skillTargetId before this call.
		/// </summary>
		private void GotoNext() {
			main_state_machine_.SelectSE();
			main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_PowerUp.SkillCreateState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<TrainingSelect_PowerUp.SkillCreateState>().Show();
			Hide();
		}

		private void DeleteCheckWindow() {
			var win = GameSystem.instance.common_popup_window;
			// OK moves to the delete state; Cancel is given a null callback of its own.
			var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			//ok
			buttons.Add(
				new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
					CommonPopUpWindow.ButtonType.OK,
					() => {
						SetState<SchoolBadgePowerUpSkillDeleteState>();
					}
				));
			//cancel
			buttons.Add(
				new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
					CommonPopUpWindow.ButtonType.Cancel,
					null
				));
			win.IsAlphaMask = true;
			win.Open(
				"スキル削除確認",
				"スキルを削除しますか？",
				buttons
			);
		}

		/// <summary>
		/// The OK of this window re-enters initialization, which rereads the cleared slot and
		/// redraws the info window.
		/// </summary>
		private void DeleteRsultWidnowSetting() {
			var win = GameSystem.instance.common_popup_window;
			var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			//ok
			buttons.Add(
				new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
					CommonPopUpWindow.ButtonType.OK,
					() => {
						SetState<SchoolBadgePowerUpInitState>();
					}
				));
			win.IsAlphaMask = true;
			win.Open(
				"スキル削除",
				"スキルを削除しました！",
				buttons
			);
		}

		private WebClient.Struct.Character GetCharaData() {
			var chara_id = main_state_machine_.GetCharacterId();
			// The current character must be in the character data; with no match, indexing the
			// empty array throws.
			return main_state_machine_.GetCharacterData().Where(p => p.characterId == chara_id).ToArray()[0];
		}

		/// <summary>
		/// 表示状態
		/// </summary>
		public class SchoolBadgePowerUpDispState : SubStateBase<SchoolBadgePowerUpState, TrainingSelect>{
			public override void OnEnter() {
				Debug.Log("SchoolBadgePowerUpDispState OnEnter");
				base.OnEnter();
			}
			public override void OnExit() {
				Debug.Log("SchoolBadgePowerUpDispState OnExit");
				base.OnExit();
			}
		}

		/// <summary>
		/// 初期化状態
		/// </summary>
		public class SchoolBadgePowerUpInitState : SubStateBase<SchoolBadgePowerUpState, TrainingSelect> {
			public override void OnEnter() {
				Debug.Log("SchoolBadgePowerUpInitState OnEnter");

				state_machine_.main_state_machine_.RightStandingCharacter();

				var data = state_machine_.GetCharaData();
				System.Action event_action = null;

				// Each slot's action is built from its current skill id, so all three slots are
				// rebound on every entry to this state.
				event_action = GetAction(data.skillOne, 1);
				state_machine_._InfoWindow.GetComponent<InfoWindowCtrl>().SetSkillOne(data.skillOne, event_action);

				event_action = GetAction(data.skillTwo, 2);
				state_machine_._InfoWindow.GetComponent<InfoWindowCtrl>().SetSkillTwo(data.skillTwo, event_action);

				event_action = GetAction(data.skillThree, 3);
				state_machine_._InfoWindow.GetComponent<InfoWindowCtrl>().SetSkillThree(data.skillThree, event_action);

				state_machine_._ReforcePoint.GetComponent<ReinforcePointCtrl>().SetParam(data.reinforcePoint);

				state_machine_.SetState<SchoolBadgePowerUpDispState>();
				base.OnEnter();
			}

			public override void OnExit() {
				Debug.Log("SchoolBadgePowerUpInitState OnExit");
				// The UI is shown when initialization is left.
				state_machine_.showUI();
				base.OnExit();
			}

			/// <summary>
			/// スキルが入っているかで挙動を変える
			/// </summary>
			/// <returns>The action.</returns>
			/// <param name="skillId">スキル内容</param>
			/// <param name="targetId">スキル番号</param>
			private System.Action GetAction(int skillId, int targetId) {
				System.Action act = null;
				// A skill id of 0 or below counts as an empty slot. For example, skillTwo 0 gives
				// an action that stores 2 in skillTargetId and opens skill creation, while a
				// positive id gives one that stores 2 in targetId and asks for deletion.
				if (skillId <= 0) {
					act = (System.Action)(() => {
						state_machine_.main_state_machine_.skillTargetId = targetId;
						state_machine_.GotoNext();
					});
				} else {
					act = (System.Action)(() => {
						state_machine_.targetId = targetId;
						state_machine_.DeleteCheckWindow();
					});
				}
				return act;
			}
		}

		/// <summary>
		/// スキル削除ステート
		/// </summary>
		public class SchoolBadgePowerUpSkillDeleteState : SubStateBase<SchoolBadgePowerUpState, TrainingSelect>{
			private badgeDelAPI _API;

			public override void OnEnter() {
				Debug.Log("SchoolBadgePowerUpSkillDeleteState OnEnter");

				_API = new badgeDelAPI();
				_API.success_handler = this.Success;
				_API.failure_handler = this.Error;
				// Deletes the skill in slot targetId for the current character; the loading object
				// is shown until a reply arrives.
				_API.Request(state_machine_.main_state_machine_.GetCharacterId(), state_machine_.targetId);

				state_machine_._LoadingObj.SetActive(true);
				base.OnEnter();
			}

			public override void OnExit() {
				Debug.Log("SchoolBadgePowerUpSkillDeleteState OnExit");
				base.OnExit();
			}



			/// <summary>
			/// Waits frame by frame while the shared common popup window is open, then runs ev.
			/// </summary>
			private IEnumerator PopupCloseWait(System.Action ev) {
				while(GameSystem.instance.common_popup_window.IsOpen) {
					yield return null;
				}
				ev();
			}

			/// <summary>
			/// Api成功
			/// </summary>
			/// <param name="respons">API終了後に実行</param>
			private void Success(badgeDelRespons respons) {
				state_machine_._LoadingObj.SetActive(false);
				// The server has deleted the skill, so the same slot is set to 0 locally, which
				// GetAction treats as empty.
				if (state_machine_.targetId == 1) {
					state_machine_.GetCharaData().skillOne = 0;
				} else if (state_machine_.targetId == 2) {
					state_machine_.GetCharaData().skillTwo = 0;
				} else if (state_machine_.targetId == 3) {
					state_machine_.GetCharaData().skillThree = 0;
				}

				state_machine_._LoadingObj.SetActive(false);

				// The result window reuses the shared common popup window, so it opens only once
				// that window is no longer open.
				state_machine_.StartCoroutine(PopupCloseWait(() =>
				{
					state_machine_.DeleteRsultWidnowSetting();
				}));
			}

			/// <summary>
			/// Api失敗
			/// </summary>
			/// <param name="responce">API終了後に実行</param>
			private void Error(ErrorClass responce) {
				// Hides the loading indicator and restores input before the error window opens.
				GameSystem.instance.loading_indicator.SetActive(false);
				GameSystem.instance.input_service.isInputEnable = true;
				GameSystem.instance.error_window.Open(responce, true, false, ErrorState);
			}

			/// <summary>
			/// エラー処理
			/// </summary>
			/// <param name="result">リトライするか</param>
			private void ErrorState(bool result) {
				// Retry re-enters this state and sends the delete again; declining goes to the
				// home menu.
				if (result) {
					state_machine_.SetState<SchoolBadgePowerUpSkillDeleteState>();
				} else {
					GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
				}
			}
		}
	}
}
