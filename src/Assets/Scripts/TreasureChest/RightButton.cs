/*
 * Switches a side button panel between a home group (home, reward, team edit) and a back group
 * (back) with a slide-in animation, and forwards clicks to the public Action fields. Initialize
 * must run first, because it binds the click delegates and builds both lists, which ChangeButton
 * and EnableButton iterate. The home handler fires at most once until ChangeButton clears
 * is_push_. The exchange button is bound but sits in neither list, so ChangeButton and
 * EnableButton leave it untouched.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TreasureChest
{
	public class RightButton : MonoBehaviour
	{
		/// <summary>
		/// None is only the starting value of current_type_; passing it to ChangeButton records it
		/// but shows or hides nothing, since the switch has no case for it.
		/// </summary>
		public enum ButtonType
		{
			HomeButton = 0,
			BackButton = 1,
			None = 2
		}

		[SerializeField]
		private UIButton _HomeButton = null;

		[SerializeField]
		private UIButton _BackButton = null;

		[SerializeField]
		private UIButton _RewardButton = null;

		[SerializeField]
		private UIButton _TeamEditButton = null;

		[SerializeField]
		private UIButton _ExchangeButton = null;
		
		public System.Action HomeButtonEventHandller = null;
		
		public System.Action BackButtonEventHandller = null;

		public System.Action RewardButtonEventHandller = null;

		public System.Action TeamEditButtonEventHandller = null;

		public System.Action ExchangeButtonEventHandller = null;

		private bool is_push_ = false;

		private List<UIButton> home_button_list_ = null;
		
		private List<UIButton> back_button_list_ = null;

		private ButtonType current_type_ = ButtonType.None;
		
		public void Initialize()
		{
			EventDelegate.Set(this._HomeButton.onClick, delegate()
			{
				// Handlers are read at click time, so they may be assigned after Initialize;
				// is_push_ then blocks repeat home presses.
				if (this.HomeButtonEventHandller != null && this.is_push_ == false)
				{
					this.HomeButtonEventHandller();
					this.is_push_ = true;
				}
			});
			
			this.SetupBackButtonEvent();

			EventDelegate.Set(this._RewardButton.onClick, delegate()
			{
				if (this.RewardButtonEventHandller != null)
				{
					this.RewardButtonEventHandller();
				}
			});
			
			EventDelegate.Set(this._TeamEditButton.onClick, delegate()
			{
				if (this.TeamEditButtonEventHandller != null)
				{
					this.TeamEditButtonEventHandller();
				}
			});

			EventDelegate.Set(this._ExchangeButton.onClick, delegate()
			{
				if (this.ExchangeButtonEventHandller != null)
				{
					this.ExchangeButtonEventHandller();
				}
			});

			this.home_button_list_ = new List<UIButton>();
			this.back_button_list_ = new List<UIButton>();
			
			this.home_button_list_.Add(this._HomeButton);
			this.home_button_list_.Add(this._RewardButton);
			this.home_button_list_.Add(this._TeamEditButton);
			
			this.back_button_list_.Add(this._BackButton);
		}
		
		public void SetupBackButtonEvent()
		{
			// Set replaces existing delegates on onClick, so calling this again rebinds the back
			// button rather than adding a second call.
			EventDelegate.Set(this._BackButton.onClick, delegate()
			{
				if (this.BackButtonEventHandller != null)
				{
					this.BackButtonEventHandller();
				}
			});
		}

		public void ChangeButton(ButtonType type)
		{
			// The flag is cleared before the same-type check, so calling ChangeButton with the
			// current type still re-arms the home button.
			this.is_push_ = false;

			if (type == this.current_type_)
			{
				return;
			}

			this.current_type_ = type;

			switch (type)
			{
			case ButtonType.HomeButton:

				this.home_button_list_.ForEach(delegate(UIButton c)
				{
					Show(c.gameObject);
				});

				this.back_button_list_.ForEach(delegate(UIButton c)
				{
					c.gameObject.SetActive(false);
				});

				break;

			case ButtonType.BackButton:

				this.back_button_list_.ForEach(delegate(UIButton c)
				{
					Show(c.gameObject);
				});

				this.home_button_list_.ForEach(delegate(UIButton c)
				{
					c.gameObject.SetActive(false);
				});

				break;
			}
		}

		/// <summary>
		/// ボタンの有効化設定
		/// </summary>
		public void EnableButton(bool is_enable)
		{
			this.home_button_list_.ForEach(delegate(UIButton c)
			{
				// Sets the component's enabled flag on every button in both lists.
				c.enabled = is_enable;
			});
			
			this.back_button_list_.ForEach(delegate(UIButton c)
			{
				c.enabled = is_enable;
			});
		}

		private void Show(GameObject obj)
		{
			obj.SetActive(true);
			
			var pos = obj.transform.localPosition;
			// The button jumps to x=160 at its current y with z forced to 0, then tweens to x=0 in
			// 0.25s; for example, y=-40 moves from (160,-40,0) to (0,-40,0) whatever its earlier x
			// was.
			obj.transform.localPosition = new Vector3(160.0f, pos.y, 0.0f);
			
			LeanTween.moveLocal(obj, new Vector3(0.0f, pos.y, 0.0f), 0.25f);
		}
	}
}
