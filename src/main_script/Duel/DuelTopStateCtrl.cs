/*
 * Runs the duel top scene as a state machine with three states. The init state shows the loading
 * indicator and loads the partner voice. When arriving from HomeMenu, it keeps a
 * DuelFestaSettingParameter as duel_param or clears it, then loads or reuses the background. The
 * scene-start state calls the duel API and stores the response; for GvG data it starts the fever
 * timer and may load the fever effect bundle. Only after that does StartScene enter the main
 * state, which plays sound and passes the response to DuelTopMain.Initialize.
 */
using UnityEngine;
using WebClient.API;

public class DuelTopStateCtrl : StateMachineBase<DuelTopStateCtrl> {

	// 受け取ったデータ.
	protected WebClient.API.duelRespons duel_data;

	[SerializeField]
	protected UITexture background;
	[SerializeField]
	protected DuelTopMain main_ctrl;

	protected override void Start() {
		SetState<DuelTopInitState>();
	}

	/// <summary>
	/// Hides the loading indicator on teardown, so it does not stay up if the scene ends
	/// mid-request.
	/// </summary>
	protected override void OnDestroy() {
		GameSystem.instance.loading_indicator.SetActive(false);
		base.OnDestroy();
	}

	/// <summary>
	/// 初期化ステート.
	/// </summary>
	public class DuelTopInitState : StateBase<DuelTopStateCtrl> {

