/*
 * Runs the relief-request screen: Initialize stores the help list and scene parameter, then
 * Completed shows experience and level, wires the deck selector and back key, and fills the scroll
 * view with one ReliefCell per request. A cell click opens a confirmation popup whose OK sends a
 * duel request with the chosen deck; success updates level and BP and loads the Battle scene.
 * Failures are handled by error code, and several of them reload the list through
 * BattlesHelpListRequest and ReSettingHelpList. The flags isCompleate and is_select_target block
 * the back button and further clicks during setup or a selection.
 */
using UnityEngine;
using System.Collections.Generic;


#pragma warning disable 0108
public class ReliefMainCtrl : MonoBehaviour
{
	[SerializeField]
	private Common.MenuUIBase[] menu_base;

	[SerializeField]
	private UIButton back_button;

	[SerializeField]
	private AssistanceScrollView pool_view;

	[SerializeField]
	private UIScrollBar scroll_bar;

	[SerializeField]
	private GameObject cell_prefab;

	[SerializeField]
	private DeckSelectButtonCtrl deck_button;


	[SerializeField]
	private GameObject no_relief_player;


	// user param
	[SerializeField] private UISlider exp_slider;
	[SerializeField] private UILabel exp_label;
	[SerializeField] private UILabel level_label;


	/// <summary>
	/// isCompleate becomes true only at the end of Completed, so the back button does nothing
	/// before setup finishes. is_select_target stays true from a cell click until Cancel, a
	/// dismissed error, the BP window or a list reload clears it.
	/// </summary>
	private bool isCompleate = false;
	private bool is_select_target = false;

	/// <summary>
	/// Deck sent with the duel request; starts at 0 and follows the deck selector through
	/// PlayerPartyStateSet.
	/// </summary>
	private int select_deck_number = 0;

	private ReliefSettingParameter param;
	private WebClient.API.battlesHelpListRespons data;
	

	/// <summary>
	/// Returns to whichever scene came before, but is ignored until setup completes or while a
	/// target is being confirmed. Disabling the button first stops a second tap from starting
	/// another transition.
	/// </summary>
	public void OnBackButton()
	{
		if(!isCompleate || is_select_target)
		{
			return;
		}

		back_button.isEnabled = false;
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

		SceneName pre = GameSystem.instance.scene_manager.previous;
		object param = null;
		// Only the two quest select scenes get the event type back as their parameter; any other
		// previous scene gets null.
		if(pre == SceneName.QuestSelect || pre == SceneName.QuestSelect2)
		{
			param = this.param.event_type;
		}
		GameSystem.instance.scene_manager.NextScene(pre, null, param);
	}



	public void Initialize(WebClient.API.battlesHelpListRespons response, ReliefSettingParameter param)
	{
		this.param = param;
		this.data = response;

		GameSystem.instance.user_parameter_.setBP(
			GameSystem.instance.user_parameter_.current_bp,
			GameSystem.instance.user_parameter_.max_bp
		);


		foreach(Common.MenuUIBase element in menu_base)
		{
			element.showUI(null);
		}

		// 完了処理
		Completed();
	}


