/*
 * Implements a modal popup window. Each Open overload stores a title, body text or object
 * transform, a button list and, optionally, a mask flag and window size into temp fields, then
 * calls OpenWindow. InitializeCoroutine applies depth, size, buttons and texts, moves the object
 * into the window, and starts the root at y 500 before it slides to the centre. Every button click
 * and the back key lead to OnCloseEv, which animates out, restores buttons and the object, clears
 * the temp fields and then runs the callback paired with the pressed type. Click handlers are
 * built once in Awake and attached and detached in OnEnable and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TreasureChestOpen
{
	public class TreasurePopUpWindow : MonoBehaviour
	{
		[SerializeField]
		private UIPanel _UIPanel;

		[SerializeField]
		private GameObject _Root;

		[SerializeField]
		private Transform _ButtonListRoot;

		[SerializeField]
		private Transform _ObjectRoot;

		private bool is_open_ = false;

		/// <summary>
		/// These hold where temp_root_ came from; they are saved on open and restored on close.
		/// </summary>
		private Transform prev_obj_root_ = null;
		private Vector3 prev_obj_pos_ = Vector3.zero;
		/// <summary>
		/// _UIPanel gets this depth and the object panel gets depth + 10, so with the default an
		/// object draws at 1110, above the window at 1100.
		/// </summary>
		private int depth_ = 1100;

		private UISprite back_ground_sprite_;

		[SerializeField]
		private GameObject _AlphaMask;

		/// <summary>
		/// ボタンタイプ
		/// </summary>
		public enum ButtonType
		{
			OK,
			Cancel,
			Close,
			Legal,
		}

		[SerializeField]
		private List<UIButton> _ButtonList = new List<UIButton>();

		[SerializeField]
		private List<Transform> _ButtonPosList = new List<Transform>();

		[SerializeField]
		private List<UILabel> _TextList = new List<UILabel>();

		private int prev_layer_;

		private string temp_title_;

		private string temp_body_;

		private Transform temp_root_;

		/// <summary>
		/// Overloads with w_scale override this, and OnCloseEv puts back 900x550, so a custom size
		/// lasts one opening.
		/// </summary>
		private Vector2 window_scale_ = new Vector2(900, 550);

		/// <summary>
		/// Close sets this back to true, so a mask=false opening affects only that opening.
		/// </summary>
		private bool is_alpha_mask_ = true;

		private List<KeyValuePair<ButtonType, EventDelegate.Callback>> temp_button_list_ = new List<KeyValuePair<ButtonType, EventDelegate.Callback>>();

		/// <summary>
		/// Holds the button type the back key acts as; SetBackKey chooses it.
		/// </summary>
		private ButtonType backkey_type_;

		/// <summary>
		/// This body font size is restored on close, undoing FontSize. FontColor's colour is not
		/// reset on close.
		/// </summary>
		private const int DEFAULT_FONT_SIZE = 22;
		/// <summary>
		/// パネルのデプスを外部から設定する
		/// </summary>
		public int PanelDepth
		{
			get { return depth_; }
			set { this.depth_ = value; }
		}

		public bool IsOpen { get { return this.is_open_; } }

		/// <summary>
		/// テキスト文字サイズの変更
		/// </summary>
		/// <param name="size"></param>
		public void FontSize(int size)
		{
			// _TextList[1] is the body label and _TextList[0] the title, as InitializeCoroutine
			// uses them.
			_TextList[1].fontSize = size;
		}

		/// <summary>
		/// テキスト文字色の変更
		/// </summary>
		/// <param name="in_color"></param>
		public void FontColor(Color in_color)
		{
			_TextList[1].color = in_color;
		}

		/// <summary>
		/// ウィンドウを表示する(タイトル、本文付き、ボタン設定付き)
		/// </summary>
		/// <param name="title"></param>
		/// <param name="body"></param>
		/// <param name="button_list"></param>
		public void Open(string title, string body, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list)
		{
			// Fields an overload leaves unset keep their current values. After a close these are
			// null text and object, mask on, and size 900x550.
			this.temp_title_ = title;
			this.temp_body_ = body;
			this.temp_button_list_ = button_list;

			OpenWindow();
		}

		public void Open(string title, string body, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask)
		{
			this.temp_title_ = title;
			this.temp_body_ = body;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;

			OpenWindow();
		}

		public void Open(string title, string body, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
		{
			this.temp_title_ = title;
			this.temp_body_ = body;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;
			this.window_scale_ = w_scale;

			OpenWindow();
		}

		/// <summary>
		/// ウィンドウを表示する(タイトル、オブジェクト、ボタン設定付き)
		/// </summary>
		/// <param name="title"></param>
		/// <param name="root"></param>
		/// <param name="button_list"></param>
		public void Open(string title, Transform root, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list)
		{
			this.temp_title_ = title;
			this.temp_root_ = root;
			this.temp_button_list_ = button_list;

			OpenWindow();
		}

		public void Open(string title, Transform root, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask)
		{
			this.temp_title_ = title;
			this.temp_root_ = root;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;

			OpenWindow();
		}

		public void Open(string title, Transform root, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
		{
			this.temp_title_ = title;
			this.temp_root_ = root;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;
			this.window_scale_ = w_scale;

			OpenWindow();
		}

		/// <summary>
		/// ウィンドウを表示する(本文付き、ボタン設定付き)
		/// </summary>
		/// <param name="body"></param>
		/// <param name="button_list"></param>
		public void Open(string body, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list)
		{
			this.temp_body_ = body;
			this.temp_button_list_ = button_list;

			OpenWindow();
		}

		public void Open(string body, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask)
		{
			this.temp_body_ = body;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;

			OpenWindow();
		}

		public void Open(string body, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
		{
			this.temp_body_ = body;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;
			this.window_scale_ = w_scale;

			OpenWindow();
		}

		/// <summary>
		/// ウィンドウを表示する(オブジェクト、ボタン設定付き)
		/// </summary>
		/// <param name="root"></param>
		/// <param name="button_list"></param>
		public void Open(Transform root, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list)
		{
			this.temp_root_ = root;
			this.temp_button_list_ = button_list;

			OpenWindow();
		}

		public void Open(Transform root, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask)
		{
			this.temp_root_ = root;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;

			OpenWindow();
		}

		public void Open(Transform root, List<KeyValuePair<ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
		{
			this.temp_root_ = root;
			this.temp_button_list_ = button_list;
			this.is_alpha_mask_ = mask;
			this.window_scale_ = w_scale;

			OpenWindow();
		}

		/// <summary>
		/// Closes as if Cancel was pressed, running the Cancel callback from the list if one was
		/// given.
		/// </summary>
		public void CancelClose()
		{
			this.OnCloseEv(ButtonType.Cancel);
		}

		private void OpenWindow()
		{
			// A second Open while the window is shown is dropped here, but its arguments have
			// already overwritten the temp fields.
			if (this.is_open_)
			{
				return;
			}
			this.is_open_ = true;

			// Input stays off from here until the slide-in tween completes.
			GameSystem.instance.input_service.isInputEnable = false;

			StartCoroutine(InitializeCoroutine(() =>
			{
				_Root.SetActive(true);
				// The background alpha goes from 0 to 1 over 0.25 s while the root moves from y
				// 500 to the centre after a 0.02 s delay. The back key is hooked only once the
				// move finishes.
				LeanTween.value(_Root, OnAlphaValue, 0.0f, 1.0f, 0.25f);
				var tween = LeanTween.move(_Root, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
				tween.onComplete = () =>
				{
					GameSystem.instance.input_service.isInputEnable = true;
					SetBackKey();
				};
			}));
		}

		/// <summary>
		/// ボタンを出す
		/// </summary>
		private void CreateButton()
		{
			if (this.temp_button_list_ != null && this.temp_button_list_.Count > 0)
			{
				// Button slots sit 90 units above the bottom edge: y = -(height / 2 - 90), so a
				// height of 550 gives -185. AthorSettings runs first, so the sprite already has
				// the new height.
				this._ButtonPosList.ForEach(c => { c.localPosition = new Vector3(c.localPosition.x, (this.back_ground_sprite_.localSize.y / 2.0f - 90.0f) * -1, 0.0f); });

				// With more than three entries, a warning is logged and no button is shown.
				if (this.temp_button_list_.Count > 3)
				{
					Debug.LogWarning("共通ウィンドウのボタンは3つ以上は設定できません。");
					return;
				}

				// If any entry is Close, only the Close button is shown, at RightUp. Find returns
				// a default pair whose Key is OK when nothing matches, so checking the Key tells a
				// hit from a miss.
				var buttondata = temp_button_list_.Find(c => c.Key == ButtonType.Close);
				if (buttondata.Key == ButtonType.Close)
				{
					this.CreateButtonParts("RightUp", ButtonType.Close);
					return;
				}

				// One button goes to Center. Two go Right then Left, and three go Right, Center,
				// Left, in list order.
				switch (this.temp_button_list_.Count)
				{
					case 1:

						this.CreateButtonParts("Center", this.temp_button_list_[0].Key);

						break;

					case 2:

						for (int i = 0; i < this.temp_button_list_.Count; i++)
						{
							if (i == 0)
							{
								this.CreateButtonParts("Right", this.temp_button_list_[i].Key);
							}
							else
							{
								this.CreateButtonParts("Left", this.temp_button_list_[i].Key);
							}
						}

						break;

					case 3:

						for (int i = 0; i < this.temp_button_list_.Count; i++)
						{
							if (i == 0)
							{
								this.CreateButtonParts("Right", this.temp_button_list_[i].Key);
							}
							else if (i == 1)
							{
								this.CreateButtonParts("Center", this.temp_button_list_[i].Key);
							}
							else
							{
								this.CreateButtonParts("Left", this.temp_button_list_[i].Key);
							}
						}

						break;

					default:

						break;
				}
			}
			else
			{
				// A null or empty list still gets a Close button at RightUp.
				this.CreateButtonParts("RightUp", ButtonType.Close);
			}
		}

		private void SetBackKey()
		{
			// The back key maps to Close when the list is empty or holds Close, to the only entry
			// when there is one, and to Cancel when several entries include it. Otherwise Reset is
			// called instead of SetEvent.
			var ad = GameSystem.instance.android_backkey;
			bool flag = false;
			if (temp_button_list_ == null || temp_button_list_.Count == 0)
			{
				this.backkey_type_ = ButtonType.Close;
				flag = true;
			}
			else if (temp_button_list_.FindIndex(a => a.Key == ButtonType.Close) != -1)
			{
				this.backkey_type_ = ButtonType.Close;
				flag = true;
			}
			else if (temp_button_list_.Count == 1)
			{
				this.backkey_type_ = temp_button_list_[0].Key;
				flag = true;
			}
			else if (temp_button_list_.Count > 1)
			{
				if (temp_button_list_.FindIndex(a => a.Key == ButtonType.Cancel) != -1)
				{
					this.backkey_type_ = ButtonType.Cancel;
					flag = true;
				}
			}

			if (flag)
			{
				ad.SetEvent(OnBackKey);
			}
			else
			{
				ad.Reset();
			}
		}

		void CreateButtonParts(string button_pos_name, ButtonType button_type)
		{
			// Buttons are found by a GameObject name equal to the enum name, such as "OK", and
			// slots by the name of a _ButtonPosList transform.
			var uiButton = _ButtonList.Find(d => d.name == button_type.ToString());
			uiButton.transform.SetParent(_ButtonPosList.Find(e => e.name == button_pos_name));
			// setparentした場合ローカルポジションとローカルスケールはワールド値でくるのでセットをし直して補正がいる
			uiButton.transform.localPosition = Vector3.zero;
			uiButton.transform.localScale = Vector3.one;
			uiButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// Holds one EventDelegate per ButtonType, indexed by the enum value, each calling
		/// OnCloseEv with that type.
		/// </summary>
		private List<EventDelegate> button_event_list_ = new List<EventDelegate>();

		void Awake()
		{
			// Inserting at (int)type works as an append, because Enum.GetValues returns the values
			// in ascending order 0..3.
			var it = Enum.GetValues(typeof(ButtonType));
			button_event_list_.Capacity = it.Length;

			for (int i = 0; i < it.Length; i++)
			{
				var type = (ButtonType)it.GetValue(i);

				EventDelegate ev = new EventDelegate(this, "OnCloseEv");
				ev.parameters[0] = new EventDelegate.Parameter(type);
				button_event_list_.Insert((int)type, ev);
			}
		}

		/// <summary>
		/// The delegates attached here are the same instances that OnDisable removes. Every
		/// ButtonType needs a button in _ButtonList with the matching name.
		/// </summary>
		void OnEnable()
		{

			var it = Enum.GetValues(typeof(ButtonType));
			button_event_list_.Capacity = it.Length;

			for (int i = 0; i < it.Length; i++)
			{
				var type = (ButtonType)it.GetValue(i);

				var evbutton = _ButtonList.Find(d => d.name == type.ToString());
				evbutton.onClick.Add(button_event_list_[(int)type]);
			}
		}

		void OnDisable()
		{
			var it = Enum.GetValues(typeof(ButtonType));
			button_event_list_.Capacity = it.Length;

			for (int i = 0; i < it.Length; i++)
			{
				var type = (ButtonType)it.GetValue(i);

				var evbutton = _ButtonList.Find(d => d.name == type.ToString());
				evbutton.onClick.Remove(button_event_list_[(int)type]);
			}
		}

		/// <summary>
		/// 設計者が調整して設定するもの
		/// </summary>
		private void AthorSettings()
		{
			// Sets the depths, the window size (truncated to int) and the mask visibility from the
			// values stored by Open.
			this._UIPanel.depth = PanelDepth;
			this._ObjectRoot.GetComponent<UIPanel>().depth = PanelDepth + 10;

			this._Root.GetComponent<UISprite>().SetDimensions((int)this.window_scale_.x, (int)this.window_scale_.y);

			this._AlphaMask.SetActive(this.is_alpha_mask_);
		}

		private void OnCloseEv(ButtonType type)
		{
			// The back key is detached right away, before the close animation. SetBackKey attaches
			// it again on the next open.
			var ad = GameSystem.instance.android_backkey;
			ad.Reset();

			// Cancel and Close play the cancel sound; OK and Legal play the select sound.
			switch (type)
			{
			case ButtonType.Cancel:
			case ButtonType.Close:
				GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
				break;

			case ButtonType.OK:
			case ButtonType.Legal:
				GameSystem.instance.cri_manager.PlaySE("common_se", "select");
				break;
			}

			this.backkey_type_ = ButtonType.Close;
			// All buttons go back under _ButtonListRoot, hidden, so the next CreateButton starts
			// from the full unplaced set.
			this._ButtonList.ForEach(d =>
			{
				d.transform.SetParent(this._ButtonListRoot);
				d.gameObject.SetActive(false);
			});

			// The fade takes 0.1 s and the scale-up to 2.5 takes 0.25 s. All cleanup and the
			// callback wait for the scale tween, and InitializeCoroutine resets the scale to one
			// on the next open.
			LeanTween.value(_Root, this.OnAlphaValue, 1.0f, 0.0f, 0.1f);
			LeanTween.scale(_Root, new Vector3(2.5f, 2.5f, 1.0f), 0.250f).onComplete = () =>
			{
				this.is_alpha_mask_ = true;
				this._AlphaMask.SetActive(false);
				this._Root.SetActive(false);

				// The object gets back its saved parent, local position and layer, then is
				// deactivated. Its scale becomes one rather than its earlier value.
				if (temp_root_ != null)
				{
					temp_root_.gameObject.layer = this.prev_layer_;
					NGUITools.SetChildLayer(temp_root_, this.prev_layer_);
					temp_root_.SetParent(this.prev_obj_root_);
					temp_root_.localPosition = this.prev_obj_pos_;
					temp_root_.localScale = Vector3.one;
					temp_root_.gameObject.SetActive(false);
				}

				this._TextList[0].text = string.Empty;
				this._TextList[1].text = string.Empty;
				this._TextList[1].fontSize = TreasurePopUpWindow.DEFAULT_FONT_SIZE;

				// The callback for the pressed type is taken before the list is cleared; with no
				// matching entry, the default pair's Value is null and nothing runs. Clear empties
				// the very list the caller passed to Open.
				EventDelegate.Callback callbak = null;
				if (this.temp_button_list_ != null)
				{
					// 作成しているリストを探す
					callbak = this.temp_button_list_.Find(c => c.Key == type).Value;

					temp_button_list_.Clear();
				}

				temp_button_list_ = null;
				temp_body_ = null;
				temp_title_ = null;
				temp_root_ = null;
				this.window_scale_ = new Vector2(900, 550);

				// is_open_ turns false before the callback runs, so the callback can open the
				// window again.
				this.is_open_ = false;

				if (callbak != null)
				{
					callbak();
				}
			};
		}

		private void OnAlphaValue(float val)
		{
			this.back_ground_sprite_.alpha = val;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		private IEnumerator InitializeCoroutine(Action end_ev = null)
		{
			// The order matters: settings first, then buttons, which need the resized sprite, then
			// texts and the object. After 0.2 s, end_ev starts the slide-in.
			back_ground_sprite_ = this._Root.GetComponent<UISprite>();

			AthorSettings();
			CreateButton();

			// Labels are only switched on here, never off. An empty value leaves the label in its
			// previous state, with its text already cleared by the last close.
			if (!string.IsNullOrEmpty(this.temp_title_) && this.temp_title_.Length > 0)
			{
				_TextList[0].text = temp_title_;
				_TextList[0].gameObject.SetActive(true);
			}

			if (!string.IsNullOrEmpty(this.temp_body_) && this.temp_body_.Length > 0)
			{
				_TextList[1].text = temp_body_;
				_TextList[1].gameObject.SetActive(true);
			}

			if (this.temp_root_ != null)
			{
				// The object's parent, local position and layer are saved for OnCloseEv. The
				// object and its children are then moved to the System layer under _ObjectRoot.
				this.prev_obj_root_ = this.temp_root_.parent;
				this.prev_obj_pos_ = this.temp_root_.localPosition;
				this.temp_root_.SetParent(_ObjectRoot);

				this.prev_layer_ = temp_root_.gameObject.layer;
				this.temp_root_.gameObject.layer = LayerMask.NameToLayer("System");
				NGUITools.SetChildLayer(temp_root_, LayerMask.NameToLayer("System"));
				this.temp_root_.localPosition = Vector3.zero;
				this.temp_root_.localScale = Vector3.one;
				this.temp_root_.gameObject.SetActive(true);
			}

			this._Root.transform.localPosition = new Vector3(0.0f, 500.0f, 0.0f);
			this._Root.transform.localScale = Vector3.one;

			yield return new WaitForSeconds(0.20f);

			if (end_ev != null)
			{
				end_ev();
			}
		}

		private void OnBackKey()
		{
			// The back key acts as a press of backkey_type_, so it runs that type's callback.
			this.OnCloseEv(this.backkey_type_);
		}
	}
}
