/*
 * Runs the player-naming step as a coroutine loop. The name window stays editable until OK is
 * pressed, then a popup asks the player to confirm the name. On confirmation the URL-escaped name
 * is sent to the server. Cancelling the popup or a failed request returns to editing; only a
 * successful request leaves the loop, stores the name locally and moves to the home menu.
 */
using UnityEngine;
using System.Collections;
using WebClient.API;
using System.Collections.Generic;

namespace Tutorial
{
	public class TutorialInputName : MonoBehaviour 
	{
		[SerializeField] TutorialInputNameWindow	input_name_window_	= null;

		private bool		input_ok_		= false;

		public void _pushOK()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se","next");
			input_ok_ = true;
		}
		
		// Use this for initialization
		void Start () 
	    {
            GameSystem.instance.fade_controller.FadeIn();
			StartCoroutine(_inputName());
		}

		private IEnumerator _inputName() {
			while(true){

				// input_ok_ is reset on each pass so that an earlier OK press cannot skip the next
				// wait.
				input_ok_ = false;

				input_name_window_.is_enable = true;
				
				yield return (new WaitWhile(()=>(input_ok_==false)));

				// Editing is locked while the popup and the request are pending, so _pushNameSpace
				// ignores taps during that time.
				input_name_window_.is_enable = false;
				
				int l_result = 0;

				#region CommonWindow

				var l_button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>>();
				
				l_button_list.Add
				(
					new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
						CommonPopUpWindow.ButtonType.OK, 
						() =>		{ l_result = 1; }
					)
				);
				
				l_button_list.Add
				(
					new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
						CommonPopUpWindow.ButtonType.Cancel, 
						() => 		{ l_result = 2; }
					)
				);

				GameSystem.instance.common_popup_window.FontSize(28);

				GameSystem.instance.common_popup_window.Open("[ "  + input_name_window_.getName() +" ]\n\nこの名前で宜しいですか？", l_button_list);
				
				yield return (new WaitWhile(()=>(l_result==0)));
				#endregion
				
				if(l_result == 1)
				{
					var l_name_setting_api = new nameSettingCommunicationAPI();

					int l_connect = 0;


					l_name_setting_api.success_handler = (nameSettingCommunicationResponse in_response) =>
					{
                        l_connect = 1;
					};

					l_name_setting_api.failure_handler = (ErrorClass in_response) =>
					{
						GameSystem.instance.error_window.Open(in_response, false, false, (bool in_result) =>
						{
                            l_connect = 2;
						});
					};

					string l_name = input_name_window_.getName();

					// The name is URL-escaped as UTF-8 only for sending; the unescaped label text
					// is what gets stored locally.
					l_name_setting_api.Request(WWW.EscapeURL(l_name,System.Text.Encoding.UTF8));
					
					yield return (new WaitWhile(()=>(l_connect == 0)));
					
					// l_connect is 2 after an error window closes, which restarts the loop with
					// the name editable again.
					if(l_connect ==1)
					{
						break;
					}
				}
			}
			
            GameSystem.instance.user_parameter_.user_data_.userName = input_name_window_.getName();

            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);

			yield return 0;
		}
	}
}
