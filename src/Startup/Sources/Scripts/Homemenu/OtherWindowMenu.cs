/*
 * Runs the home menu's secondary window. Opening fades and scales it in, keeps its buttons'
 * colliders off until the scale tween finishes, and points the Android back key at _closeWindow.
 * Each button either changes scene and puts the home menu into its exit state, or opens the option
 * window, the backup window or a confirmation popup. Before any of these the back key handler is
 * reset, and it is pointed back at _closeWindow when control returns to this window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient.API;
using Inherit;

namespace HomeMenu
{
	public class OtherWindowMenu : MonoBehaviour {
		[SerializeField] private LeanTweenScale window_tween_scale_ = default (LeanTweenScale);
		[SerializeField] private TweenAlpha fade_alpha_ = default(TweenAlpha);
		[SerializeField] private List<UIEventTrigger> button_list_ = default(List<UIEventTrigger>);
		[SerializeField] private UIButton back_button_ = default(UIButton);
		[SerializeField] private OptionMainCtrl option_ = default(OptionMainCtrl);
		[SerializeField] private InheritWindow inherit_window_ = default(InheritWindow);
		[SerializeField] private TweenAlpha bg_alpha_ = default(TweenAlpha);
		[SerializeField] private Badge unread_episode_ = default(Badge);
		[SerializeField] private Badge alert_friend_ = default(Badge);
		[SerializeField] private HomeMenuStateControl state_control_ = default(HomeMenuStateControl);
		/// <summary>
		/// Supplied by openWindow and invoked once by _closeWindow, then dropped.
		/// </summary>
		private Action end_callback_ = default(Action);
		private bool is_open_ = default (bool);

		public bool is_open { get { return is_open_; } }

		public void openWindow(Action in_callback){
			is_open_ = true;
			end_callback_ = in_callback;
			fade_alpha_.PlayForward ();
			_buttonEnable (false);
			window_tween_scale_.play (_activeAllButton);
			back_button_.gameObject.SetActive(true);
			GameSystem.instance.android_backkey.SetEvent(_closeWindow);
		}

		public void pushEpisode(){
			_nextScene (SceneName.Episode);
		}
		public void pushItem(){
			_nextScene (SceneName.Item);
		}
		public void pushFriend(){
			_nextScene (SceneName.Friend);
		}
		public void pushProfile(){
            _nextScene(SceneName.UserProfile);

        }
		public void pushOption(){
			// The back key is released while the option window is open and re-bound to
			// _closeWindow by its close callback.
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","select");
			option_.Open (() => {
				GameSystem.instance.android_backkey.SetEvent(_closeWindow);
			});
		}
		public void pushBackup(){
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","select");

            var button_params = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> ();
			// Only an OK button is offered; it sets the popup font back to black, fades in the
			// background and starts the inherit window, which calls _hideBg when done.
			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,()=>{
				GameSystem.instance.common_popup_window.FontColor(Color.black);

				bg_alpha_.PlayForward();
				inherit_window_.StartState(_hideBg);
			}));
			GameSystem.instance.common_popup_window.FontColor(Color.white);
			GameSystem.instance.common_popup_window.Open("[000000ff]引継ぎIDとパスワードを入力することで、他端末からのデータを\n引継いで遊ぶことができます。引継ぎIDとパスワードを入力してください。" +
				"\n\n※引継ぎ完了後、引継ぎ元データは使用できなくなります。\n異なるOS間での引継ぎの際は、[-][B32121FF]所持しているキラストーンは引き継げません。[-]" +
				"\n\n[000000ff]※「引継ぎID」「パスワード」は引継ぎを行った後に無効となります。\n再度引き継ぎを行う場合は、もう一度データ引継ぎを行ってください。[-]", button_params, true);
		}

		public void pushLegalSignage(){
			_nextScene (SceneName.Legal);
		}
		public void pushSupport(){
			_checkBrowserJumpSupport ();
		}
		public void pushHelp(){
			GameSystem.instance.cri_manager.PlaySE("common_se","select");
			_nextScene (SceneName.Help);
		}
		public void pushBackTitle(){
			_checkBackTitle ();
		}
		public void setEpisodeCount(int in_count){
			// Zero or negative counts leave the badge as it is rather than clearing it.
			if (in_count > 0) {
				unread_episode_.setNumLabel (in_count);
			}
		}
		public void setFriendCount(int in_count){
			if (in_count > 0) {
				alert_friend_.setNumLabel (in_count);
			}
		}

		/// <summary>
		/// Shared path for scene buttons: release the back key, play the select sound, request the
		/// scene, then enter the exit state.
		/// </summary>
		void _nextScene(SceneName in_scene_name){
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","select");
			GameSystem.instance.scene_manager.NextScene (in_scene_name);
			state_control_.SetState<HomeMenuStateControl.HomeMenuExitState> ();
		}

		/// <summary>
		/// Clears the open flag and runs end_callback_ first, then hides the back button and
		/// reverses both tweens; the buttons' colliders are left as they are.
		/// </summary>
		void _closeWindow(){
			is_open_ = false;
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
			if (end_callback_ != null) {
				end_callback_ ();
				end_callback_ = null;
			}
			back_button_.gameObject.SetActive (false);
			fade_alpha_.PlayReverse ();
			window_tween_scale_.reversePlay (null);
		}

		/// <summary>
		/// Called by the inherit window when it finishes: re-binds the back key and fades the
		/// background out.
		/// </summary>
		void _hideBg(){
			GameSystem.instance.android_backkey.SetEvent(_closeWindow);
			bg_alpha_.PlayReverse ();
		}

		void _checkBrowserJumpSupport(){
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","select");

            var button_params = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> ();
			// Both popup choices re-bind the back key and re-enable input; OK also opens an
			// external page in the browser.
			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,()=>{
				Application.OpenURL("http://faq.example/contact/faq_list/1775");
				GameSystem.instance.android_backkey.SetEvent(_closeWindow);
				GameSystem.instance.input_service.isInputEnable = true;
			}));
			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,()=>{
				GameSystem.instance.android_backkey.SetEvent(_closeWindow);
				GameSystem.instance.input_service.isInputEnable = true;
			}));

			GameSystem.instance.common_popup_window.Open ("ブラウザを開きます。\nよろしいですか？", button_params, true);
		}

		void _checkBrowserJumpHelp(){
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","select");

            var button_params = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> ();
			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK,()=>{
				Application.OpenURL("http://help-dev.example/html/festa_web/scene/Help/help_big.html");
				GameSystem.instance.android_backkey.SetEvent(_closeWindow);
				GameSystem.instance.input_service.isInputEnable = true;
			}));
			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel,()=>{
				GameSystem.instance.android_backkey.SetEvent(_closeWindow);
				GameSystem.instance.input_service.isInputEnable = true;
			}));

			GameSystem.instance.common_popup_window.Open ("ブラウザを開きます。\nよろしいですか？", button_params, true);
		}

		/// <summary>
		/// OK disables input before switching to the title scene; Cancel only re-binds the back key
		/// to this window.
		/// </summary>
		void _checkBackTitle(){
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.cri_manager.PlaySE("common_se","select");

            var button_params = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.OK, () => {
					GameSystem.instance.input_service.isInputEnable = false;
					GameSystem.instance.scene_manager.NextScene(SceneName.Title);
					state_control_.SetState<HomeMenuStateControl.HomeMenuExitState>();
				}));
			button_params.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
				CommonPopUpWindow.ButtonType.Cancel, () =>
				{
					GameSystem.instance.android_backkey.SetEvent(_closeWindow);
				}));
			
			GameSystem.instance.common_popup_window.Open("タイトルへ戻ります。\nよろしいですか？", button_params, true);
		}

		void _activeAllButton(){
			_buttonEnable (true);
		}

		/// <summary>
		/// Only buttons that carry a BoxCollider are toggled; others are skipped.
		/// </summary>
		void _buttonEnable(bool in_enable){
			foreach (var item in button_list_) {
				if (item.gameObject.GetComponent<BoxCollider> ()) {
					item.gameObject.GetComponent<BoxCollider> ().enabled = in_enable;
				}
			}
		}

	}
}
