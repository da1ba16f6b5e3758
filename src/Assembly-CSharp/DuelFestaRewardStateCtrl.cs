/*
 * State machine for the reward scene, running Init, then SceneStart, then Main. Init resolves the
 * festa settings and sets the background, loading it only if DuelDataManager has none cached.
 * SceneStart requests the reward data from the server. Main passes the response and settings to
 * main_ctrl.
 */
using WebClient.API;
using UnityEngine;

public class DuelFestaRewardStateCtrl : StateMachineBase<DuelFestaRewardStateCtrl> {
	protected eventDuelRewardsRespons duel_data;//レスポンス
	protected DuelFestaSettingParameter festa_param;
	[SerializeField]
	protected UITexture background;
	[SerializeField]
	protected DuelFestaRewardMainCtrl main_ctrl;

	protected override void Start() {
		// Entering the init state is what starts the whole chain.
		this.SetState<DuelFestaRewardInitState>();
	}

	public class DuelFestaRewardInitState : StateBase<DuelFestaRewardStateCtrl> {
		public override void OnEnter() {
			// 遷移元からデータをもらう
			if(GameSystem.instance.scene_manager.GetParameter<object>() != null) {
				if(GameSystem.instance.scene_manager.GetParameter<object>().GetType() == typeof(DuelFestaSettingParameter)) {
					state_machine_.festa_param = GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>();
				}
				else {
					state_machine_.festa_param = DuelDataManager.Instance.festa_param;
				}
			}
			// event_id 1 uses the gryps background slot and every other id uses the phoenix slot.
			// In each branch the next state is entered only after the texture is set, either at
			// once or inside the load callback.
			if(state_machine_.festa_param.event_id == 1) {

				// 背景テクスチャがnullだったら新規取得処理
				if(DuelDataManager.Instance.gryps_background == null) {
					DuelDataManager.Instance.LoadFestaBg(state_machine_.festa_param.event_type, (Texture texture) => {
						DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.gryps, texture);
						state_machine_.background.mainTexture = texture;

						state_machine_.SetState<DuelFestaRewardSceneStartState>();
					}
					);
				}
				// 背景テクスチャが既にあればこちら
				else {
					state_machine_.background.mainTexture = DuelDataManager.Instance.gryps_background;
					state_machine_.SetState<DuelFestaRewardSceneStartState>();
				}
			}
			// Phoenixイベント
			else {
				if(DuelDataManager.Instance.phoenix_background == null) {
					DuelDataManager.Instance.LoadFestaBg(state_machine_.festa_param.event_type, (Texture texture) => {
						DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.phoenix, texture);
						state_machine_.background.mainTexture = texture;

						state_machine_.SetState<DuelFestaRewardSceneStartState>();
					}
					);
				}
				else {
					state_machine_.background.mainTexture = DuelDataManager.Instance.phoenix_background;
					state_machine_.SetState<DuelFestaRewardSceneStartState>();
				}
			}
		}

		public override void OnUpdate() { }
		public override void OnExit() { }
	}
	
	//メインステート
	public class DuelFestaRewardMainState : StateBase<DuelFestaRewardStateCtrl> {
		public override void OnEnter() {
			Debug.Log("DuelFestaReward Main");
			GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home");

			// festa_param is forwarded so the back button can return to DuelFestaTop with it.
			state_machine_.main_ctrl.Initialize(state_machine_.duel_data, state_machine_.festa_param);
		}

		public override void OnUpdate() { }

		public override void OnExit() {

			Debug.Log("DuelFestaReward Exit");
		}

		private void _backHome() {
			// ホームメニューへ戻る
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
		}
	}

	public class DuelFestaRewardSceneStartState : StateBase<DuelFestaRewardStateCtrl> {
		public override void OnEnter() {
			eventDuelRewardsAPI request = new eventDuelRewardsAPI();//Request
			// Errors go to DuelDataManager's shared handler. On success the response is stored
			// before Main is entered.
			request.failure_handler = DuelDataManager.Instance.FestaResponsError;//Responsエラー
			request.success_handler = DuelDataComplet;
			request.Request(state_machine_.festa_param.event_id);
		}

		public override void OnUpdate() { }
		public override void OnExit() { }

		private eventDuelRewardsAPI DummyData() {
			eventDuelRewardsAPI dummy = new eventDuelRewardsAPI();
			return dummy;
		}

		private void DuelDataComplet(eventDuelRewardsRespons res) {
			state_machine_.duel_data = res;
			// Main is entered from the StartScene callback, so main_ctrl is initialized only after
			// duel_data has been stored.
			GameSystem.instance.scene_manager.StartScene(() => {
				state_machine_.SetState<DuelFestaRewardMainState>();
			});
		}
	}
}