	/// <summary>
	/// Locks selection and the back button before the popup opens, so a second cell click returns
	/// early until one of the unlock paths clears is_select_target.
	/// </summary>
	public void OnCellClik(WebClient.Struct.BattlesHelpList target_data)
	{
		if(is_select_target)
		{
			return;
		}

		GameSystem.instance.android_backkey.Reset();
		is_select_target = true;
		back_button.isEnabled = false;

		string message = string.Format("{0}の救援に向かいますか？\n残り耐久力. {1}  ボスLv. {2}", target_data.userName, target_data.armor, target_data.bossLv);
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

		// yesボタン登録
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
			CommonPopUpWindow.ButtonType.OK,
			() => {
					// battleEventDuelAPI
					GameSystem.instance.loading_indicator.SetActive(true);
					// The success handler stores the new level and BP values, pushes BP and its
					// recover time into the user parameter, and then loads the Battle scene with
					// the server response.
					WebClient.API.battleEventDuelAPI api = new WebClient.API.battleEventDuelAPI();
					api.failure_handler = new WebClient.APIRequest<WebClient.API.battleEventDuelResponse>.FailureHandle(ErrorResponse);
					api.success_handler = new WebClient.APIRequest<WebClient.API.battleEventDuelResponse>.SuccessHandle((WebClient.API.battleEventDuelResponse success) => {

						GameSystem.instance.user_parameter_.user_data_.userLevel = success.serverResponse.userData.newLv;

						GameSystem.instance.user_parameter_.user_data_.bp = success.serverResponse.userData.bp;
						GameSystem.instance.user_parameter_.user_data_.bpMax = success.serverResponse.userData.bpMax;
						GameSystem.instance.user_parameter_.user_data_.bpRecoverTime = success.serverResponse.userData.bpRecoverTime;
						GameSystem.instance.user_parameter_.setBP(success.serverResponse.userData.bp, success.serverResponse.userData.bpMax);
						GameSystem.instance.user_parameter_.setBpRecoverTime(success.serverResponse.userData.bpRecoverTime);

						// シーン遷移
						GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null,
							new BattleSceneParameter(success.serverResponse, SceneName.QuestSelect, 4));

						GameSystem.instance.loading_indicator.SetActive(false);
					});

					// The arguments are event id, battle id, the deck number at the moment OK is
					// pressed, and a fixed 0, all sent as strings.
					api.Request( target_data.eventId.ToString(),
								target_data.battleId.ToString(),
								select_deck_number.ToString(),
								0.ToString());

						}
						)
			);

		// noボタン登録
		list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
			CommonPopUpWindow.ButtonType.Cancel,
			() => {
					is_select_target = false;
					back_button.isEnabled = true;
					SetBackKey();
			}
			));

		GameSystem.instance.common_popup_window.Open(message, list);
	}



	public void SetBackKey()
	{
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
	}

	private void ResetBackKey()
	{
		is_select_target = false;
		back_button.isEnabled = true;
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
	}

	private bool BattlePointCheck()
	{
		return GameSystem.instance.user_parameter_.current_bp - 1 < 0 ? false : true;
	}


	/// <summary>
	/// Opens the item consume window for BP with the scene parameter. ResetBackKey is both its
	/// close and its use event, so either way out unlocks selection and the back button.
	/// </summary>
	private void LackPointPopupOpen()
	{
		GameSystem.instance.item_consum_window.CloseEvent = ResetBackKey;
		GameSystem.instance.item_consum_window.UseEvent = ResetBackKey;
		GameSystem.instance.item_consum_window.Show(
				ItemConsumWindow.ItemType.BP,
				param,
				null);
	}


	/// <summary>
	/// Hides the loading indicator, then branches on the server error code. Code 2003 opens the BP
	/// item window. Codes 1300, 1301 and 3010 each show a one-button message whose OK reloads the
	/// help list, and the reload also clears the selection lock. Any other code goes to the error
	/// window, whose callback unlocks selection directly.
	/// </summary>
	private void ErrorResponse(WebClient.API.ErrorClass error)
	{
		GameSystem.instance.loading_indicator.SetActive(false);

		if(error.code == 2003)
		{
			LackPointPopupOpen();
		}
		else if(error.code == 1300)
		{
			// already runaway boss
			string message = string.Format("ボスが立ち去りました。");
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.OK,
				() => {
				BattlesHelpListRequest();
				}
				)
			);
			GameSystem.instance.common_popup_window.Open(message, list);
		}
		else if(error.code == 1301)
		{
			// already dead boss
			string message = string.Format("このボスは倒されました。");
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.OK,
				() => {
				BattlesHelpListRequest();
				}
				)
			);
			GameSystem.instance.common_popup_window.Open(message, list);
		}
		else if(error.code == 3010)
		{
			// イベント参加制限
			string message = "このイベントに参加するためには\n女の子が４人以上開放されていることが必要です。";
			List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.OK,
				() => {
				BattlesHelpListRequest();
				}
				)
			);
			GameSystem.instance.common_popup_window.Open(message, list);			
		}
		else
		{
			GameSystem.instance.error_window.Open(error, false, true, (bool flg) => {
				is_select_target = false;
				back_button.isEnabled = true;
				GameSystem.instance.android_backkey.SetEvent(OnBackButton);
			});
		}
	}

	
	/// <summary>
	/// Deck selector callback: restores the back key and copies the selector's current number into
	/// select_deck_number for the next duel request.
	/// </summary>
	private void PlayerPartyStateSet()
	{
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
		select_deck_number = deck_button.SelectNumber;
	}

	/// <summary>
	/// Must run after Initialize, because it reads data.parties and data.helpList.
	/// </summary>
	private void Completed()
	{
		// 現在の経験値とMAX経験値を％表示
		float percent = (float)GameSystem.instance.user_parameter_.current_ex / (float)GameSystem.instance.user_parameter_.max_ex;
		// A result of 0 / 0 is NaN, which shows a full bar and "-%". Otherwise 30 of 120 exp, for
		// example, gives 0.25 on the slider and "25%" once truncated to a whole percent.
		if(float.IsNaN(percent))
		{
			exp_slider.Set(1.0f, true);
			exp_label.text = "-%";
		}
		else
		{
			exp_slider.Set(percent, true);
			percent = (int)(percent * 100);
			exp_label.text = percent.ToString() + "%";
		}

		// プレイヤーレベル
		level_label.text = GameSystem.instance.user_parameter_.user_data_.userLevel.ToString();

		SetBackKey();
		deck_button.SetBackKeyAction(OnBackButton);
		deck_button.InitSetting(data.parties,PlayerPartyStateSet,0,string.Empty);

		if(data.helpList.Length <= 0)
		{
			no_relief_player.SetActive(true);
		}
		else
		{
			no_relief_player.SetActive(false);
			// The prefab's ReliefCell gets this controller as main_ctrl before it is handed to
			// pool_view, because the cell's OnCellClick calls back through that field.
			ReliefCell cs = cell_prefab.GetComponent<ReliefCell>();
			cs.main_ctrl = this;
			pool_view.Initialize (
				cs,
				data.helpList);
		}

		isCompleate = true;
	}

	private void Awake()
	{
		isCompleate = false;
		is_select_target = false;
		back_button.isEnabled = true;

		select_deck_number = 0;

		scroll_bar.alpha = 0;
	}


	/// <summary>
	/// Reloads the help list after one of the message popups in ErrorResponse; success goes to
	/// ReSettingHelpList and failure to HelpListErrorResponse.
	/// </summary>
	private void BattlesHelpListRequest()
	{
		// request battlesHelpListAPI
    	GameSystem.instance.loading_indicator.SetActive(true);
    	WebClient.API.battlesHelpListAPI api = new WebClient.API.battlesHelpListAPI();
		api.failure_handler = new WebClient.APIRequest<WebClient.API.battlesHelpListRespons>.FailureHandle(HelpListErrorResponse);
    	api.success_handler = new WebClient.APIRequest<WebClient.API.battlesHelpListRespons>.SuccessHandle(ReSettingHelpList);
    	api.Request();
	}


	private void HelpListErrorResponse(WebClient.API.ErrorClass error)
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		// A true result from the error window retries the request; otherwise selection is unlocked
		// and the scene moves to the home menu.
		GameSystem.instance.error_window.Open(error, true, true, (bool flg)=>{
			if(flg)
			{
				BattlesHelpListRequest();
			}
			else
			{
				is_select_target = false;
				back_button.isEnabled = true;
				GameSystem.instance.android_backkey.SetEvent(OnBackButton);
				GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
			}
		});
	}


	/// <summary>
	/// Replaces data with the fresh list and rebuilds the pool view from it in both branches, so an
	/// empty list removes every cell; only the no-relief indicator differs. It ends by unlocking
	/// selection, the back button and the back key.
	/// </summary>
	private void ReSettingHelpList(WebClient.API.battlesHelpListRespons res)
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		
		data = res;
		if(data.helpList.Length <= 0)
		{
			no_relief_player.SetActive(true);
			pool_view.ReGenerationData(data.helpList);	// grid & cell remove
		}
		else
		{
			no_relief_player.SetActive(false);
			
			// grid & cell update
			pool_view.ReGenerationData(data.helpList);
		}

		is_select_target = false;
		back_button.isEnabled = true;
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
	}
}
