/*
 * Runs the reward scene as three states. The init state sets the background, loading and caching
 * it through DuelDataManager when none is cached. The start state starts the scene, whose callback
 * enters the main state. The main state plays the home BGM and calls DuelRewardMainCtrl.StartMain
 * to enable input and the back key. No data is requested here; the reward lists come from master
 * data.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

public class DuelRewardStateCtrl :  StateMachineBase<DuelRewardStateCtrl>
{
    [SerializeField]
    protected UITexture background;
    [SerializeField]
    protected DuelRewardMainCtrl main_;

	protected override void Start()
	{
		SetState<DuelRewardInitState>();
	}

	public class DuelRewardInitState
		: StateBase<DuelRewardStateCtrl>
	{
		public override void OnEnter()
		{
			if (DuelDataManager.Instance.dule_background == null) {
				// LoadBg reports through a callback, so the move to the start state waits for the
				// texture.
				DuelDataManager.Instance.LoadBg((texture)=>{
					DuelDataManager.Instance.SetBackground((DuelDataManager.DuelType.duel), texture);
					state_machine_.background.mainTexture = texture;
					state_machine_.SetState<DuelRewardSceneStartState>();
				});
			}else{
				state_machine_.background.mainTexture = DuelDataManager.Instance.dule_background;
				state_machine_.SetState<DuelRewardSceneStartState>();
			}
		}
		
		public override void OnUpdate()
		{
		}
		
		public override void OnExit()
		{
		}
	}

	public class DuelRewardMainState 
		: StateBase<DuelRewardStateCtrl>
	{
		public override void OnEnter()
		{
			Debug.Log("DuelReward Main");
			GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home");
			state_machine_.main_.StartMain();
		}
		
		public override void OnUpdate()
		{
		}
		
		public override void OnExit()
		{
			Debug.Log("DuelReward Exit");
		}

		private void _backHome()
		{
			GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
		}
	}

	public class DuelRewardSceneStartState :
		StateBase<DuelRewardStateCtrl> {

		public override void OnEnter()
		{
			GameSystem.instance.scene_manager.StartScene(()=>{
			state_machine_.SetState<DuelRewardMainState>();
			});
		}
		
		public override void OnUpdate()
		{
		}
		
		public override void OnExit()
		{
		}
	}
}
