/*
 * Handles the AP, BP and shop buttons in the home menu's user parameter window. Each handler does
 * nothing while the home state cannot change screens. The recovery buttons play a sound, reset the
 * back key, and then either open the item consumption window when the value is below max, or a
 * single-OK popup when it is already full. Each closing path puts the back key back on the home
 * state's handler.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HomeMenu
{
	public class UserParameterWindow : Common.MenuUIBase
	{
		#region serializeField

		[SerializeField]
		private HomeMenuStateControl state_ctrl_;
		#endregion

		#region constant
		private const string MAX_OR_OVER_AP_TEXT = "APはこれ以上回復できません。";
		private const string MAX_OR_OVER_BP_TEXT = "BPはこれ以上回復できません。";
		#endregion

		#region event method
		public void openApRecoverCheck()
		{
			// Ignored while the home menu cannot change screens, for example when it is already
			// leaving.
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }

			int current_ap = GameSystem.instance.user_parameter_.current_ap;
			int max_ap = GameSystem.instance.user_parameter_.max_ap;
			// 再生
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false , 0 );
			// The back key is reset before either window opens. Every close path restores the home
			// handler through resetAndroidBackkey.
			GameSystem.instance.android_backkey.Reset();

			// Consumption is offered only when current is strictly below max. Equal or higher
			// values show the full message instead.
			if(current_ap < max_ap)
			{
				// Input stays blocked while the window is open and is restored only in its close
				// callback.
				GameSystem.instance.input_service.isInputEnable = false;
				GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.AP, ()=>{
					resetAndroidBackkey();
					GameSystem.instance.input_service.isInputEnable = true;
				}, false);
			}
			else
			{
				List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>>();
				// The only button is OK, and it restores the home back-key handler.
				KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback> data = new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(resetAndroidBackkey));
				buttons.Add( data );
				GameSystem.instance.common_popup_window.Open( MAX_OR_OVER_AP_TEXT, buttons, true );
			}
		}

		/// <summary>
		/// Same flow as openApRecoverCheck, using the BP values, item type and message.
		/// </summary>
		public void openBpRecoverCheck()
		{
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }

			int current_bp = GameSystem.instance.user_parameter_.current_bp;
			int max_bp = GameSystem.instance.user_parameter_.max_bp;
			// 再生
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false , 0 );
			GameSystem.instance.android_backkey.Reset();

			if(current_bp < max_bp)
			{
				GameSystem.instance.input_service.isInputEnable = false;
				GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.BP, ()=>{
					resetAndroidBackkey();
					GameSystem.instance.input_service.isInputEnable = true;
				}, false);
			}
			else
			{
				List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>>();
				KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback> data = new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, new EventDelegate.Callback(resetAndroidBackkey));
				buttons.Add( data );
				GameSystem.instance.common_popup_window.Open( MAX_OR_OVER_BP_TEXT, buttons );
			}
		}

		public void pushShopButton()
		{
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }
			// Also ignored while a common popup is open. Input is then blocked before the scene
			// change starts.
			if(GameSystem.instance.common_popup_window.IsOpen == true) { return; }

			// 操作ブロック
			GameSystem.instance.input_service.isInputEnable = false;
			// 再生
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false , 0 );

			GameSystem.instance.scene_manager.NextScene(SceneName.Shop, null);
			state_ctrl_.SetState<HomeMenuStateControl.HomeMenuExitState>();
		}

		/// <summary>
		/// Points the Android back key at the home state's pushBackKey.
		/// </summary>
		private void resetAndroidBackkey()
		{
			GameSystem.instance.android_backkey.SetEvent(state_ctrl_.pushBackKey);
		}
		#endregion
	}
}
