/*
 * Idle state of the gacha screen that connects the buttons, the Android back key and the list
 * entries' events to handlers. Every popup goes through StateMachine.OpenPopup, so this state is
 * exited while the popup is shown, and the popup's close callback enters MainState again. OnEnter
 * and OnExit must therefore add and remove the same handlers each time, or the handlers would pile
 * up. Draw and reset choices leave through DrawGacha and ResetAPIState, while back and shop leave
 * the scene and put the machine in NullState.
 */
using Gacha.UI;
using UnityEngine;

namespace Gacha.States
{
    public class MainState : StateBase<StateMachine>
    {
        /// <summary>
        /// Collects the button delegates added in OnEnter so that OnExit can remove them all with
        /// one Dispose call.
        /// </summary>
        EventDelegatePair events_ = new EventDelegatePair();

        public override void OnEnter()
        {
            var uiRoot = state_machine_.scene.uiRoot;

            // In tutorial mode, the back button, the shop button and the Android back key get no
            // handler in this state.
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == false)
            {
                events_.Add(uiRoot.backButton.onClick, OnBackButton);
            }

            events_.Add(uiRoot.closingButton.onClick, OnClosingButton);
            events_.Add(uiRoot.commerceButton.onClick, OnCommerceButton);

            if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == false)
            {
                events_.Add(uiRoot.shopButton.onClick, OnShopButton);
            }

            events_.Add(uiRoot.probabilityButton.onClick, OnProbabilityButton);

            if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == false)
            {
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(OnBackButton);
            }

            // These C# events are not covered by events_, so OnExit unsubscribes each one
            // separately.
            uiRoot.mainContents.onItemClick += OnDrawItem;
            uiRoot.mainContents.onContentsClick += OnContentsItem;
            uiRoot.mainContents.onResetClick += OnResetItem;
        }

        public override void OnExit()
        {
            events_.Dispose();
            GameSystem.instance.android_backkey.Reset();
            state_machine_.scene.uiRoot.mainContents.onItemClick -= OnDrawItem;
            state_machine_.scene.uiRoot.mainContents.onResetClick -= OnResetItem;
            state_machine_.scene.uiRoot.mainContents.onContentsClick -= OnContentsItem;
        }

        /// <summary>
        /// Public, unlike the other handlers, and also bound to the Android back key. It pops the
        /// scene or falls back to the home menu, then puts the machine in NullState.
        /// </summary>
        public void OnBackButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            state_machine_.scene.BackScene();
            state_machine_.SetState<NullState>();
        }

        /// <summary>
        /// The two legal popups differ only in the index passed: 0 here and 1 for the commerce
        /// button.
        /// </summary>
        void OnClosingButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            state_machine_.OpenPopup(() => 
            {
                state_machine_.scene.uiRoot.popup.CreateLegalPopup(0, () => 
                {
                    state_machine_.SetState<MainState>();
                });
            });
        }

        void OnCommerceButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            state_machine_.OpenPopup(() =>
            {
                state_machine_.scene.uiRoot.popup.CreateLegalPopup(1, () => 
                {
                    state_machine_.SetState<MainState>();
                });
            });
        }

        void OnShopButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            var push_parameter = new ShopSceneParameter();
            push_parameter.pop_scene_parameter_ = null;
            // The shop is pushed as a new scene, and the machine is put in NullState so this
            // screen stops reacting.
            GameSystem.instance.scene_manager.PushScene(SceneName.Shop, null, push_parameter);
            state_machine_.SetState<NullState>();
        }

        void OnProbabilityButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            state_machine_.OpenPopup(() => 
            {
                state_machine_.scene.uiRoot.popup.OpenProbabilityTable(0, () => 
                {
                    state_machine_.SetState<MainState>();
                });
            });
        }

        /// <summary>
        /// Three cases are tested in this order. A box gacha with too few items left shows the
        /// box-shortage popup even when the user can pay. A playable item asks for confirmation and
        /// may start the draw. Otherwise the popup names the currency or ticket the user lacks.
        /// Every popup except a confirmed draw returns to MainState.
        /// </summary>
        void OnDrawItem(ContentItem item)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            if (item.boxShortage)
            {
                state_machine_.OpenPopup(() => 
                {
                    state_machine_.scene.uiRoot.popup.OpenBoxShortagePopup(item.playCount, () => 
                    {
                        state_machine_.SetState<MainState>();
                    });
                });
            }
            else if (item.playable)
            {
                state_machine_.OpenPopup(() =>
                {
                    state_machine_.scene.uiRoot.popup.OpenDrawConfirmation(item, (response) =>
                    {
                        DrawConfirmationCallback(response, item);
                    });
                });
            }
            else
            {
                state_machine_.OpenPopup(() => 
                {
                    state_machine_.scene.uiRoot.popup.OpenShortagePopup(item.useItemName, () => 
                    {
                        state_machine_.SetState<MainState>();
                    });
                });
            }
        }

        void OnResetItem(ContentItem item)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            state_machine_.OpenPopup(() =>
            {
                state_machine_.scene.uiRoot.popup.OpenResetConfirmation((response) =>
                {
                    ResetConfirmationCallback(response, item);
                });
            });
        }

        /// <summary>
        /// Opens the probability table for this entry's gacha id, while the probability button
        /// passes 0.
        /// </summary>
        void OnContentsItem(ContentItem item)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            state_machine_.OpenPopup(() => 
            {
                state_machine_.scene.uiRoot.popup.OpenProbabilityTable(item.data.gashaId, () => 
                {
                    state_machine_.SetState<MainState>();
                });
            });
        }

        /// <summary>
        /// A non-empty bonus string on the gacha data marks the draw as a bonus draw, which makes
        /// DrawResultState wait for the bonus popup. Declining the draw enters MainState again.
        /// </summary>
        void DrawConfirmationCallback(bool response, ContentItem item)
        {
            if (response)
            {
                state_machine_.DrawGacha(item.data.gashaId, item.playCount, !string.IsNullOrEmpty(item.data.bonus));
            }
            else
            {
                state_machine_.SetState<MainState>();
            }
        }

        /// <summary>
        /// The chosen id is stored on the scene for ResetAPIState to send. LoadState clears it
        /// after it shows the reset popup.
        /// </summary>
        void ResetConfirmationCallback(bool response, ContentItem item)
        {
            if (response)
            {
                state_machine_.scene.resetGachaId = item.data.gashaId;
                state_machine_.SetState<ResetAPIState>();
            }
            else
            {
                state_machine_.SetState<MainState>();
            }
        }
    }
}
