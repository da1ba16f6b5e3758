/*
 * Runs the home sub-menu's gift, information, shop and mission buttons. The count setters hide the
 * badge for 0 and show the count otherwise. Tutorial mode hides badges, disables clicks and uses
 * the disabled color on all four buttons. Each push handler checks the home state, then _nextScene
 * blocks input, plays a sound, loads the scene and sets the home state to exit.
 */
using UnityEngine;

namespace HomeMenu
{
	public class SubMenuController : Common.MenuUIBase
	{
		#region SerializeField

		[SerializeField]
		private HomeMenuStateControl state_ctrl_;

		[SerializeField]
		private SceneMenuButton gift_;

		[SerializeField]
		private SceneMenuButton information_;

		[SerializeField]
		private SceneMenuButton shop_;

		[SerializeField]
		private SceneMenuButton mission_;
		#endregion

		#region public method
		public void setGiftCount(int in_count)
		{
			// A count of 0 hides the badge. Any other value, including a negative one, goes to
			// setBadgeCount.
			if( in_count == 0 )
			{
				gift_.setBadgeEnable(false);
			}
			else
			{
				gift_.setBadgeCount(in_count);
			}
		}

		public void setInformationCount(int in_count)
		{
			if( in_count == 0 )
			{
				information_.setBadgeEnable(false);
			}
			else
			{
				information_.setBadgeCount(in_count);
			}
		}

		public void setMissionClearCount(int in_count)
		{
			if( in_count == 0 )
			{
				mission_.setBadgeEnable(false);
			}
			else
			{
				mission_.setBadgeCount(in_count);
			}
		}

		/// <summary>
		/// Collider and color are switched together, so a disabled button both ignores clicks and
		/// looks disabled.
		/// </summary>
		public void setInformationEnable(bool in_enabled)
		{
			information_.setColliderEnable(in_enabled);
			information_.setColorEnable(in_enabled);
		}

		public void setTutorialMode()
		{
			setTutorialMode(gift_);
			setTutorialMode(information_);
			setTutorialMode(shop_);
			setTutorialMode(mission_);
		}

		/// <summary>
		/// Hides the badge, disables the collider and applies the disabled color.
		/// </summary>
		private void setTutorialMode(SceneMenuButton button)
		{
			button.setBadgeEnable(false);
			button.setColliderEnable(false);
			button.setColorEnable(false);
		}
		#endregion

		#region event method
		public void pushGift()
		{
			// Ignored while the home menu cannot change screens. The other push handlers use the
			// same check.
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }
			_nextScene(SceneName.Gift);
		}

		public void pushShop()
		{
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }
			_nextScene(SceneName.Shop);
		}

		public void pushInformation()
		{
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }
			_nextScene(SceneName.Information);
		}

		public void pushMission()
		{
			if(state_ctrl_.is_going_to_change_visible_menu == false) { return; }
			_nextScene(SceneName.Mission);
		}
		#endregion

		#region private method
		/// <summary>
		/// Does nothing while a common popup is open. Otherwise input is blocked before the scene
		/// change so no second push can start another one.
		/// </summary>
		private void _nextScene(SceneName in_scene_name)
		{
			// ウィンドウが開かれている場合は処理停止
			if(GameSystem.instance.common_popup_window.IsOpen == true) { return; }

			// 操作ブロック
			GameSystem.instance.input_service.isInputEnable = false;
			// 再生
			GameSystem.instance.cri_manager.PlaySE( "common_se", "select", null, false , 0 );
			
			GameSystem.instance.scene_manager.NextScene(in_scene_name, null);
			// The home state moves to exit only after the scene change has been requested.
			state_ctrl_.SetState<HomeMenuStateControl.HomeMenuExitState>();
		}
		#endregion
	}
}
