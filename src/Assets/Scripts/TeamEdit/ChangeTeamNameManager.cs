/*
 * Runs a popup for renaming a team. openWindow stores the update and end callbacks, routes the
 * Android back key to cancel, shows the current name and plays the scale and fade-in tweens,
 * re-enabling input once the scale tween ends. Tapping the name plate opens a software keyboard
 * whose result is written straight into the label. submit hands the label text to the update
 * callback and closes, or shows an error popup when the text is empty. closeWindow blocks input
 * while the tweens reverse, then calls the end callback and restores input.
 */
using System;
using UnityEngine;


namespace TeamEdit
{
	public class ChangeTeamNameManager : MonoBehaviour
	{
		public delegate void UpdateTeamNameHandler (string in_name);

		[SerializeField]
		private UILabel team_label_;

		[SerializeField]
		private LeanTweenScale tween_;

		[SerializeField]
		private TweenAlpha background_;

		[SerializeField]
		private AppTouchScreenKeyboard keyboard_;

		/// <summary>
		/// Called by submit without a null check, so openWindow has to run before submit can be
		/// used.
		/// </summary>
		private UpdateTeamNameHandler update_event_;
		private Action end_callback_;

		//	----------------------------------------------
		//	public

		//	open window
		public void openWindow(string in_name, UpdateTeamNameHandler in_update_event, Action in_end_callback)
		{
			update_event_ = in_update_event;
			end_callback_ = in_end_callback;

			// The back key binding is cleared before the new one is set, so the back key only
			// cancels this window while it is open.
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.android_backkey.SetEvent(this.cancel);
			team_label_.text = in_name;

			tween_.play(delegate ()
				{
					GameSystem.instance.input_service.isInputEnable = true;
				});
			background_.PlayForward();
		}

		//	close window
		public void closeWindow()
		{
			// Input stays off until the reverse scale tween finishes, so no taps land while the
			// window is closing.
			GameSystem.instance.input_service.isInputEnable = false;
			tween_.reversePlay(delegate ()
				{
					if (null != end_callback_)
					{
						end_callback_();
					}
					GameSystem.instance.input_service.isInputEnable = true;
				});
			background_.PlayReverse();
		}

		//	click cancel
		public void cancel()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
			closeWindow();
		}

		//	submit change name
		public void submit()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");

			// With an empty name an error popup is shown and the window stays open, and
			// update_event_ is not called.
			if( String.IsNullOrEmpty(team_label_.text))
			{
				this._openWindow();
                return;
			}

			update_event_(team_label_.text);
			closeWindow();
		}

		//	open software keyboard
		public void onClickNamePlate()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");

			var l_info = new AppTouchScreenKeyboardInfo();
			l_info.type = TouchScreenKeyboardType.Default;
			l_info.delegate_result = _setTeamName;
			l_info.secure = false;
			// The keyboard request sets message_max_ to 6 and starts from the label's current
			// text, so a tap on the plate edits the name already shown.
			l_info.message_max_ = 6;
			l_info.init_message_ = team_label_.text;
			l_info.debug_message_ = "チーム名";
			keyboard_.stertKeyboard(l_info);
		}
		private void _setTeamName(string in_result)
		{
			// The keyboard result only replaces the label. The team name is reported only when
			// submit reads this label.
			team_label_.text = in_result;
		}

        private void _openWindow()
        {
            // Clears the back key binding while the error popup is up. The popup's only button is
            // OK, and it binds the back key to cancel again.
            GameSystem.instance.android_backkey.Reset();
            var button_data = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            var l_keyvalue = new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                GameSystem.instance.android_backkey.SetEvent(cancel);
            });

            button_data.Add(l_keyvalue);
            var title = string.Empty;
            var message = "チーム名が入力されていません。";
            GameSystem.instance.common_popup_window.Open(title, message, button_data, true);
        }
	}
}
