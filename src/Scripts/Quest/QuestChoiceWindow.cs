/*
 * Runs a four-option choice window. SetChoice fills the labels, and SetButtonEvent wires each
 * button to a handler. The handler marks the button pressed and ignores the click if another
 * option was already pressed. Otherwise it reports false to the home-button callback, disables the
 * collider, grows the root while fading the sprite, and calls the option's action when the grow
 * ends. Show opens the window and pops each button in with its collider off until its tween
 * finishes. Hide clears the pressed flags and restores the scales that Show recorded, so Show must
 * run first.
 */
using UnityEngine;
using System;

namespace Quest
{
	public class QuestChoiceWindow : MonoBehaviour 
	{
		/// <summary>
		/// 選択肢ウィンドウ情報
		/// </summary>
		[SerializeField]
		private GameObject 				_ChoiceWindow;
		[SerializeField]
		private GameObject 				_ButtonARoot;
		[SerializeField]
		private GameObject 				_ButtonBRoot;
		[SerializeField]
		private UIButton				_ButtonA;
		[SerializeField]
		private UIButton 				_ButtonB;
		[SerializeField]
		private UILabel					_LabelA;
		[SerializeField]
		private UILabel 				_LabelB;
		[SerializeField]
		private GameObject 				_ButtonCRoot;
		[SerializeField]
		private GameObject 				_ButtonDRoot;
		[SerializeField]
		private UIButton				_ButtonC;
		[SerializeField]
		private UIButton 				_ButtonD;
		[SerializeField]
		private UILabel					_LabelC;
		[SerializeField]
		private UILabel 				_LabelD;

		/// <summary>
		/// 内部で使用するスプライトの参照
		/// </summary>
		private UISprite 	select_sprite_;
		
		/// <summary>
		/// These scales are captured by Show before tweening and restored by Hide, which undoes the
		/// 2x grow of a chosen button.
		/// </summary>
		private Vector3		a_init_scale_ = Vector3.one;
		private Vector3		b_init_scale_ = Vector3.one;
		private Vector3		c_init_scale_ = Vector3.one;
		private Vector3		d_init_scale_ = Vector3.one;

		/// <summary>
		/// Set on click and cleared only by Hide. A click that finds another flag already set stops
		/// there, so only the first choice in a showing proceeds.
		/// </summary>
		private bool		is_push_A_ = false;
		private bool		is_push_B_ = false;
		private bool		is_push_C_ = false;
		private bool		is_push_D_ = false;

		/// <summary>
		/// ボタンイベントの発火
		/// </summary>
		private Action<bool> 	home_button_event_;
		/// <summary>
		/// Write-only; every accepted choice calls it with false before the animation starts.
		/// </summary>
		public Action<bool> 	HomeButtonEvent 	{ set { home_button_event_ = value; } }
		/// <summary>
		/// 選択肢反映
		/// </summary>
		public void SetChoice(string choice_a, string choice_b, string choice_c, string choice_d)
		{
			_LabelA.text = choice_a;
			_LabelB.text = choice_b;
			_LabelC.text = choice_c;
			_LabelD.text = choice_d;
		}
		
		/// <summary>
		/// 選択肢ボタンイベント設定
		/// </summary>
		public void SetButtonEvent(Action event_a, Action event_b, Action event_c = null, Action event_d = null)
		{
			// EventDelegate.Set replaces earlier handlers, so calling SetButtonEvent again rebinds
			// each button instead of stacking actions.
			EventDelegate.Set(_ButtonA.onClick, delegate()
			{
				is_push_A_ = true;
				// The button's own flag is set before this check, so a button pressed after
				// another choice stays marked but does nothing.
				if(is_push_B_ || is_push_C_ || is_push_D_)
				{
					return;
				}
				
				if(home_button_event_ != null) home_button_event_(false);
				Debug.Log("Button A が押されたよ");
				// Disabling the collider stops a second click on the same button during the 0.25 s
				// tween.
				_ButtonA.GetComponent<BoxCollider>().enabled = false;
				// OnUpdateAlpha writes to this shared field, so the sprite of the most recently
				// accepted button is the one that fades.
				select_sprite_ = _ButtonA.GetComponent<UISprite>();

				// The action runs only when the grow tween ends, about 0.25 s after the click,
				// while the alpha runs alongside from 1 to 0.
				LeanTween.scale(_ButtonARoot.gameObject, new Vector3(2.0f, 2.0f, 1.0f), 0.25f).setOnComplete(
					delegate()
					{
						if(event_a != null)
						{
							event_a();
						}
					}
				);
				LeanTween.value(_ButtonA.gameObject, OnUpdateAlpha, 1.0f, 0.0f, 0.25f);
			}
			);

			EventDelegate.Set(_ButtonB.onClick, delegate()
			{
				is_push_B_ = true;
				if(is_push_A_ || is_push_C_ || is_push_D_)
				{
					return;
				}
				
				if(home_button_event_ != null) home_button_event_(false);
				
				Debug.Log("Button B が押されたよ");
				_ButtonB.GetComponent<BoxCollider>().enabled = false;
				select_sprite_ = _ButtonB.GetComponent<UISprite>();
				LeanTween.value(_ButtonB.gameObject, OnUpdateAlpha, 1.0f, 0.0f, 0.25f);
				LeanTween.scale(_ButtonBRoot.gameObject, new Vector3(2.0f, 2.0f, 1.0f), 0.25f).setOnComplete(
					delegate()
					{
						if(event_b != null)
						{
							event_b();
						}
					}
				);
			}
			);

			// Without an action, C's click list is emptied, so Show still displays the button but
			// clicking it does nothing.
			if(event_c != null)
			{
				EventDelegate.Set(_ButtonC.onClick, delegate()
				{
					is_push_C_ = true;
					if(is_push_A_ || is_push_B_ || is_push_D_)
					{
						return;
					}
					
					if(home_button_event_ != null) home_button_event_(false);
					
					Debug.Log("Button C が押されたよ");
					_ButtonC.GetComponent<BoxCollider>().enabled = false;
					select_sprite_ = _ButtonC.GetComponent<UISprite>();
					LeanTween.value(_ButtonC.gameObject, OnUpdateAlpha, 1.0f, 0.0f, 0.25f);
					LeanTween.scale(_ButtonCRoot.gameObject, new Vector3(2.0f, 2.0f, 1.0f), 0.25f).setOnComplete(
						delegate()
						{
							if(event_c != null)
							{
								event_c();
							}
						}
					);
				}
				);
			}
			else
			{
				_ButtonC.onClick.Clear();
			}

			if(event_d != null)
			{
				EventDelegate.Set(_ButtonD.onClick, delegate()
				{
					is_push_D_ = true;
					if(is_push_A_ || is_push_B_ || is_push_C_)
					{
						return;
					}
					
					if(home_button_event_ != null) home_button_event_(false);
					
					Debug.Log("Button D が押されたよ");
					_ButtonD.GetComponent<BoxCollider>().enabled = false;
					select_sprite_ = _ButtonD.GetComponent<UISprite>();
					LeanTween.value(_ButtonD.gameObject, OnUpdateAlpha, 1.0f, 0.0f, 0.25f);
					LeanTween.scale(_ButtonDRoot.gameObject, new Vector3(2.0f, 2.0f, 1.0f), 0.25f).setOnComplete(
						delegate()
						{
							if(event_d != null)
							{
								event_d();
							}
						}
					);
				}
				);
			}
			else
			{
				_ButtonD.onClick.Clear();
			}
		}

