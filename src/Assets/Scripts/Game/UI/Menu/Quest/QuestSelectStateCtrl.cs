/*
 * Runs the quest-select scene's startup. Start enters the init state, which immediately switches
 * to the scene-start state. That state asks the scene manager to start the scene and, from its
 * callback, switches to the main state, which plays the home BGM on entry. The update and exit
 * hooks do nothing beyond logging.
 */
using UnityEngine;

public class QuestSelectStateCtrl : StateMachineBase<QuestSelectStateCtrl> {
	protected override void Start()
	{
		this.SetState<QuestSelectInitState>();
	}

	/// <summary>
	/// 初期化ステートです。
	/// </summary>
	public class QuestSelectInitState : StateBase<QuestSelectStateCtrl> {
		public override void OnEnter(){
			//シーンスタートに移行
			state_machine_.SetState<QuestSelectSceneStartState>();
		}
		public override void OnUpdate(){
		}
		public override void OnExit(){
		}
	}
	
	public class QuestSelectMainState : StateBase<QuestSelectStateCtrl> {

		public override void OnEnter(){
			Debug.Log("QuestSelect Main");
			GameSystem.instance.cri_manager.PlayBGM( "main_bgm", "home", null, 500);
			
		}
		public override void OnUpdate(){
		}
		public override void OnExit(){
			Debug.Log("QuestSelect Exit");
		}

		private void _backHome(){
			//ホームに戻る
			GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);
		}
	}
	
	/// <summary>
	/// シーンスタート
	/// </summary>
	public class QuestSelectSceneStartState : StateBase<QuestSelectStateCtrl> {
		public override void OnEnter(){
			GameSystem.instance.scene_manager.StartScene(()=>{
				//QuestSelect Mainに移行します。
				state_machine_.SetState<QuestSelectMainState>();
			});
		}
		public override void OnUpdate(){
		}
		public override void OnExit(){
		}
	}
}
