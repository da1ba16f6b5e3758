/*
 * Runs the ranking list scene as three states. The init state sets the background, loading and
 * caching it through DuelDataManager if none is cached. The start state requests ranking page 1,
 * stores the response and starts the scene, whose callback enters the main state. The main state
 * plays the home BGM and passes the data to DuelRankingListMainCtrl.Initialize. A failed request
 * goes to DuelDataManager.DuelResponsError, and the main state is not reached.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

public class DuelRankingListStateCtrl : StateMachineBase<DuelRankingListStateCtrl> {

	/// <summary>
	/// Written only by the start state's success handler and read by the main state, so it is null
	/// until page 1 has loaded.
	/// </summary>
	protected duelRankingRespons ranking_data = null;

	[SerializeField]
	protected UITexture background;
	[SerializeField]
	protected DuelRankingListMainCtrl main_ctrl;

	protected override void Start()
	{
		SetState<DuelRankingListInitState>();
	}

	public class DuelRankingListInitState
		: StateBase<DuelRankingListStateCtrl>
	{
		public override void OnEnter()
		{
			// LoadBg finishes through a callback, so when nothing is cached the move to the start
			// state waits inside it.
			if (DuelDataManager.Instance.dule_background == null) {
				DuelDataManager.Instance.LoadBg((texture)=>{
					DuelDataManager.Instance.SetBackground((DuelDataManager.DuelType.duel), texture);
					state_machine_.background.mainTexture = texture;
					state_machine_.SetState<DuelRankingListSceneStartState>();
				});
			}else{
				state_machine_.background.mainTexture = DuelDataManager.Instance.dule_background;
				state_machine_.SetState<DuelRankingListSceneStartState>();
			}
		}
		
		public override void OnUpdate()
		{
		}
		
		public override void OnExit()
		{
		}
	}

	public class DuelRankingListMainState 
		: StateBase<DuelRankingListStateCtrl>
	{
		public override void OnEnter()
		{
			Debug.Log("DuelRankingList Main");
			GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home");
			state_machine_.main_ctrl.Initialize(state_machine_.ranking_data);
		}
		
		public override void OnUpdate()
		{
		}
		
		public override void OnExit()
		{
			Debug.Log("DuelRankingList Exit");
		}

		private void _backHome()
		{
			GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
		}
	}

	public class DuelRankingListSceneStartState : StateBase<DuelRankingListStateCtrl> {

		public override void OnEnter()
		{
			duelRankingAPI dueling_api_ = new duelRankingAPI();
			dueling_api_.failure_handler = DuelDataManager.Instance.DuelResponsError;
			dueling_api_.success_handler = DuelDataComplet;
			dueling_api_.Request("1");
		}
		
		public override void OnUpdate()
		{
		}
		
		public override void OnExit()
		{
		}

		private void DuelDataComplet(duelRankingRespons res)
		{
			state_machine_.ranking_data = res;
			GameSystem.instance.scene_manager.StartScene(()=>{
				state_machine_.SetState<DuelRankingListMainState>();
			});
		}
	}

}
