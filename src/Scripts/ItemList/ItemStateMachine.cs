/*
 * Runs the item list screen as a chain of nested states that share the machine's fields through
 * state_machine_. Start enters init, which disables input and fetches the list. The first
 * successful fetch loads the background before the main state, and later fetches go straight to
 * main. In main, tapping an item stores it in select_item_ and opens either the sell-count window
 * or a cannot-sell popup. A confirmed count is stored in select_count_ and sent in a sell request,
 * after which a result popup refetches the list. The back key ends the screen and moves to the
 * home menu.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

namespace ItemList
{
    public class ItemStateMachine : StateMachineBase<ItemStateMachine>
    {
        [SerializeField]
        private ItemListManager item_list_manager_;
        [SerializeField]
        private BgLoader bg_loader_;

        /// <summary>
        /// False until the first successful list fetch; ItemConnectionState uses it to run
        /// ItemLoadState only once and to go straight to ItemMainState on every later fetch.
        /// </summary>
        private bool loaded_;

        /// <summary>
        /// Set by ItemMainState when an item is tapped, then read by the sell window and by the
        /// sell request for its id and type.
        /// </summary>
        private Item select_item_;
        /// <summary>
        /// Written only by ItemSellWindowState when the chosen count is above zero, so the sell
        /// request never sends zero.
        /// </summary>
        private int select_count_;

        /// <summary>
        /// Reached from the Android back key while in ItemMainState; input is turned off first so
        /// no tap can start another state while the scene changes.
        /// </summary>
        public void pushBack()
        {
            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
            SetState<ItemEndState>();
        }

        protected override void Start()
        {
            SetState<ItemInitState>();
        }

        /// <summary>
        /// Undoes what the states may leave behind when the scene is torn down mid-request, namely
        /// disabled input and a visible loading indicator.
        /// </summary>
        protected override void OnDestroy()
        {
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.loading_indicator.SetActive(false);
        }

        /// <summary>
        /// Shown for items whose master coin value is negative; its single OK button returns to
        /// ItemMainState.
        /// </summary>
        public class ItemCantSellState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Cant Result");

                string comment = "この所持品は売却できません。";
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                    CommonPopUpWindow.ButtonType.OK,
                    () =>
                    {
                        state_machine_.SetState<ItemMainState>();
                    }
                    ));

                GameSystem.instance.common_popup_window.Open(comment, buttons);
            }
        }

        public class ItemConnectionState : StateBase<ItemStateMachine>
        {
            /// <summary>
            /// The handlers are reassigned on each _connection call, so a retry through
            /// _errorCallback reuses this request object.
            /// </summary>
            readonly itemListAPI item_list_ = new itemListAPI();

            public override void OnEnter()
            {
                Debug.Log("Item Connection");
                _connection();
            }

            private void _connection()
            {
                GameSystem.instance.loading_indicator.SetActive(true);

                // API通信処理
                item_list_.success_handler = _requestSuccess;
                item_list_.failure_handler = _requestFailure;

                item_list_.Request();
            }

            private void _requestSuccess(itemListRespons in_response)
            {
                Debug.Log("通信成功");
                GameSystem.instance.loading_indicator.SetActive(false);

                // An empty result shows the zero-item display and also clears any rows already
                // built, for example after the last item has been sold.
                if (0 == in_response.responce.items.Count)
                {
                    state_machine_.item_list_manager_.setActiveZeroItemEnable();
                    state_machine_.item_list_manager_.clearItemList();
                }
                else
                {
                    state_machine_.item_list_manager_.createItemList(in_response.responce.items);
                }

                // The first success goes through the background load; after a sale, loaded_ is
                // already true, so the refreshed list returns directly to ItemMainState.
                if (!state_machine_.loaded_)
                {
                    state_machine_.loaded_ = true;
                    state_machine_.SetState<ItemLoadState>();
                }
                else
                {
                    state_machine_.SetState<ItemMainState>();
                }
            }

            private void _requestFailure(ErrorClass in_error)
            {
                GameSystem.instance.loading_indicator.SetActive(false);
                // Input is re-enabled so the error window can be operated; _errorCallback disables
                // it again and retries whatever result the window reports.
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }

            private void _errorCallback(bool in_result)
            {
                GameSystem.instance.input_service.isInputEnable = false;
                _connection();
            }
        }

        public class ItemEndState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item End");

                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
            }
        }

        public class ItemInitState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Init");
                GameSystem.instance.input_service.isInputEnable = false;

                state_machine_.SetState<ItemConnectionState>();
            }
        }

        public class ItemLoadState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Init");

                GameSystem.instance.loading_indicator.SetActive(true);
                // The indicator stays on until the background has loaded; _finish then hides it
                // and enters ItemMainState only from StartScene's callback.
                state_machine_.bg_loader_.loadBg("bg_courtyard", _finish);
            }

            private void _finish()
            {
                GameSystem.instance.loading_indicator.SetActive(false);

                GameSystem.instance.scene_manager.StartScene(() =>
                {
                    state_machine_.SetState<ItemMainState>();
                });
            }
        }

        public class ItemMainState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Main");

                // Input is enabled here because init, connection and the sell flow all leave it
                // disabled.
                GameSystem.instance.input_service.isInputEnable = true;

                // Main is re-entered after every popup and sale, so OnExit must remove this
                // handler; without it, each visit would add another handler and a single tap would
                // fire several times.
                state_machine_.item_list_manager_.on_item_ += _pushItem;

                GameSystem.instance.android_backkey.SetEvent(_pushBackkey);
            }

            public override void OnExit()
            {
                state_machine_.item_list_manager_.on_item_ -= _pushItem;
                GameSystem.instance.android_backkey.Reset();
            }

            private void _pushBackkey()
            {
                state_machine_.pushBack();
            }

            private void _pushItem(Item in_item)
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");

                state_machine_.select_item_ = in_item;

                // The master key joins id and type with an underscore, so id 12 with type 3 looks
                // up "12_3".
                string master_key = in_item.id.ToString() + "_" + in_item.type.ToString();
                MasterItemData master_item = GameSystem.instance.master_data_service.masterItems[master_key];

                // A coin value of zero or more counts as sellable; only a negative value leads to
                // the cannot-sell popup.
                if (0 <= master_item.fesCoinValue)
                {
                    state_machine_.SetState<ItemSellWindowState>();
                }
                else
                {
                    state_machine_.SetState<ItemCantSellState>();
                }
            }
        }


        public class ItemSellConnectionState : StateBase<ItemStateMachine>
        {
            /// <summary>
            /// Set on each failure and read when the error window closes, deciding between a retry
            /// and a return to the list.
            /// </summary>
            private bool retry_;

            public override void OnEnter()
            {
                Debug.Log("Item Sell Connection");
                _connection();
            }

            private void _connection()
            {
                GameSystem.instance.loading_indicator.SetActive(true);

                // API通信処理
                itemSellAPI api = new itemSellAPI();
                api.success_handler = _requestSuccess;
                api.failure_handler = _requestFailure;
                // The id, type and count are all sent as strings.
                api.Request(state_machine_.select_item_.id.ToString(), state_machine_.select_item_.type.ToString(), state_machine_.select_count_.ToString());
            }

            private void _requestSuccess(itemSellResponse in_response)
            {
                Debug.Log("通信成功");
                GameSystem.instance.loading_indicator.SetActive(false);
                state_machine_.SetState<ItemSellResultState>();
            }

            private void _requestFailure(ErrorClass in_error)
            {
                // Only error code 9999 makes the closed error window resend the same request; any
                // other code returns to ItemMainState without a sale.
                retry_ = (9999 == in_error.code);

                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;

                GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
            }

            private void _errorCallback(bool in_result)
            {
                if (retry_)
                {
                    GameSystem.instance.input_service.isInputEnable = false;
                    _connection();
                }
                else
                {
                    state_machine_.SetState<ItemMainState>();
                }
            }
        }


        public class ItemSellResultState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Sell Result");

                string comment = "所持品を売却しました。";
                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                    CommonPopUpWindow.ButtonType.OK,
                    () =>
                    {
                        // After a sale the list is fetched again; because loaded_ is true, that
                        // fetch ends in ItemMainState rather than reloading the background.
                        state_machine_.SetState<ItemConnectionState>();
                    }));

                GameSystem.instance.common_popup_window.Open(comment, buttons);
            }
        }


        public class ItemSellWindowState : StateBase<ItemStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Sell Window");

                // The count window gets the selected item and reports the chosen count to
                // _onCloseWindow when it closes.
                state_machine_.item_list_manager_.item_count_window.Open(state_machine_.select_item_, _onCloseWindow);
            }

            public override void OnExit()
            {
                // Clears any back-key handler on the way out, so ItemMainState can bind its own
                // when it is entered again.
                GameSystem.instance.android_backkey.Reset();
            }

            private void _onCloseWindow(int in_count)
            {
                // A count of zero or less is treated as a cancel and returns to the list; a count
                // of 3, for example, is stored and sent as "3" in the sell request.
                if (0 < in_count)
                {
                    state_machine_.select_count_ = in_count;
                    state_machine_.SetState<ItemSellConnectionState>();
                }
                else
                {
                    state_machine_.SetState<ItemMainState>();
                }
            }
        }
    }
}
