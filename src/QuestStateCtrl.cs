/*
 * Runs the quest scene's states. Start enters QuestInitState, which at once moves to
 * QuestSceneStartState. That state asks the scene manager to start the scene and moves to
 * QuestMainState in the completion callback, where the back button is wired to the quest-select
 * scene and shown.
 */
using UnityEngine;

public class QuestStateCtrl : StateMachineBase<QuestStateCtrl> {
    [SerializeField]
    private BackButton back_ = null;

    protected override void Start() {
        SetState<QuestInitState>();
    }

    public class QuestInitState : StateBase<QuestStateCtrl> {
        public override void OnEnter() {
            state_machine_.SetState<QuestSceneStartState>();
        }

        public override void OnUpdate() {}
        public override void OnExit() {}
    }

    public class QuestMainState : StateBase<QuestStateCtrl> {
        public override void OnEnter()
        {
            // Nested states can reach the private back_ field through state_machine_, because C#
            // lets nested types access the enclosing type's private members.
            state_machine_.back_.setClickEvent(_backHome);
            state_machine_.back_.gameObject.SetActive(true);
        }

        public override void OnUpdate() {}
        public override void OnExit() {}

        private void _backHome() {
            GameSystem.instance.scene_manager.NextScene( SceneName.QuestSelect, null );
        }
    }

    public class QuestSceneStartState : StateBase<QuestStateCtrl> {
        public override void OnEnter() {
            GameSystem.instance.scene_manager.StartScene(() => {
                state_machine_.SetState<QuestMainState>();
            });
        }

        public override void OnUpdate() {}
        public override void OnExit() {}
    }
}
