/*
 * Controls the top-right button slot of quest selection, which shows either a home or a back
 * button. Initialize wires both click handlers. ChengeButton swaps which button is visible, with a
 * slide-in, and re-arms the home button. The home handler fires at most once between ChengeButton
 * calls; the back handler has no such limit.
 */
using UnityEngine;
using System;

namespace QuestSelect {
	/// <summary>
	/// クエスト選択一画面右上ボタン
	/// </summary>
	public class QuestSelectUpRightButton : MonoBehaviour {
		[SerializeField]
		UIButton _HomeButton;
		[SerializeField]
		UIButton _BackButton;

		public Action HomeButtonEventHandller;
		public Action BackButtonEventHandller;


		public enum ButtonType {
			HomeButton,
			BackButton,
			None
		}

		ButtonType current_type_ = ButtonType.None;

		/// <summary>
		/// Set after the home handler runs and cleared only by ChengeButton, so extra home clicks
		/// in between are ignored.
		/// </summary>
		bool is_push_ = false;

	//初期化
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize() {
			EventDelegate.Set(_HomeButton.onClick, new EventDelegate.Callback(() => {
				if(HomeButtonEventHandller != null && !is_push_) {
					HomeButtonEventHandller();
					is_push_ = true;
				}
			}));

			EventDelegate.Set(_BackButton.onClick, new EventDelegate.Callback(() => {
				if(BackButtonEventHandller != null) {
					BackButtonEventHandller();
				}
			}));
		}

		/// <summary>
		/// ボタンを変化させる
		/// </summary>
		/// <param name="type"></param>
		public void ChengeButton(ButtonType type) {

			// Cleared before the same-type check, so calling again with the current type still
			// re-arms the home button.
			is_push_ = false;

			if(type==current_type_) {
				return;
			}

			current_type_ = type;

			// For None, current_type_ changes but neither button is touched, so whatever was shown
			// stays shown.
			switch(type) {
				case ButtonType.HomeButton:
					Show(_HomeButton.gameObject);
					_BackButton.gameObject.SetActive(false);
					break;
				case ButtonType.BackButton:
					_HomeButton.gameObject.SetActive(false);
					Show(_BackButton.gameObject);
					break;
			}
		}

		//バトル以外の画面に出てる時にボタン無効化処理
		/// <summary>
		/// ボタンの有効化
		/// </summary>
		/// <param name="is_enable"></param>
		public void EnableButton(bool is_enable) {
			// Only the UIButton components are toggled; the buttons stay visible.
			_HomeButton.enabled = is_enable;
			_BackButton.enabled = is_enable;
		}

		/// <summary>
		/// オブジェクトの演出移動
		/// </summary>
		/// <param name="obj"></param>
		void Show(GameObject obj) {
			obj.SetActive(true);
			var local_pos = obj.transform.localPosition;
			// Starts at x = 160 and tweens to the local origin in 0.25 s, so y also ends at 0.
			obj.transform.localPosition = new Vector3(160.0f, local_pos.y, 0.0f);
			LeanTween.moveLocal(obj, Vector3.zero, 0.25f);
		}
	}
}
