/*
 * Fills the main gacha screen from the stored list response and waits for its assets to finish
 * loading, then starts the scene and its music. The next state depends on the scene. Tutorial
 * users see the tutorial popup, and a pending reset id shows the reset popup once. Otherwise
 * MainState starts at once. Both popups return to MainState when they close.
 */
using System.Collections;

namespace Gacha2.States
{
    public class LoadState : StateBase<StateMachine>
    {
        IEnumerator stateCoroutine;

        public override void OnEnter()
        {
            stateCoroutine = StateCoroutine();
            state_machine_.StartCoroutine(stateCoroutine);
        }

        public override void OnExit()
        {
            if (stateCoroutine != null)
            {
                state_machine_.StopCoroutine(stateCoroutine);
                stateCoroutine = null;
            }
        }

        IEnumerator StateCoroutine()
        {
            var scene = state_machine_.scene;
            // Initialize does work only on its first call, so a list reload after a draw or reset
            // refreshes the data without setting up the UI root again.
            scene.Initialize();
            var ui_root = scene.uiRoot;
            ui_root.probabilityTable.SetData(scene.listResponse.responce.gashas, scene.listResponse.responce.gashaLineups);
            ui_root.mainContents.SetData(scene.listResponse.responce.gashas, scene.listResponse.responce.pointList, scene.listResponse.responce.gashaLineups, scene.assetLoader);
            ui_root.mainContents.SetupPosition();

            // Runs once per frame until the asset loader reports nothing left to load, including
            // the banners that the list entries requested.
            yield return new UnityEngine.WaitWhile(() => scene.assetLoader.IsLoading());
            stateCoroutine = null;
            GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
            GameSystem.instance.scene_manager.StartScene(null);
            
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                state_machine_.OpenPopup(() => {
                    ui_root.popup.OpenTutorialPopup(() => {
                        state_machine_.SetState<MainState>();
                    });
                });
            }
            else if (state_machine_.scene.resetGachaId > 0)
            {
                state_machine_.OpenPopup(() => {
                    // Cleared when the popup opens, so the reset popup appears only once for each
                    // draw or reset that set the id.
                    state_machine_.scene.resetGachaId = 0;
                    ui_root.popup.OpenResetPopup(() => {
                        state_machine_.SetState<MainState>();
                    });
                });
            }
            else
            {
                state_machine_.SetState<MainState>();
            }
            yield return null;
        }
    }
}