        public override void OnEnter() {
			// ローディングシーン生成.
			GameSystem.instance.loading_indicator.SetActive(true);
			// ボイス取得
			DuelDataManager.Instance.DuelPartnerVoiceLoad();

			// シーンから来た場合はパラメーターチェック.
			if(GameSystem.instance.scene_manager.previous == SceneName.HomeMenu) {
				// Only a parameter whose exact type is DuelFestaSettingParameter is kept, and a
				// null or other parameter clears duel_param. Arriving from any other scene leaves
				// duel_param as it was.
				if(GameSystem.instance.scene_manager.GetParameter<object>() != null) {
					if(GameSystem.instance.scene_manager.GetParameter<object>().GetType() == typeof(DuelFestaSettingParameter)) {
						DuelDataManager.Instance.duel_param = GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>();
					}
					else {
						DuelDataManager.Instance.duel_param = null;
					}
				}
				else {
					DuelDataManager.Instance.duel_param = null;
				}
			}

      // The background is loaded once and cached in DuelDataManager; in both branches the next
      // state starts only after the texture is set.
      if (DuelDataManager.Instance.dule_background == null) {
        DuelDataManager.Instance.LoadBg((texture) => {
          DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.duel, texture);
          state_machine_.background.mainTexture = texture; 
          state_machine_.SetState<DuelTopSceneStartState>();
        });
      }
      else {
        state_machine_.background.mainTexture = DuelDataManager.Instance.dule_background;
        state_machine_.SetState<DuelTopSceneStartState>();
      }
    }
    public override void OnUpdate(){}
    public override void OnExit(){}
  }

  /// <summary>
  /// メインステート.
  /// </summary>
  public class DuelTopMainState : StateBase<DuelTopStateCtrl> {
    public override void OnEnter() {
      Debug.Log("DuelTop Main");
      GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home");
      DuelDataManager.Instance.DuelPartnerVoicePlaye("Top");
      // duel_data was filled in by the scene-start state before this state was entered.
      state_machine_.main_ctrl.Initialize(state_machine_.duel_data);

		}

		public override void OnUpdate() {}

		public override void OnExit() {
			Debug.Log("DuelTop Exit");
		}

		private void _backHome() {
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
		}

	}

	public class DuelTopSceneStartState : StateBase<DuelTopStateCtrl> {

		/// <summary>
		/// Asset bundle name for the fever effect; a null or empty value would skip loading it.
		/// </summary>
		private string effect_asset_name = "ef_ui_fivertime";

		public override void OnEnter() {
			// ローディングシーン生成.
			GameSystem.instance.loading_indicator.SetActive(true);

			duelAPI request = new duelAPI();
			request.success_handler = DuelDataComplet;
			request.failure_handler = ResponsError;

			// getパラメータ作成.
			if(DuelDataManager.Instance.duel_param == null) {
				// Without a festa parameter, the request sends an empty argument; otherwise it
				// sends the event id as a string.
				request.Request(string.Empty);
			}
			else {
				request.Request(DuelDataManager.Instance.duel_param.event_id.ToString());
			}
		}

		public override void OnUpdate() {}

		public override void OnExit() {}

		private duelRespons DummyDataCreate() {
			duelRespons data = new duelRespons();
			data.duelData.userId = 1;
			data.duelData.duelRank = 1;
			data.duelData.duelPoint = 9999;
			data.duelData.duelClass = 2;
			data.duelData.duelClassRank = 1;

			Debug.LogWarning("duel top dummy data create");

			return data;
		}

		private void DuelDataComplet(duelRespons res) {
			GameSystem.instance.user_parameter_.setBP(res.duelData.userBattlePoint, res.duelData.userBattlePointMax);
			GameSystem.instance.user_parameter_.setBpRecoverTime(res.duelData.userBattlePointRepairBase);

			state_machine_.duel_data = res;

			GameSystem.instance.loading_indicator.SetActive(false);

			// Any GvG response starts the fever timer from feverTimeLimitDate. The effect bundle
			// loads only when feverTimeLimitFlg is 0, and the main state waits for it, so
			// DuelTopMain has fever_effect before Initialize runs.
			if(res.duelData.gvgData != null) {
				DuelDataManager.Instance.FeverTimeStart(res.duelData.gvgData.userData.feverTimeLimitDate);
				if(res.duelData.gvgData.userData.feverTimeLimitFlg == 0 && !string.IsNullOrEmpty(effect_asset_name)) {
					LoadFeverTimeEffect(effect_asset_name, (GameObject obj) => {
						state_machine_.main_ctrl.fever_effect = obj;
						GameSystem.instance.scene_manager.StartScene(() => {
							state_machine_.SetState<DuelTopMainState>();
						});
					});

				}
				else {
          GameSystem.instance.scene_manager.StartScene(() => {
            state_machine_.SetState<DuelTopMainState>();
          });
        }
			}
			else {
        GameSystem.instance.scene_manager.StartScene(() => {
          state_machine_.SetState<DuelTopMainState>();
        });
      }
		}

    private void ResponsError(ErrorClass error) {
        GameSystem.instance.loading_indicator.SetActive(false);
        // Once the error window closes, the scene returns home; the callback argument is not used.
        GameSystem.instance.error_window.Open(error, false, true, (isRecall) => {
            Debug.LogError("duel Respons Error: " + error.message);
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        });
    }

    private void LoadFeverTimeEffect(string load_name, System.Action<GameObject> call_back) {
			GameSystem.instance.assetbundle_loader.LoadAssetBundle(load_name, (asset) => {
				call_back(LoadFeverTimeAsset(asset));
			});
		}

		/// <summary>
		/// A null bundle logs an error and yields null, which then becomes fever_effect.
		/// </summary>
		public GameObject LoadFeverTimeAsset(AssetBundle in_asset) {
			if(in_asset != null) {
				return LoadAsset(in_asset);
			}
			else {
				Debug.LogError(" LoadBgAsset in in_asset is null ");
				return null;
			}
		}

		public GameObject LoadAsset(AssetBundle in_asset) {
			if(in_asset == null)
				return null;

			// Expects at least one asset in the bundle and returns the first one as a GameObject.
			string[] asset_names = in_asset.GetAllAssetNames();
			return in_asset.LoadAsset<GameObject>(asset_names[0]);
		}
	}
}
