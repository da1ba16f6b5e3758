/*
 * Drives the festa opponent select scene through three states. Init loads the festa background,
 * SceneStart fetches the character list and then the eventDuel list, and Main plays the home BGM
 * and hands both responses with the festa parameter to the main controller. The fields
 * festa_param, list_data and chara_list are shared by the states and filled in that order. Each
 * state moves on from inside an asynchronous callback, not from OnUpdate.
 */
using UnityEngine;
using WebClient.API;

/// <summary>
/// 決闘祭の対戦相手選択シーン
/// 背景 → キャラ一覧と決闘祭の相手一覧(eventDuel/list)取得 → メイン
/// </summary>
public class DuelFestaPlayerSelectStateCtrl : StateMachineBase<DuelFestaPlayerSelectStateCtrl>
{
	[SerializeField]
	protected UITexture background;
	[SerializeField]
	protected DuelFestaPlayerSelectMainCtrl main_ctrl;

	protected DuelFestaSettingParameter festa_param;
	protected eventDuelListRespons list_data;
	protected characterListRespons chara_list;

	protected override void Start()
	{
		SetState<DuelFestaPlayerSelectInitState>();
	}

	public class DuelFestaPlayerSelectInitState : StateBase<DuelFestaPlayerSelectStateCtrl>
	{
		public override void OnEnter()
		{
			// The parameter passed with the scene is used first; when none was passed, the one
			// kept in DuelDataManager is used.
			state_machine_.festa_param = GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>();
			if (state_machine_.festa_param == null)
			{
				state_machine_.festa_param = DuelDataManager.Instance.festa_param;
			}
			DuelDataManager.Instance.LoadFestaBg(state_machine_.festa_param.event_type, (texture) =>
			{
				// event_type 1 sets the gryps background; any other value sets phoenix.
				DuelDataManager.Instance.SetBackground(state_machine_.festa_param.event_type == 1 ? DuelDataManager.DuelType.gryps : DuelDataManager.DuelType.phoenix, texture);
				state_machine_.background.mainTexture = texture;
				state_machine_.SetState<DuelFestaPlayerSelectSceneStartState>();
			});
		}

		public override void OnUpdate()
		{
		}

		public override void OnExit()
		{
		}
	}

	public class DuelFestaPlayerSelectSceneStartState : StateBase<DuelFestaPlayerSelectStateCtrl>
	{
		public override void OnEnter()
		{
			characterListAPI chara_api = new characterListAPI();
			chara_api.failure_handler = DuelDataManager.Instance.FestaResponsError;
			// The list request starts only after the character list arrives, so chara_list is
			// already set when ListComplete runs. Either failure goes to FestaResponsError.
			chara_api.success_handler = (chara_list) =>
			{
				state_machine_.chara_list = chara_list;
				eventDuelListAPI list_api = new eventDuelListAPI();
				list_api.failure_handler = DuelDataManager.Instance.FestaResponsError;
				list_api.success_handler = ListComplete;
				list_api.Request(state_machine_.festa_param.event_id);
			};
			chara_api.Request();
		}

		public override void OnUpdate()
		{
		}

		public override void OnExit()
		{
		}

		private void ListComplete(eventDuelListRespons res)
		{
			GameSystem.instance.user_parameter_.setBP(res.userBattlePoint, res.userBattlePointMax);
			GameSystem.instance.user_parameter_.setBpRecoverTime(res.userBattlePointRepairBase);
			state_machine_.list_data = res;
			// The main state is entered only from StartScene's callback, after the BP values and
			// list_data are stored.
			GameSystem.instance.scene_manager.StartScene(() =>
			{
				state_machine_.SetState<DuelFestaPlayerSelectMainState>();
			});
		}
	}

	public class DuelFestaPlayerSelectMainState : StateBase<DuelFestaPlayerSelectStateCtrl>
	{
		public override void OnEnter()
		{
			GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
			state_machine_.main_ctrl.Initialize(state_machine_.list_data, state_machine_.chara_list, state_machine_.festa_param);
		}

		public override void OnUpdate()
		{
		}

		public override void OnExit()
		{
		}
	}
}
