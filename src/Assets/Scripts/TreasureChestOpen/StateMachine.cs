/*
 * Drives the treasure-box opening scene as a chain of nested states that share the machine's
 * fields. Start reads the SceneParameter and enters StateAPIUsersDetail, which refreshes the stone
 * count and moves to StateCreateSelect. That state wires the chest UI and at once moves to
 * StateTreasureChestSelect to wait for input. OK, or the stone-paid full open, leads to
 * StateAPITreasure; its response fills treasure_list_ before StateTreasureChestProd shows opened
 * items one by one, reveals the unopened ones and leaves the scene. click_ok guards against double
 * presses and is cleared on every entry to the select state.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System.Collections;
using System.Linq;

namespace TreasureChestOpen
{
	public class StateMachine : StateMachineBase<StateMachine>
	{
		[SerializeField]
		private TreasureChestProd treasure_chest_prod_ = null;
		[SerializeField]
		private QuestOpenTreasureBoxDummyData treasure_dummy_data_ = null;

		private List<WebClient.API.questOpenTreasureBoxRespons.TreasureBox> treasure_list_ = null;
		private SceneParameter scene_parameter_;

		public void PlayCommonSE(string cue_name)
		{
			// All sound effects in this scene go through this method with the fixed cue sheet
			// "common_se".
			GameSystem.instance.cri_manager.PlaySE("common_se", cue_name, null, false, 0);
		}
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Start()
		{
			UnityEngine.Debug.Log("<color=red> ## TreasureChestStateOpen ## </color>");

			this.scene_parameter_ = GameSystem.instance.scene_manager.GetParameter<SceneParameter>();

			// The image number saved before pushing the shop scene is restored here, so returning
			// from the shop keeps the same chest image.
			if ( this.scene_parameter_.treasure_image_no_ != null )
			{
				this.treasure_chest_prod_.treasure_image_no = this.scene_parameter_.treasure_image_no_;
			}
			// The flow always begins with the user details request.
			this.SetState<StateMachine.StateAPIUsersDetail>();

			base.Start();
		}

		protected override void OnDestroy()
		{
			// The "adv_bgm03" cue sheet is unloaded when this scene object is destroyed.
			GameSystem.instance.cri_manager.UnloadACB("adv_bgm03");
			base.OnDestroy();
		}

		#region StateAPITreasure
		public class StateAPITreasure : StateBase<StateMachine>
		{
			public override void OnEnter()
			{
				UnityEngine.Debug.Log("<color=blue> -- StateAPITreasure -- </color>");

				GameSystem.instance.loading_indicator.SetActive(true);

				WebClient.API.questOpenTreasureBoxAPI api = new WebClient.API.questOpenTreasureBoxAPI();
				api.success_handler = this.SuccessEvent;
				api.failure_handler = this.ErrorEvent;
				
				// With use_stone the id argument is 0 and the last argument 1; otherwise the
				// chosen chest id and 0 are sent. For example, chest 3 opened normally sends
				// (hash, 3, 0), and a full open sends (hash, 0, 1).
				api.Request(state_machine_.scene_parameter_.treasure_box_.hashCode,state_machine_.treasure_chest_prod_.use_stone ? 0: state_machine_.treasure_chest_prod_.current_treasure_id,state_machine_.treasure_chest_prod_.use_stone ? 1 : 0);

				base.OnEnter();
			}

			public override void OnUpdate()
			{
				base.OnUpdate();
			}

			public override void OnExit()
			{
				base.OnExit();
			}

			/// <summary>
			/// 成功イベント
			/// </summary>
			/// <param name="res"></param>
			private void SuccessEvent(WebClient.API.questOpenTreasureBoxRespons res)
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				state_machine_.treasure_list_ = res.treasureBox;

				if (state_machine_.treasure_chest_prod_.use_stone)
				{
					// The stone count is updated locally as owned minus cost from the scene
					// parameter, for example 50 owned and 30 needed leaves 20, rather than being
					// read from the response.
					GameSystem.instance.user_parameter_.setRareManadite(state_machine_.scene_parameter_.treasure_box_.userKirastoneCount - state_machine_.scene_parameter_.treasure_box_.needKirastoneCount);
				}

				// treasure_list_ is assigned before this transition because StateTreasureChestProd
				// reads it.
				state_machine_.SetState<StateMachine.StateTreasureChestProd>();
			}

			/// <summary>
			/// 失敗イベント
			/// </summary>
			/// <param name="error"></param>
			private void ErrorEvent(WebClient.API.ErrorClass error)
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				GameSystem.instance.error_window.Open(error, false, true, (is_cone) =>
				{
					if (is_cone)
					{
						// These branches run only when the callback gets is_cone true. Code 2104
						// returns to selection, which clears click_ok; 9999 re-enters this state
						// and repeats the request; any other code leaves for the home menu. With
						// false, no state change happens.
						if (error.code == 2104)
						{
							state_machine_.SetState<StateMachine.StateTreasureChestSelect>();
						}
						else if (error.code == 9999)
						{
							state_machine_.SetState<StateMachine.StateAPITreasure>();
						}
						else
						{
							GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
						}
					}
				});
			}
		}
		#endregion

		#region StateTreasureChestAPIUsersDetail
		public class StateAPIUsersDetail : StateBase<StateMachine>
		{
			public override void OnEnter()
			{
				UnityEngine.Debug.Log("<color=blue> -- StateAPIUsersDetail -- </color>");

				GameSystem.instance.loading_indicator.SetActive(true);

				WebClient.API.usersDetailAPI api = new WebClient.API.usersDetailAPI();
				api.success_handler = this.SuccessEvent;
				api.failure_handler = this.ErrorEvent;
				
				api.Request();

				base.OnEnter();
			}

			public override void OnUpdate()
			{
				base.OnUpdate();
			}

			public override void OnExit()
			{
				base.OnExit();
			}

			/// <summary>
			/// 成功イベント
			/// </summary>
			/// <param name="res"></param>
			private void SuccessEvent(WebClient.API.usersDetailRespons res)
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				// Paid and free stones are stored as one total, for example 10 paid plus 5 free
				// gives 15.
				GameSystem.instance.user_parameter_.setRareManadite(res.userData.rareManadite + res.userData.rareManaditeFree);

				state_machine_.SetState<StateMachine.StateCreateSelect>();
			}

			/// <summary>
			/// 失敗イベント
			/// </summary>
			/// <param name="error"></param>
			private void ErrorEvent(WebClient.API.ErrorClass error)
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				GameSystem.instance.error_window.Open(error, false, true, (is_cone) =>
				{
					if (is_cone)
					{
						if ( error.code == 9999 )
						{
							// Code 9999 re-enters this state, which sends the request again.
							state_machine_.SetState<StateMachine.StateAPIUsersDetail>();
						}
						else
						{
							GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
						}
					}
				});
			}
		}
		#endregion

        #region StateCreateSelect
        public class StateCreateSelect : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                UnityEngine.Debug.Log("<color=blue> -- StateCreateSelect -- </color>");

				TreasureChestProd treasure_chest = state_machine_.treasure_chest_prod_;
                treasure_chest.gameObject.SetActive(true);

                // A clicked chest id is stored in the scene parameter so it survives a trip to the
                // shop, and OK becomes pressable.
                treasure_chest.ClickEvent = (int id) =>
                {
                    state_machine_.PlayCommonSE("select");
					treasure_chest.SelectTreasure(id);
					state_machine_.scene_parameter_.current_treasure_ = id;
					treasure_chest.ok_button.isEnabled = true;
                };

				EventDelegate.Set(treasure_chest.ok_button.onClick,()=>
				{
					// click_ok stays true until StateTreasureChestSelect is entered again or the
					// popup is cancelled, so only the first press of OK, full open or shop takes
					// effect.
					if (!state_machine_.treasure_chest_prod_.click_ok)
					{
						// A normal open clears use_stone so the request sends the chest id and
						// does not deduct stones locally.
						state_machine_.treasure_chest_prod_.use_stone = false;
					
						state_machine_.PlayCommonSE("select");
                    	state_machine_.SetState<StateMachine.StateAPITreasure>();
						state_machine_.treasure_chest_prod_.click_ok = true;
					}
				});

				EventDelegate.Set(treasure_chest.full_open_button.onClick,()=>
				{
					if (!state_machine_.treasure_chest_prod_.click_ok)
					{
						state_machine_.PlayCommonSE("select");
						CreateConfirmPopup();
						// click_ok is set after the popup opens; the popup's Cancel clears it,
						// while its OK leaves it set during the request.
						state_machine_.treasure_chest_prod_.click_ok = true;
					}
				});

				EventDelegate.Set(treasure_chest.shop_button.onClick,()=>
				{
					if (!state_machine_.treasure_chest_prod_.click_ok)
					{
						state_machine_.PlayCommonSE("select");
						state_machine_.scene_parameter_.treasure_image_no_ = treasure_chest.treasure_image_no;
						// The current scene and this scene parameter go to the shop so it can
						// return here with the chosen chest and image.
						GameSystem.instance.scene_manager.PushScene(SceneName.Shop, null, new ShopSceneParameter(GameSystem.instance.scene_manager.current,this.state_machine_.scene_parameter_));
						state_machine_.treasure_chest_prod_.click_ok = true;
					}
				});

				treasure_chest.current_treasure_id = state_machine_.scene_parameter_.current_treasure_;
				// An id of 0 means no chest has been chosen yet, so OK stays disabled until one is
				// clicked.
				treasure_chest.ok_button.isEnabled = !(treasure_chest.current_treasure_id == 0);
				treasure_chest.ShowSelect(1, 2);

                // The move to the select state is immediate; the bindings above stay in place
                // because they live on the prod object.
                state_machine_.SetState<StateMachine.StateTreasureChestSelect>();

                base.OnEnter();
            }

            public override void OnExit()
            {
                base.OnExit();
            }

			private void CreateConfirmPopup()
			{
				TreasureChestProd treasure_chest = state_machine_.treasure_chest_prod_;

				var button_list = new List<KeyValuePair<TreasurePopUpWindow.ButtonType, EventDelegate.Callback>>();
				button_list.Add(new KeyValuePair<TreasurePopUpWindow.ButtonType, EventDelegate.Callback>(TreasurePopUpWindow.ButtonType.OK,()=>
					{
						// Setting use_stone before the request switches the API arguments to
						// full-open mode and makes the success handler deduct the stone cost.
						state_machine_.treasure_chest_prod_.use_stone = true;
						state_machine_.SetState<StateMachine.StateAPITreasure>();
					}));

				button_list.Add(new KeyValuePair<TreasurePopUpWindow.ButtonType, EventDelegate.Callback>(TreasurePopUpWindow.ButtonType.Legal,()=>
					{
						// The legal popup reopens this confirm popup when it closes, so the user
						// returns to the same choice.
						treasure_chest.CreateLegalPopup(()=>
							{
								CreateConfirmPopup();
							});
					}));

				button_list.Add(new KeyValuePair<TreasurePopUpWindow.ButtonType, EventDelegate.Callback>(TreasurePopUpWindow.ButtonType.Cancel,()=>
					{
						state_machine_.treasure_chest_prod_.click_ok = false;
					}));

				GameSystem.instance.android_backkey.Reset();

				// The message's format placeholder is filled with the stone cost of a full open.
				string message = string.Format(treasure_chest.full_open_confirm_message, state_machine_.scene_parameter_.treasure_box_.needKirastoneCount);
				treasure_chest.treasure_popup_window.Open(message, button_list, true);
			}
        }
        #endregion
        #region StateTreasureChestProd
        public class StateTreasureChestProd : StateBase<StateMachine>
        {
			private List<TreasureItemIcon> item_list_ = null;

            public override void OnEnter()
            {
                UnityEngine.Debug.Log("<color=blue> -- StateTreasureChestProd -- </color>");

				state_machine_.StartCoroutine(this.ItemPopupCoroutine());
                base.OnEnter();
            }

            public override void OnExit()
            {
                base.OnExit();
            }

            private IEnumerator ItemPopupCoroutine()
            {
				TreasureChestProd treasure_chest = state_machine_.treasure_chest_prod_;
				var get_item_window = treasure_chest.get_item_window;
				// closed is set by the window's on_closed handler and polled every frame below, so
				// each item waits for its window to finish closing.
				var closed = false;

				System.Action on_close = () =>
				{
					state_machine_.PlayCommonSE("select");
				};

				System.Action on_closed = () =>
				{
					closed = true;
				};

				// Both handlers are added here and removed after the loop, so they don't pile up
				// on the shared window across runs.
				get_item_window.on_close += on_close;
				get_item_window.on_closed += on_closed;

				state_machine_.treasure_chest_prod_.fade_alpha.PlayForward();
				// Items with openFlg 1 are shown one at a time in the get-item window, each
				// waiting for the previous window to close.
				var open_item_list = state_machine_.treasure_list_.Where(t => t.openFlg == 1).ToList();
				foreach (var item in open_item_list)
				{
					get_item_window.Set((ItemIcon.ItemCategory)item.itemType, item.itemId, item.itemCount);
					// closed is reset before Open so a stale true from the previous item can't
					// skip the wait.
					closed = false;
					get_item_window.Open();
					while (!closed)
					{
						yield return null;
					}
				}
				treasure_chest.fade_alpha.PlayReverse();
				get_item_window.on_close -= on_close;
				get_item_window.on_closed -= on_closed;

				var item_list = new List<TreasureItemIcon>();
				this.item_list_ = item_list;
				for (int i = 0; i < state_machine_.treasure_list_.Count; ++i)
				{
					WebClient.API.questOpenTreasureBoxRespons.TreasureBox treasure = state_machine_.treasure_list_[i];
					// Only entries with openFlg 0 get icons; their no is passed shifted down by
					// one, so box no 1 goes in as 0.
					if (treasure.openFlg == 0)
					{
						var pos = new Vector3(0f, 100f, 0f);
						var item_icon = treasure_chest.CreateItemIcon(treasure.no - 1, treasure.itemType, treasure.itemId, treasure.itemCount, pos);
						// Icons start fully transparent, and the ChangeItemAlpha tween below fades
						// them all in together over 0.5s.
						item_icon.icon.setAlpha(0f);

						item_list.Add(item_icon);
					}
				}

				// If every box was already opened, the reveal and the OK wait are skipped and the
				// scene changes at once.
				if (item_list.Count > 0)
				{
					treasure_chest.HideUI();
					treasure_chest.EnableTreasureButton(false);

					var alpha_time = 0.5f;
					LeanTween.value(treasure_chest.gameObject, ChangeItemAlpha, 0f, 1f, alpha_time);
					treasure_chest.center_ok_button.gameObject.SetActive(true);

					var is_push_ok = false;
					EventDelegate.Set(treasure_chest.center_ok_button.onClick,()=>
					{
						state_machine_.PlayCommonSE("select");
						is_push_ok = true;
					});

					// OKボタンが押されたら、次に進む
					yield return new WaitWhile(()=>
					{
						return !is_push_ok;
					});
				}

				// 使用したリソースを解放する
				treasure_chest.ReleaseProd();
				// Prod resources are released and the object hidden before either scene
				// transition.
				treasure_chest.gameObject.SetActive(false);

				if (state_machine_.scene_parameter_.questNextRespons_ != null)
				{//バトル開放経由の場合は次戦闘に遷移
					GameSystem.instance.scene_manager.NextScene(SceneName.Quest, null,state_machine_.scene_parameter_.questNextRespons_);
				}
				else
				{//クエストから
					GameSystem.instance.scene_manager.NextScene(SceneName.TreasureChest, null, new TreasureChest.SceneParameter(state_machine_.scene_parameter_.event_id_));
				}
            }

			private void ChangeItemAlpha(float alpha)
			{
				// This reads item_list_, which the coroutine assigns before starting the tween
				// that calls this method.
				foreach (TreasureItemIcon icon in this.item_list_)
				{
					icon.icon.setAlpha(alpha);
				}
			}
        }
        #endregion
		#region StateTreasureChestSelect
        public class StateTreasureChestSelect : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                UnityEngine.Debug.Log("<color=blue> -- StateTreasureChestSelect -- </color>");

				// Every entry into selection re-arms the OK, full-open and shop buttons.
				state_machine_.treasure_chest_prod_.click_ok = false;
                base.OnEnter();
            }

            public override void OnExit()
            {
                base.OnExit();
            }
        }
        #endregion
	}
}
