/*
 * Button and flow handling for three states of the QuestState machine. QuestStateRaidBoss lays out
 * the raid screen in SettingButton; its handlers strip every handler with RemoveAllButton before a
 * battle or cancel request, and SetEventAllButton puts them back after an error or a cancelled
 * home action. QuestStateShortAp works out the AP a new search costs and either moves to
 * QuestStateAPILoad or opens the AP recovery window. QuestStateStageClear plays the clear
 * production, shows any rewards, and then routes the center button to the next state, a scenario
 * or a scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using WebClient;
using WebClient.API;

using static Definitions;

namespace Quest
{
	public partial class QuestState : StateMachineBase<QuestState>
	{
		public partial class QuestStateRaidBoss : StateBase<QuestState>
		{
			/// <summary>
			/// Ignored until is_compleate is true. Handlers are removed before the request so
			/// further taps cannot send a second one, and BattleButton(1) sends 1 as the bp number.
			/// </summary>
			private void FullBattleButtonEvent()
			{
				if (is_compleate == false)
				{
					return;
				}

				RemoveAllButton();

				state_machine_.PlayCommonSE("select");

				BattleButton(1);
			}

			/// <summary>
			/// Same path as the full attack, but sends 2 as the bp number.
			/// </summary>
			private void SuperBattleButtonEvent()
			{
				if (is_compleate == false)
				{
					return;
				}

				RemoveAllButton();

				state_machine_.PlayCommonSE("select");

				BattleButton(2);
			}

			/// <summary>
			/// Challenging from the pre-raid screen reuses the normal attack handler.
			/// </summary>
			private void ChallengeButtonEvent()
			{
				NormalBattleButtonEvent();
			}

			/// <summary>
			/// Cancels the raid battle on the server. Buttons are removed only once the cancel
			/// succeeds; then the battle-before audio is unloaded and the Quest scene loads again.
			/// Failures go to ErrorResponce.
			/// </summary>
			private void NotChallengeButtonEvent()
			{
				if (is_compleate == false)
				{
					return;
				}

				state_machine_.PlayCommonSE("select");

				GameSystem.instance.loading_indicator.SetActive(true);

				battleCancelAPI api = new battleCancelAPI();
				api.failure_handler = ErrorResponce;
				api.success_handler = (battleCancelRespons success) =>
				{
					RemoveAllButton();
					state_machine_.UnloadBGM();
					GameSystem.instance.cri_manager.UnloadACB("battle_before");
					GameSystem.instance.scene_manager.NextScene(SceneName.Quest);
				};

				int raid_id = state_machine_.random_event_data_.battle.battleId;

				api.Request(raid_id);
			}

			/// <summary>
			/// Opens the legal popup with an empty close callback. There is no is_compleate check,
			/// so it reacts at any time.
			/// </summary>
			private void LegalButtonEvent()
			{
				state_machine_.PlayCommonSE("select");
				state_machine_.CreateLegalPopup(() => { });
			}



			/// <summary>
			/// Shows the loading indicator and asks the server to start an event duel, sending the
			/// event id, raid id, selected deck and bp number as strings. On success it hides the
			/// indicator, copies level and BP values from the response into the user parameters,
			/// and loads the Battle scene with Quest as the scene to return to. On failure
			/// ErrorResponce takes over.
			/// </summary>
			private void BattleButton(int bp_num)
			{
				GameSystem.instance.loading_indicator.SetActive(true);

				battleEventDuelAPI api = new battleEventDuelAPI();
				api.failure_handler = ErrorResponce;
				api.success_handler = (battleEventDuelResponse success) =>
				{
					state_machine_.UnloadBGM();
					GameSystem.instance.cri_manager.UnloadACB("battle_before");
					GameSystem.instance.loading_indicator.SetActive(false);

					// Both the raw user data fields and the setBP and setBpRecoverTime setters get
					// the same response values.
					GameSystem.instance.user_parameter_.user_data_.userLevel = success.serverResponse.userData.newLv;
					GameSystem.instance.user_parameter_.user_data_.bp = success.serverResponse.userData.bp;
					GameSystem.instance.user_parameter_.user_data_.bpMax = success.serverResponse.userData.bpMax;
					GameSystem.instance.user_parameter_.user_data_.bpRecoverTime = success.serverResponse.userData.bpRecoverTime;
					GameSystem.instance.user_parameter_.setBP(success.serverResponse.userData.bp, success.serverResponse.userData.bpMax);
					GameSystem.instance.user_parameter_.setBpRecoverTime(success.serverResponse.userData.bpRecoverTime);
					GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(success.serverResponse, SceneName.Quest));
				};

				int event_id = state_machine_._QuestSaveDataObject.break_data_.eventData.eventId;
				int raid_id = state_machine_.random_event_data_.battle.battleId;

				// deck_select_number is the number last picked in the deck select button, which
				// SettingButton wires up.
				api.Request(event_id.ToString(), raid_id.ToString(), deck_select_number.ToString(), bp_num.ToString());
			}

			/// <summary>
			/// All handlers are removed before leaving, so no other raid button reacts after this
			/// tap.
			/// </summary>
			private void GashaButtonEvent()
			{
				if (is_compleate == false)
				{
					return;
				}

				state_machine_.PlayCommonSE("select");

				RemoveAllButton();
				state_machine_.GoGasha();
			}

			/// <summary>
			/// Looks up the quest set of the saved stage and passes its background name, together
			/// with the event id and Quest as the previous scene, to the Ranking2 scene.
			/// </summary>
			private void RewardButtonEvent()
			{
				if (is_compleate == false)
				{
					return;
				}

				state_machine_.PlayCommonSE("select");
				RemoveAllButton();

				int stage_id = state_machine_._QuestSaveDataObject.break_data_.stageId;
				MasterQuestStageData stage_data = GameSystem.instance.master_data_service.masterQuestStages[stage_id];
				MasterQuestSetData set_data = GameSystem.instance.master_data_service.masterQuestSets[stage_data.questSetId];

				RankingParam param = new RankingParam();

				param.eventId = state_machine_._QuestSaveDataObject.break_data_.eventData.eventId;
				param.bgName = set_data.background;
				param.previousScene = SceneName.Quest;

				GameSystem.instance.scene_manager.NextScene(SceneName.Ranking2, null, param);
			}

			/// <summary>
			/// Hands off to relief through the state machine, after the usual is_compleate check
			/// and handler removal.
			/// </summary>
			private void ReliefButtonEvent()
			{
				if (is_compleate == false)
				{
					return;
				}

				state_machine_.PlayCommonSE("select");
				RemoveAllButton();
				state_machine_.GoRelief();
			}

			/// <summary>
			/// Lays out the raid screen: the home button, the gacha and reward buttons slid in, the
			/// remaining time, the attack count, the optional relief button, the buttons for the
			/// current event phase, and the deck selector. RemoveAllButton and SetEventAllButton
			/// are given to ShowHomeButton as its two callbacks.
			/// </summary>
			private void SettingButton()
			{
				state_machine_.HomeButtonEnable(true);
				state_machine_.ShowHomeButton(RemoveAllButton, SetEventAllButton);

				ShowButtonSet(state_machine_._RaidBossComponent.under_gasha_button.gameObject, GashaButtonEvent);

				ShowButtonSet(state_machine_._RaidBossComponent.reward_button.gameObject, RewardButtonEvent);

				state_machine_._RaidBossComponent.raid_content.SetActive(true);

				// RaidTimer is read as seconds and shown as hours:minutes with the seconds
				// dropped, so 3725 gives 01:02. ShowRaidTimer receives ShowTimerSet to refresh the
				// same label.
				TimeSpan t1 = new TimeSpan(0, 0, state_machine_.RaidTimer);
				state_machine_._RaidBossComponent.raid_time_label.text = string.Format("{0:D2}:{1:D2}", t1.Hours, t1.Minutes);
				state_machine_.ShowRaidTimer(ShowTimerSet);


				/* 回数 */
				state_machine_._RaidBossComponent.raid_attack_num_label.text = (state_machine_.random_event_data_.raid.attackCount + "回");
				// The relief button appears only when raid.support is non-zero.
				if (state_machine_.random_event_data_.raid.support != 0)
				{
					state_machine_._RaidBossComponent.relief_button.gameObject.SetActive(true);
					EventDelegate.Set(state_machine_._RaidBossComponent.relief_button.onClick, ReliefButtonEvent);
				}
				else
				{
					state_machine_._RaidBossComponent.relief_button.gameObject.SetActive(false);
				}

				// CLOSE_RAIDBOSS adds no battle buttons, BEFOR_RAIDBOSS shows the challenge and
				// decline pair, and any other event id shows the three attack buttons.
				if (state_machine_.random_event_data_.eventId == (int)Definitions.QuestEventID.CLOSE_RAIDBOSS)
				{
					/* 凍結 */
				}
				else if (state_machine_.random_event_data_.eventId == (int)Definitions.QuestEventID.BEFOR_RAIDBOSS)
				{
					state_machine_._RaidBossComponent.not_challenge_button.gameObject.SetActive(true);
					EventDelegate.Set(state_machine_._RaidBossComponent.not_challenge_button.onClick, NotChallengeButtonEvent);

					UIButton btn = state_machine_._RaidBossComponent.challenge_button;
					btn.gameObject.SetActive(true);
					btn.gameObject.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.Challenge, "連続で挑む！", 2, 2, "quest_button_01");
					EventDelegate.Set(state_machine_._RaidBossComponent.challenge_button.onClick, ChallengeButtonEvent);
				}
				else
				{
					/* 一般 */
					state_machine_._RaidBossComponent.normal_attack_button.gameObject.SetActive(true);
					// Each attack button shows the bpUse of its entry in raid.attackType, so the
					// array needs at least three entries: 0 for normal, 1 for full and 2 for
					// super.
					state_machine_._RaidBossComponent.normal_attack_button.gameObject.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NeedBp, "通常", state_machine_.random_event_data_.raid.attackType[0].bpUse, "common_button_hexagon_02");
					EventDelegate.Set(state_machine_._RaidBossComponent.normal_attack_button.onClick, NormalBattleButtonEvent);

					state_machine_._RaidBossComponent.full_attack_button.gameObject.SetActive(true);
					state_machine_._RaidBossComponent.full_attack_button.gameObject.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NeedBp, "全力", state_machine_.random_event_data_.raid.attackType[1].bpUse, "common_button_hexagon_02");
					EventDelegate.Set(state_machine_._RaidBossComponent.full_attack_button.onClick, FullBattleButtonEvent);

					state_machine_._RaidBossComponent.super_attack_button.gameObject.SetActive(true);
					state_machine_._RaidBossComponent.super_attack_button.gameObject.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NeedBp, "超攻撃", state_machine_.random_event_data_.raid.attackType[2].bpUse, "common_button_hexagon_02");
					EventDelegate.Set(state_machine_._RaidBossComponent.super_attack_button.onClick, SuperBattleButtonEvent);
				}

				state_machine_._RaidBossComponent.deck_select_button.gameObject.SetActive(true);

				dsbc = state_machine_._RaidBossComponent.deck_select_button;
				// Picking a deck stores its number for BattleButton and redraws the team panel for
				// that deck.
				dsbc.SetSelectAction(() =>
				{
					deck_select_number = dsbc.SelectNumber;

					SettingTeamInfo();
				});
			}

			/// <summary>
			/// Puts the button at x 720 with y kept and z set to 0, shows it, binds the callback,
			/// then tweens it back to its saved local position over 0.25 seconds.
			/// </summary>
			private void ShowButtonSet(GameObject button, EventDelegate.Callback callbaack)
			{
				Vector3 buf = button.transform.localPosition;
				button.transform.localPosition = new Vector3(720, buf.y, 0f);
				button.SetActive(true);
				EventDelegate.Set(button.GetComponent<UIButton>().onClick, callbaack);
				LeanTween.moveLocal(button.gameObject, buf, 0.25f);
			}

			/// <summary>
			/// QuestBatttleState gives one array per deck number, and the first two values of the
			/// selected deck's array go to the team panel. The selected number must be a key of
			/// that dictionary and a valid index into battle.user.
			/// </summary>
			private void SettingTeamInfo()
			{
				Dictionary<int, int[]> hp_pares = dsbc.QuestBatttleState(state_machine_.random_event_data_.battle.user);

				state_machine_._TeamInfo.SetAtlas(state_machine_.battle_chara_icon_atlas);

				state_machine_._TeamInfo.Show(
				state_machine_.random_event_data_.eventId,
				state_machine_.random_event_data_.battle.user[deck_select_number],
				hp_pares[deck_select_number][0],
				hp_pares[deck_select_number][1],
				state_machine_.random_event_data_.battle.enemy,
				state_machine_.random_event_data_.battle.partyType
				);
			}

			private void ShowTimerSet()
			{
				TimeSpan t1 = new TimeSpan(0, 0, state_machine_.RaidTimer);
				state_machine_._RaidBossComponent.raid_time_label.text = string.Format("{0:D2}:{1:D2}", t1.Hours, t1.Minutes);
			}

			/// <summary>
			/// Mirror of SetEventAllButton. It disables the home button, detaches every raid button
			/// handler and the challenge popup's handlers, and disables the deck button, so nothing
			/// reacts while a request or scene change is pending.
			/// </summary>
			private void RemoveAllButton()
			{
				state_machine_.HomeButtonEnable(false);

				EventDelegate.Remove(state_machine_._RaidBossComponent.relief_button.onClick, ReliefButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.reward_button.onClick, RewardButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.under_gasha_button.onClick, GashaButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.normal_attack_button.onClick, NormalBattleButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.full_attack_button.onClick, FullBattleButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.super_attack_button.onClick, SuperBattleButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.not_challenge_button.onClick, NotChallengeButtonEvent);
				EventDelegate.Remove(state_machine_._RaidBossComponent.challenge_button.onClick, ChallengeButtonEvent);

				state_machine_._RaidBossComponent.challenge_popup.RemoveButtonEvent(NotChallengeButtonEvent, ChallengeButtonEvent, LegalButtonEvent);

				state_machine_._RaidBossComponent.deck_button.isEnabled = false;
			}

			/// <summary>
			/// Reattaches the same handlers. EventDelegate.Set replaces each button's delegate
			/// list, so calling it again does not stack duplicates.
			/// </summary>
			private void SetEventAllButton()
			{
				state_machine_.HomeButtonEnable(true);
				EventDelegate.Set(state_machine_._RaidBossComponent.relief_button.onClick, ReliefButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.reward_button.onClick, RewardButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.under_gasha_button.onClick, GashaButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.normal_attack_button.onClick, NormalBattleButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.full_attack_button.onClick, FullBattleButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.super_attack_button.onClick, SuperBattleButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.not_challenge_button.onClick, NotChallengeButtonEvent);
				EventDelegate.Set(state_machine_._RaidBossComponent.challenge_button.onClick, ChallengeButtonEvent);

				state_machine_._RaidBossComponent.challenge_popup.SetButtonEvent(NotChallengeButtonEvent, ChallengeButtonEvent, LegalButtonEvent);

				state_machine_._RaidBossComponent.deck_button.isEnabled = true;
			}

			/// <summary>
			/// In the challenge or extra boss state it brings back the quest info UI and hides the
			/// battle logo; the battle info panel is hidden in every case.
			/// </summary>
			private void ReturnQuest()
			{
				if (state_machine_.IsStateChallenge() || state_machine_.IsStateExBoss())
				{
					state_machine_._QuestInfo.GetComponent<Common.MenuUIBase>().showUI(null);
					state_machine_._RaidBossComponent.battle_logo.Hide();
				}

				state_machine_._BattleInfo.gameObject.SetActive(false);
			}

			/// <summary>
			/// Hides the loading indicator first, then branches on the error code. Too few points
			/// opens the BP recovery window. A boss escape or defeat shows a fixed message whose OK
			/// leaves for QuestSelect. The interval limit shows the error window and restores the
			/// buttons. Any other error leaves for QuestSelect after the error window.
			/// </summary>
			private void ErrorResponce(ErrorClass error)
			{
				GameSystem.instance.loading_indicator.SetActive(false);

				if (error.code == (int)ErrorCode.E_QUEST_NOT_POINT)
				{
					/* BPが足りない時の回復モーダルを開く */
					GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.BP, () =>
					{

					}, true);

					/* 戻るを押すか、回復を押して戻ってきた */
					GameSystem.instance.item_consum_window.CloseEvent = () =>
					{
						// Closing the recovery window and using it both restore the handlers
						// removed before the request.
						SetEventAllButton();
					};

					/* 回復を押す */
					GameSystem.instance.item_consum_window.UseEvent = () =>
					{
						SetEventAllButton();
					};
				}
				else if (error.code == (int)ErrorCode.E_RAID_BOSS_ESCAPE)
				{
					string alert = string.Format("ボスが立ち去りました。");
					var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
					list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
					new EventDelegate.Callback(() =>
					{
						// The same exit (audio unloaded, break_data_ stage id and type set to 0,
						// then QuestSelect) is used for the escape, defeat and unhandled error
						// cases.
						state_machine_.UnloadBGM();
						GameSystem.instance.cri_manager.UnloadACB("battle_before");
						state_machine_._QuestSaveDataObject.break_data_.stageId = 0;
						state_machine_._QuestSaveDataObject.break_data_.type = 0;
						GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect);
					})));

					GameSystem.instance.common_popup_window.Open(alert, list);
				}
				else if (error.code == (int)ErrorCode.E_RAID_BOSS_DEFEAT)
				{
					string alert = string.Format("このボスは倒されました。");
					var list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
					list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,
					new EventDelegate.Callback(() =>
					{
						state_machine_.UnloadBGM();
						GameSystem.instance.cri_manager.UnloadACB("battle_before");
						state_machine_._QuestSaveDataObject.break_data_.stageId = 0;
						state_machine_._QuestSaveDataObject.break_data_.type = 0;
						GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect);
					})));

					GameSystem.instance.common_popup_window.Open(alert, list);
				}

				else if (error.code == (int)ErrorCode.E_EVENT_INTERVAL_LIMIT)
				{
					// When is_cone is true the buttons come back; when false they stay removed.
					state_machine_.ApiErrorWindow(error, (bool is_cone) =>
					{
						if (is_cone) SetEventAllButton();
					}
					);
				}
				else
				{
					// The screen is left only when is_cone is true.
					state_machine_.ApiErrorWindow(error, (bool is_cone) =>
					{
						if (is_cone)
						{
							state_machine_.UnloadBGM();
							GameSystem.instance.cri_manager.UnloadACB("battle_before");
							state_machine_._QuestSaveDataObject.break_data_.stageId = 0;
							state_machine_._QuestSaveDataObject.break_data_.type = 0;
							GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect);
						}
					}
					);
				}
			}

			/// <summary>
			/// Waits 0.8 seconds of scaled time, then runs end_ev if one was given.
			/// </summary>
			private IEnumerator LoadWait(Action end_ev)
			{
				yield return new WaitForSeconds(0.8f);

				if (end_ev != null)
				{
					end_ev();
				}
			}

			/// <summary>
			/// Plays only the first queued episode, returning to Quest. A null or empty list does
			/// nothing.
			/// </summary>
			private void AdvPlay()
			{
				if (state_machine_.episode_list_ != null && state_machine_.episode_list_.Count > 0)
				{
					if (state_machine_.PlayEventAdv(state_machine_.episode_list_[0], SceneName.Quest)) return;
				}
			}
		}

		/// <summary>
		/// Offers a return to exploring. The center button shows the AP cost from NeedAp, and
		/// NextSerchEvent decides whether to continue or open the AP recovery window.
		/// </summary>
		public class QuestStateShortAp : StateBase<QuestState>


		{
			private UIButton next_serch_button_;

			public override void OnEnter()
			{
				// The two home callbacks detach and reattach NextSerchEvent, so the center button
				// does nothing while the home action is pending.
				state_machine_.ShowHomeButton(
				() =>
				{
					EventDelegate.Remove(next_serch_button_.onClick, NextSerchEvent);
				},
				() =>
				{
					EventDelegate.Set(next_serch_button_.onClick, NextSerchEvent);
				}
				);

				state_machine_.HomeButtonEnable(true);

				/* ガシャ、レリーフ */
				state_machine_.ShowReliefWindow();

				state_machine_.ShowGashaButton();

				/* 探索に戻る */
				state_machine_._ButtonComponent._Center.SetActive(true);
				QuestButtonNeedAp _QuestButtonNeedAp = state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>();
				_QuestButtonNeedAp.Initialize(QuestButtonNeedAp.Type.NeedAp, "探索に戻る", state_machine_.NeedAp(), "quest_button_00");

				// Kept in a field so NextSerchEvent and the home callbacks detach the handler from
				// the same button.
				next_serch_button_ = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
				EventDelegate.Set(next_serch_button_.onClick, NextSerchEvent);

				base.OnEnter();
			}

			public override void OnExit()
			{

				base.OnExit();
			}

			/// <summary>
			/// Detaches itself first so a double tap cannot run the check twice. The handler comes
			/// back only if the recovery window is closed.
			/// </summary>
			private void NextSerchEvent()
			{
				EventDelegate.Remove(next_serch_button_.onClick, NextSerchEvent);

				state_machine_.PlayCommonSE("select");

				state_machine_.HomeButtonEnable(false);

				// The cost comes from the quest set of the stage before this step.
				int stage_set_id = GameSystem.instance.master_data_service.masterQuestStages.FindStage(state_machine_.statuses_data_.beforeStatus.stageId).questSetId;

				int stage_apcost = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(stage_set_id).apCost;

				float need_ap = 0;

				// Inside a chance zone, the base cost is scaled by the quest state's rate (over
				// drive) or higeRate (hyper over drive), both percentages, and rounded up. For
				// example, apCost 10 with rate 25 gives 2.5 and then 3. Any other rank leaves
				// cz_rate at 0, so the cost is 0.
				if (state_machine_.statuses_data_.beforeStatus.czPlay == (int)ChanceZonePlay.PLAY)
				{
					float cz_rate = 0;

					/* OV */
					if (state_machine_.statuses_data_.beforeStatus.czRank == (int)ChanceZoneRank.OVER_DRIVE)
					{
						cz_rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).rate / 100f;
					}
					/* HOD */
					else if (state_machine_.statuses_data_.beforeStatus.czRank == (int)ChanceZoneRank.HYPER_OVER_DRIVE)
					{
						cz_rate = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(state_machine_._QuestSaveDataObject.break_data_.eventData.eventId, state_machine_._QuestSaveDataObject.break_data_.type).higeRate / 100f;
					}

					need_ap = Mathf.Ceil(stage_apcost * cz_rate);
				}
				else
				{
					need_ap = stage_apcost;
				}

				// With enough AP, the center button, home button, relief window and gacha button
				// are hidden and the state moves to QuestStateAPILoad.
				if ((int)(need_ap) <= state_machine_.user_param_.current_ap)
				{
					state_machine_._ButtonComponent._Center.SetActive(false);
					state_machine_.HideHomeButton();
					state_machine_.HideReliefWindow();
					state_machine_.HideGashaButton();
					UIButton btn = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
					EventDelegate.Remove(btn.onClick, NextSerchEvent);
					state_machine_.SetState<QuestStateAPILoad>();
				}
				else
				{
					/* モーダルを開く、戻る、回復 */
					GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.AP, () =>
					{

					}, true);

					/* 戻るを押す */
					GameSystem.instance.item_consum_window.CloseEvent = () =>
					{
						// Closing the window re-enables the home button and reattaches
						// NextSerchEvent to the center button.
						state_machine_.HomeButtonEnable(true);
						next_serch_button_ = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
						EventDelegate.Set(next_serch_button_.onClick, NextSerchEvent);
					};

					// QuestSuccessEvent follows the same path as having enough AP, except that the
					// home button is left enabled.
					GameSystem.instance.item_consum_window.QuestSuccessEvent = () =>
					   {
						   state_machine_.HideHomeButton();
						   state_machine_.HomeButtonEnable(true);
						   state_machine_.HideReliefWindow();
						   state_machine_.HideGashaButton();
						   /* 探索に戻る */
						   state_machine_._ButtonComponent._Center.SetActive(false);
						   UIButton btn = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();
						   EventDelegate.Remove(btn.onClick, NextSerchEvent);
						   state_machine_.SetState<QuestStateAPILoad>();
					   };
				}
			}
		}
		/// <summary>
		/// Shows the clear production for the event that just ended, then lets the center button
		/// carry the player on.
		/// </summary>
		public class QuestStateStageClear : StateBase<QuestState>
		{
			// クエスト完了時の処理開始
			public override void OnEnter()
			{
				Debug.Log("<color=blue> -- QuestStateStageClear --</color>");

				// Hides the model of the current costume while the production plays.
				state_machine_._QuestCharaModelLoder.GetCharaController(state_machine_.m_cos_data_.costumeId).gameObject.SetActive(false);

				UIButton bt = state_machine_._ButtonComponent._Center.GetComponent<UIButton>();

				bt.gameObject.SetActive(true);

				state_machine_._QuestInfo.ForceUpdateProgress(100);

				QuestClearProd.ClearType cp_type = QuestClearProd.ClearType.Chapter;
				// afterStatus.preEventId chooses both the production type and the center button
				// label; the type defaults to a chapter production.
				switch ((QuestEventID)state_machine_.statuses_data_.afterStatus.preEventId)
				{
					case QuestEventID.CLEAR_SET:
						state_machine_.ShowHomeButton();
						cp_type = QuestClearProd.ClearType.GateBoss;
						state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "クエストを続ける", "quest_button_00");
						break;
					case QuestEventID.CLEAR_STAGE:
						cp_type = QuestClearProd.ClearType.Stage;
						state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "次のステージへ", "quest_button_00");
						break;
					case QuestEventID.CLEAR_SECTION:
						cp_type = QuestClearProd.ClearType.Chapter;
						state_machine_._ChangeBackground.ChangeBackground("quest_clear_bg", () => { });

						// break_data_.type 1 (BUTTON_TYPE_STAGE) labels the button for the next
						// chapter, and any other type labels it for the next stage.
						if (state_machine_._QuestSaveDataObject.break_data_.type == 1)
						{
							state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "次の章へ", "quest_button_00");
						}
						else
						{
							state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "次のステージへ", "quest_button_00");
						}
						break;
					case QuestEventID.CLEAR_CHANCE:
						state_machine_.ShowHomeButton();
						state_machine_._QuestNadeEffect.ReleaseChanceZoneEffect();

						if (state_machine_.statuses_data_.beforeStatus.czRank == (int)ChanceZoneRank.OVER_DRIVE)
						{
							cp_type = QuestClearProd.ClearType.OverDrive;
						}
						else
						{
							cp_type = QuestClearProd.ClearType.HyperOverDrive;
						}

						state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "クエストを続ける", "quest_button_00");
						break;
					case QuestEventID.CLEAR_TYPE_QUEST:

						cp_type = QuestClearProd.ClearType.Chapter;

						if (state_machine_._QuestSaveDataObject.break_data_.type == 1)
						{
							state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "次の章へ", "quest_button_00");
						}
						else
						{
							state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "次のステージへ", "quest_button_00");
						}
						break;
					default:
						state_machine_.ShowHomeButton();

						// Ids 6 and 7 match QuestEventEnum.defeatEvent and rivalCharacterEvent and
						// show the duel and gate boss productions; other ids keep the chapter
						// production.
						if (state_machine_.statuses_data_.afterStatus.preEventId == 6)
						{
							cp_type = QuestClearProd.ClearType.Duel;
						}
						else if (state_machine_.statuses_data_.afterStatus.preEventId == 7)
						{
							cp_type = QuestClearProd.ClearType.GateBoss;
						}

						state_machine_._ButtonComponent._Center.GetComponent<QuestButtonNeedAp>().Initialize(QuestButtonNeedAp.Type.NoAp, "クエストを続ける", "quest_button_00");
						break;
				}

				MasterQuestStageData stage_data = GameSystem.instance.master_data_service.masterQuestStages.FindStage(state_machine_.statuses_data_.beforeStatus.stageId);

				state_machine_._ClearProd.gameObject.SetActive(true);
				Debug.Log(stage_data.setCnt + " / " + state_machine_.statuses_data_.beforeStatus.qstSet);
				// The home button stays off until the production ends, and the center button gets
				// its handler only then, so taps during the production do nothing.
				state_machine_.HomeButtonEnable(false);
				state_machine_._ClearProd.Show(cp_type,
					stage_data.setCnt, state_machine_.statuses_data_.beforeStatus.qstSet, state_machine_.statuses_data_.beforeStatus.stageId,
					() =>
					{
						// When there are rewards, the reward popup comes first, and its close
						// callback enables the home button and the center button.
						if (state_machine_.reward_data_.Count > 0)
						{
							state_machine_._RewordPopUp.close_callback_ = () =>
							{
								state_machine_.HomeButtonEnable(true);
								EventDelegate.Set(bt.onClick, OnButton);
							};

							state_machine_._RewordPopUp.Show(state_machine_.reward_data_);
						}
						else
						{
							state_machine_.HomeButtonEnable(true);
							EventDelegate.Set(bt.onClick, OnButton);
						}
					}
				);

				base.OnEnter();
			}

			/// <summary>
			/// Closes the production, then branches on random_event_data_.eventId. Set and chance
			/// clears restart through QuestStateInitialize. Stage and section clears play a queued
			/// scenario if there is one and otherwise leave. A type quest clear leaves without a
			/// scenario. Any other id only hides the center button.
			/// </summary>
			private void OnButton()
			{
				GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

				state_machine_._ButtonComponent._Center.SetActive(false);

				state_machine_._ClearProd.close_action_();

				switch ((QuestEventID)state_machine_.random_event_data_.eventId)
				{
					case QuestEventID.CLEAR_SET:
					case QuestEventID.CLEAR_CHANCE:
						// Only a chance clear sets break_data_.chance.play back to 0.
						if (state_machine_.random_event_data_.eventId == (int)QuestEventID.CLEAR_CHANCE)
						{
							state_machine_._QuestSaveDataObject.break_data_.chance.play = 0;
						}

						state_machine_.HideHomeButton();
						state_machine_.SetState<QuestStateInitialize>();
						break;
					case QuestEventID.CLEAR_STAGE:

						if (CheckAdv(state_machine_._QuestSaveDataObject.break_data_.type)) return;

						BackStageSelect(state_machine_._QuestSaveDataObject.break_data_.type);
						break;
					case QuestEventID.CLEAR_SECTION:
						if (CheckAdv(state_machine_._QuestSaveDataObject.break_data_.type)) return;

						BackStageSelect(state_machine_._QuestSaveDataObject.break_data_.type);
						break;
					case QuestEventID.CLEAR_TYPE_QUEST:
						BackStageSelect(state_machine_._QuestSaveDataObject.break_data_.type);
						break;
				}

			}

			/// <summary>
			/// Takes the first queued episode id and removes it. It plays as a main scenario for
			/// stage and boss buttons, or as an event scenario that returns to TreasureChest,
			/// Travel or QuestSelect depending on the button type. Returns true whenever an episode
			/// was taken, and false when the list is null or empty.
			/// </summary>
			private bool CheckAdv(int event_type)
			{
				if (state_machine_._QuestSaveDataObject.epi_list_ != null && state_machine_._QuestSaveDataObject.epi_list_.Count > 0)
				{
					int epi_id = state_machine_._QuestSaveDataObject.epi_list_[0];
					// List.Remove drops the first entry equal to the id, which is the entry just
					// read.
					state_machine_._QuestSaveDataObject.epi_list_.Remove(epi_id);

					/* 章の最初のシナリオ */
					if (event_type == (int)ChapterPushButtons.BUTTON_TYPE_BOSS || event_type == (int)ChapterPushButtons.BUTTON_TYPE_STAGE)
					{
						state_machine_.PlayMainAdv(epi_id, SceneName.QuestSelect);
					}
					/* 宝箱 */
					else if (event_type == (int)ChapterPushButtons.BUTTON_TYPE_CHEST)
					{
						state_machine_.PlayEventAdv(epi_id, SceneName.TreasureChest, new TreasureChest.SceneParameter(state_machine_._QuestSaveDataObject.event_id_));
					}
					/* 旅の行商人 */
					else if (event_type == (int)ChapterPushButtons.BUTTON_TYPE_TRAVEL)
					{
						state_machine_.PlayEventAdv(epi_id, SceneName.Travel, state_machine_._QuestSaveDataObject.event_id_);
					}
					else
					{
						state_machine_.PlayEventAdv(epi_id, SceneName.QuestSelect, event_type);
					}

					return true;
				}

				return false;
			}

			/// <summary>
			/// Stops the BGM and unloads the cue sheet named by the quest set of the stage after
			/// this step. It then loads TreasureChest or Travel with the saved event id for those
			/// button types, and QuestSelect with the type as its tab otherwise.
			/// </summary>
			private void BackStageSelect(int tab_index)
			{
				int stage_set_id = GameSystem.instance.master_data_service.masterQuestStages.FindStage(state_machine_.statuses_data_.afterStatus.stageId).questSetId;
				string bgm_name = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(stage_set_id).bgmSheet;

				GameSystem.instance.cri_manager.StopBGM(500);
				GameSystem.instance.cri_manager.UnloadACB(bgm_name);
				if (tab_index == (int)ChapterPushButtons.BUTTON_TYPE_CHEST)
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.TreasureChest, null, new TreasureChest.SceneParameter(state_machine_._QuestSaveDataObject.event_id_));
				}
				else if (tab_index == (int)ChapterPushButtons.BUTTON_TYPE_TRAVEL)
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.Travel, null, state_machine_._QuestSaveDataObject.event_id_);
				}
				else
				{
					GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect, null, tab_index);
				}
			}
		}

		public partial class QuestStateStroke : StateBase<QuestState>
		{
			private GameObject touch_hand_obj_;
			private UILabel under_message_;

			private bool is_half_time_;

			private float touch_time_;
			private int half_count_;
			private bool is_stroke_;
			private bool is_once_anim_;
			private float prev_timer_;

			private int randam_index_;
			private int half_index_;

			private bool is_end_;
		}
	}
}