		/// <summary>
		/// 選択肢ウィンドウ表示
		/// </summary>
		public void Show(Action end_ev = null)
		{
			_ChoiceWindow.SetActive(true);

			a_init_scale_ = _ButtonARoot.transform.localScale;
			_ButtonARoot.gameObject.SetActive(true);
			// Each collider stays off until its pop-in tween reaches scale one, so no option can
			// be clicked mid-animation.
			_ButtonA.GetComponent<BoxCollider>().enabled = false;
			LeanTween.scale(_ButtonARoot.gameObject, Vector3.one, 0.15f).setOnComplete(() => { _ButtonA.GetComponent<BoxCollider>().enabled = true; });
			
			b_init_scale_ = _ButtonBRoot.transform.localScale;
			_ButtonBRoot.gameObject.SetActive(true);
			_ButtonB.GetComponent<BoxCollider>().enabled = false;
			LeanTween.scale(_ButtonBRoot.gameObject, Vector3.one, 0.15f).setOnComplete(() => { _ButtonB.GetComponent<BoxCollider>().enabled = true; });
			
			c_init_scale_ = _ButtonCRoot.transform.localScale;
			_ButtonCRoot.gameObject.SetActive(true);
			_ButtonC.GetComponent<BoxCollider>().enabled = false;
			LeanTween.scale(_ButtonCRoot.gameObject, Vector3.one, 0.15f).setOnComplete(() => { _ButtonC.GetComponent<BoxCollider>().enabled = true; });

			d_init_scale_ = _ButtonDRoot.transform.localScale;
			_ButtonDRoot.gameObject.SetActive(true);
			_ButtonD.GetComponent<BoxCollider>().enabled = false;
			// end_ev is tied only to D's tween; all four tweens start together with the same 0.15
			// s length.
			LeanTween.scale(_ButtonDRoot.gameObject, Vector3.one, 0.15f).setOnComplete(() => { _ButtonD.GetComponent<BoxCollider>().enabled = true; if(end_ev != null) end_ev(); });
		}

		/// <summary>
		/// 選択肢ウィンドウ非表示
		/// </summary>
		public void Hide()
		{
			is_push_A_ = false;
			is_push_B_ = false;
			is_push_C_ = false;
			is_push_D_ = false;
			
			_ChoiceWindow.SetActive(false);
			_ButtonARoot.transform.localScale = a_init_scale_;
			_ButtonBRoot.transform.localScale = b_init_scale_;
			_ButtonCRoot.transform.localScale = c_init_scale_;
			_ButtonDRoot.transform.localScale = d_init_scale_;
		}

		/// <summary>
		/// 選択肢ボタン一括切り替え制御
		/// </summary>
		public void AllButtonEnable(bool is_enable)
		{
			// Toggles only the UIButton components, not the colliders that SetButtonEvent and Show
			// switch.
			_ButtonA.enabled = is_enable;
			_ButtonB.enabled = is_enable;
			_ButtonC.enabled = is_enable;
			_ButtonD.enabled = is_enable;
		}

		/// <summary>
		/// 透明度の反映
		/// </summary>
		/// <param name="val">Value.</param>
		private void OnUpdateAlpha(float val)
		{
			// select_sprite_ is assigned by a click handler before the tween that calls this
			// starts.
			select_sprite_.alpha = val;
		}
	}
}
