/*
 * Shows a modal popup with an optional title, body text, hosted content transform and up to three
 * buttons, and runs the callback for whichever button closes it. Each Open overload stores its
 * arguments in temp fields, then OpenWindow blocks game input while InitializeCoroutine sizes the
 * panel, places buttons, fills labels and reparents the content; the window then slides in and
 * input plus the back key come back. Buttons and the back key both close through OnCloseEv, which
 * plays a sound, puts the buttons back, animates out, restores the content's parent and layer, and
 * resets the temp state before running the callback. CommonPopUpSetting is a plain container of
 * window, button and text options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Linq.Expressions;

public class CommonPopUpSetting
{
  public class WindowSetting
  {
    public Transform parent_ = null;

    /// <summary>
    /// Default panel depth for a window built from these settings.
    /// </summary>
    public int depth_ = 1100;
  }

  public class ButtonSetting
  {
    public enum ButtonType
    {
      OK,
      Cancel,
      Close
    }

    public ButtonType button_type_;

    public EventDelegate.Callback button_event_ = null;
  }

  public class TextSetting
  {
    public UILabel.Effect effect_ = UILabel.Effect.None;
    public Color color_ = Color.black;
    public Color outline_color_ = Color.black;
    public string text_ = string.Empty;
  }

  public enum PositionType
  {
    Right,
    Left,
    Center,
    RightUp
  }
  public enum TextType
  {
    Title,
    Body
  }

  public Transform object_ = null;
  public WindowSetting window_ = new WindowSetting();
  public bool is_alpha_mask_ = false;
  public Dictionary<PositionType, ButtonSetting> button_dic_ = new Dictionary<PositionType, ButtonSetting>();
  public Dictionary<TextType, TextSetting> text_dic_ = new Dictionary<TextType, TextSetting>();
}

public class CommonPopUpWindow : MonoBehaviour
{
  private const int DEFAULT_FONT_SIZE = 22;
  public enum ButtonType
  {
    OK,
    Cancel,
    Close,
    Shop
  }

  [SerializeField]
  private UIPanel _UIPanel = null;

  private int depth_ = 1100;

  /// <summary>
  /// Applied to the window panel when the window opens; the content panel sits 10 above it.
  /// </summary>
  public int PanelDepth
  {
    set { depth_ = value; }
    get { return depth_; }
  }
  [SerializeField]
  private UnityEngine.GameObject _Root = null;

  [SerializeField]
  private List<UIButton> _ButtonList = new List<UIButton>();

  [SerializeField]
  private List<Transform> _ButtonPosList = new List<Transform>();

  [SerializeField]
  private Transform _ButtonListRoot = null;

  [SerializeField]
  private Transform _ObjectRoot = null;

  [SerializeField]
  private List<UILabel> _TextList = new List<UILabel>();

  [SerializeField]
  private GameObject _AlphaMask = null;

  private Vector3 prev_obj_pos_ = Vector3.zero;

  [SerializeField]
  private Vector2 window_scale_ = new Vector2(900f, 550f);
  /// <summary>
  /// Set to true again after every close, so an Open overload without a mask argument shows the
  /// mask.
  /// </summary>
  private bool is_alpha_mask_ = true;

  private bool is_open_ = false;

  private Transform prev_obj_root_ = null;
  private UISprite back_ground_sprite_ = null;

  private int prev_layer_ = 0;

  /// <summary>
  /// Buttons for the pending or open window; set to null after close, and the close callback is
  /// looked up here by button type.
  /// </summary>
  private List<KeyValuePair<ButtonType, EventDelegate.Callback>> temp_button_list_ = new List<KeyValuePair<ButtonType, EventDelegate.Callback>>();
  private string temp_title_ = null;
  private string temp_body_ = null;
  private Transform temp_root_ = null;

  private List<EventDelegate> button_event_list_ = new List<EventDelegate>();

  /// <summary>
  /// Button type that the back key presses; set once the window has opened and set back to Close on
  /// close.
  /// </summary>
  private ButtonType backkey_type_ = ButtonType.Close;

  public bool IsOpen
  {
    get { return is_open_; }
  }

  public bool IsAlphaMask
  {
    set { is_alpha_mask_ = value; }
  }

  //フォントサイズ指定
  public void FontSize(int size)
  {
    // Index 1 is the body label; the size returns to DEFAULT_FONT_SIZE on close.
    _TextList[1].fontSize = size;
  }

  public void FontColor(Color in_color)
  {
    _TextList[1].color = in_color;
  }

  #region オーバーロード

  /// <summary>
  /// Every overload does nothing while a window is open; any field it does not set keeps the value
  /// left by the previous close (null text or root, default scale).
  /// </summary>
  public void Open(string title, string body, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list)
  {
    if (is_open_) { return; }
    temp_title_ = title;
    temp_body_ = body;
    temp_button_list_ = button_list;
    OpenWindow();
  }
  public void Open(string title, string body, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask)
  {
    if (is_open_) { return; }
    temp_title_ = title;
    temp_body_ = body;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    OpenWindow();
  }
  public void Open(string title, string body, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
  {
    if (is_open_) { return; }
    temp_title_ = title;
    temp_body_ = body;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    window_scale_ = w_scale;
    OpenWindow();
  }
  public void Open(string title, Transform root, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list)
  {
    if (is_open_) { return; }
    temp_title_ = title;
    temp_root_ = root;
    temp_button_list_ = button_list;
    OpenWindow();
  }
  public void Open(string title, Transform root, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask)
  {
    if (is_open_) { return; }
    temp_title_ = title;
    temp_root_ = root;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    OpenWindow();
  }
  public void Open(string title, Transform root, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
  {
    if (is_open_) { return; }
    temp_title_ = title;
    temp_root_ = root;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    window_scale_ = w_scale;
    OpenWindow();
  }
  public void Open(string body, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list)
  {
    if (is_open_) { return; }
    temp_body_ = body;
    temp_button_list_ = button_list;
    OpenWindow();
  }
  public void Open(string body, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask)
  {
    if (is_open_) { return; }
    temp_body_ = body;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    OpenWindow();
  }
  public void Open(string body, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
  {
    if (is_open_) { return; }
    temp_body_ = body;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    window_scale_ = w_scale;
    OpenWindow();
  }
  public void Open(Transform root, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list)
  {
    if (is_open_) { return; }
    temp_root_ = root;
    temp_button_list_ = button_list;
    OpenWindow();
  }
  public void Open(Transform root, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask)
  {
    if (is_open_) { return; }
    temp_root_ = root;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    OpenWindow();
  }
  public void Open(Transform root, List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_list, bool mask, Vector2 w_scale)
  {
    if (is_open_) { return; }
    temp_root_ = root;
    temp_button_list_ = button_list;
    is_alpha_mask_ = mask;
    window_scale_ = w_scale;
    OpenWindow();
  }

  /// <summary>
  /// Closes as if Cancel were pressed, running the Cancel callback if one was given.
  /// </summary>
  public void CancelClose()
  {
    OnCloseEv(ButtonType.Cancel);
  }

  #endregion

  /// <summary>
  /// Input stays off from here until the slide-in tween ends: 0.2 s wait, 0.02 s delay and 0.25 s
  /// move, about 0.47 s in total.
  /// </summary>
  private void OpenWindow()
  {
    if (is_open_) { return; }
    is_open_ = true;
    GameSystem.instance.input_service.isInputEnable = false;

    StartCoroutine(InitializeCoroutine(() =>
    {
      _Root.SetActive(true);
      LeanTween.value(_Root, OnAlphaValue, 0f, 1f, 0.25f);
      var window_obj = LeanTween.move(_Root, Vector3.zero, 0.25f).setDelay(0.02f).setEase(LeanTweenType.easeInOutQuad);
      window_obj.onComplete = () =>
      {
        GameSystem.instance.input_service.isInputEnable = true;
        // Back key is bound only after the window has fully arrived, so it cannot close the window
        // halfway through opening.
        SetBackKey();
      };
    }));
  }

  /// <summary>
  /// ボタンの生成
  /// </summary>
  private void CreateButton()
  {
    // A null or empty list falls through to a single Close button at the top right.
    if (temp_button_list_ != null && temp_button_list_.Count > 0)
    {
      _ButtonPosList.ForEach(c =>
      {
        // Puts every slot 90 units above the window's bottom edge; for example a height of 550
        // gives y = -(275 - 90) = -185.
        c.localPosition = new Vector3(c.localPosition.x, (back_ground_sprite_.localSize.y / 2f - 90f) * -1f, 0f);
      });
      // With more than three buttons, the slots are already moved but no button is shown.
      if (3 < temp_button_list_.Count) { Debug.LogWarning("共通ウィンドウのボタンは3つ以上は設定できません。"); return; }

      // Find returns a default pair whose Key is OK when nothing matches, so this test holds only
      // when a Close entry exists; in that case only the top-right Close button is shown and the
      // other entries get no button.
      var data = temp_button_list_.Find(c => c.Key == ButtonType.Close);
      if (data.Key == ButtonType.Close)
      {
        CreateButtonParts("RightUp", ButtonType.Close);
      }
      else
      {
        switch (temp_button_list_.Count)
        {
          case 1:
            CreateButtonParts("Center", temp_button_list_[0].Key);
            break;

          // With two buttons the first goes Right and the second Left; with three they go Right,
          // Center, Left.
          case 2:
            for (int i = 0; i < temp_button_list_.Count; i++)
            {
              if (i == 0)
              {
                CreateButtonParts("Right", temp_button_list_[i].Key);
              }
              else
              {
                CreateButtonParts("Left", temp_button_list_[i].Key);
              }
            }
            break;

          case 3:
            for (int i = 0; i < temp_button_list_.Count; i++)
            {
              if (i == 0)
              {
                CreateButtonParts("Right", temp_button_list_[i].Key);
              }
              else if (i == 1)
              {
                CreateButtonParts("Center", temp_button_list_[i].Key);
              }
              else
              {
                CreateButtonParts("Left", temp_button_list_[i].Key);
              }
            }
            break;
        }
      }
    }
    else
    {
      CreateButtonParts("RightUp", ButtonType.Close);
    }
  }

  private void SetBackKey()
  {
    bool result = false;
    // Rules: no buttons or any Close gives Close; one button gives that button; several with a
    // Cancel give Cancel. Any other set, such as OK plus Shop, clears the back key.
    if (temp_button_list_ == null || temp_button_list_.Count == 0 || temp_button_list_.FindIndex(a => a.Key == ButtonType.Close) != -1)
    {
      backkey_type_ = ButtonType.Close;
      result = true;
    }
    else if (temp_button_list_.Count == 1)
    {
      backkey_type_ = temp_button_list_[0].Key;
      result = true;
    }
    else if (1 < temp_button_list_.Count)
    {
      if (temp_button_list_.FindIndex(a => a.Key == ButtonType.Cancel) != -1)
      {
        backkey_type_ = ButtonType.Cancel;
        result = true;
      }
    }

    if (result)
    {
      GameSystem.instance.android_backkey.SetEvent(OnBackKey);
    }
    else
    {
      GameSystem.instance.android_backkey.Reset();
    }
  }

  /// <summary>
  /// Buttons are matched by GameObject name to the enum name, and slots by transform name such as
  /// "Right" or "RightUp".
  /// </summary>
  private void CreateButtonParts(string button_pos_name, ButtonType button_type)
  {
    var button_obj = _ButtonList.Find(d => d.name == button_type.ToString());
    button_obj.transform.SetParent(_ButtonPosList.Find(e => e.name == button_pos_name));
    button_obj.transform.localPosition = Vector3.zero;
    button_obj.transform.localScale = Vector3.one;
    button_obj.gameObject.SetActive(true);
  }

  private void Awake()
  {
    // Makes one EventDelegate per button type that calls OnCloseEv with that type as its argument.
    var button_types = System.Enum.GetValues(typeof(ButtonType));
    button_event_list_.Capacity = button_types.Length;

    for (int i = 0; i < button_types.Length; i++)
    {
      var type = (ButtonType)button_types.GetValue(i);
      var ev = new EventDelegate(this, "OnCloseEv");
      ev.parameters[0] = new EventDelegate.Parameter(type);
      // Index equals the enum value because the values run 0 to 3 in declaration order, so lookups
      // by (int)type hit the right delegate.
      button_event_list_.Insert((int)type, ev);
    }
  }

  private void OnEnable()
  {
    var button_types = System.Enum.GetValues(typeof(ButtonType));
    button_event_list_.Capacity = button_types.Length;

    for (int i = 0; i < button_types.Length; i++)
    {
      var type = (ButtonType)button_types.GetValue(i);

      var list_obj = _ButtonList.Find(d => d.name == type.ToString());
      // Attaches the same delegate instances made in Awake, which Unity runs first, so OnDisable
      // can remove exactly these.
      list_obj.onClick.Add(button_event_list_[(int)type]);
    }
  }

  private void OnDisable()
  {
    var button_types = System.Enum.GetValues(typeof(ButtonType));
    button_event_list_.Capacity = button_types.Length;

    for (int i = 0; i < button_types.Length; i++)
    {
      var type = (ButtonType)button_types.GetValue(i);

      var list_obj = _ButtonList.Find(d => d.name == type.ToString());
      list_obj.onClick.Remove(button_event_list_[(int)type]);
    }
  }

  private void AthorSettings()
  {
    _UIPanel.depth = PanelDepth;
    // Content panel is drawn 10 depth units above the window panel, for example 1110 over 1100.
    _ObjectRoot.GetComponent<UIPanel>().depth = PanelDepth + 10;
    _Root.GetComponent<UISprite>().SetDimensions((int)window_scale_.x, (int)window_scale_.y);
    // Dims what lies behind only when a mask was requested.
    _AlphaMask.SetActive(is_alpha_mask_);
  }

  /// <summary>
  /// Unbinds the back key first so it cannot close the window a second time during the exit
  /// animation.
  /// </summary>
  private void OnCloseEv(ButtonType type)
  {
    GameSystem.instance.android_backkey.Reset();
    switch (type)
    {
      case ButtonType.Cancel:
      case ButtonType.Close:
        GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
        break;

      case ButtonType.OK:
      case ButtonType.Shop:
        GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
        break;
    }
    backkey_type_ = ButtonType.Close;

    // Moves every button back under the list root and hides it, so the next CreateButton starts
    // from no visible buttons.
    _ButtonList.ForEach(d =>
    {
      d.transform.SetParent(_ButtonListRoot);
      d.gameObject.SetActive(false);
    });

    LeanTween.value(_Root, OnAlphaValue, 1f, 0f, 0.1f);

    // Scale is set back to one by InitializeCoroutine on the next open.
    var move_obj_ = LeanTween.scale(_Root, new Vector3(2.5f, 2.5f, 1f), 0.25f);

    move_obj_.onComplete = () =>
    {
      is_alpha_mask_ = true;
      _AlphaMask.SetActive(false);
      _Root.SetActive(false);

      if (temp_root_ != null)
      {
        // Puts the hosted content back under its old parent with its old position and layer, then
        // hides it.
        temp_root_.gameObject.layer = prev_layer_;
        NGUITools.SetChildLayer(temp_root_, prev_layer_);
        temp_root_.SetParent(prev_obj_root_);
        temp_root_.localPosition = prev_obj_pos_;
        temp_root_.localScale = Vector3.one;
        temp_root_.gameObject.SetActive(false);
      }

      _TextList[0].text = string.Empty;
      _TextList[1].text = string.Empty;
      _TextList[1].fontSize = DEFAULT_FONT_SIZE;

      EventDelegate.Callback ev = null;
      if (temp_button_list_ != null)
      {
        // A type with no entry gives a default pair whose Value is null, so no callback runs.
        ev = temp_button_list_.Find(c => c.Key == type).Value;
        temp_button_list_.Clear();
      }
      temp_button_list_ = null;
      temp_body_ = null;
      temp_title_ = null;
      temp_root_ = null;
      window_scale_ = new Vector2(900f, 550f);

      // Cleared before the callback, so the callback may open a new popup at once.
      is_open_ = false;

      if (ev != null)
      {
        ev();
      }
    };
  }

  /// <summary>
  /// Tween callback that fades the window background; back_ground_sprite_ is set at the start of
  /// InitializeCoroutine.
  /// </summary>
  private void OnAlphaValue(float val)
  {
    back_ground_sprite_.alpha = val;
  }

  /// <summary>
  /// ウィンドウの初期化
  /// </summary>
  private IEnumerator InitializeCoroutine(Action end_ev = null)
  {
    back_ground_sprite_ = _Root.GetComponent<UISprite>();
    AthorSettings();
    CreateButton();

    // Labels are activated only when given text; on close their text is emptied.
    if (!string.IsNullOrEmpty(temp_title_) && 0 < temp_title_.Length)
    {
      _TextList[0].text = temp_title_;
      _TextList[0].gameObject.SetActive(true);
    }
    if (!string.IsNullOrEmpty(temp_body_) && 0 < temp_body_.Length)
    {
      _TextList[1].text = temp_body_;
      _TextList[1].gameObject.SetActive(true);
    }

    if (temp_root_ != null)
    {
      // Saves the content's parent, position and layer so the close path can restore them.
      prev_obj_root_ = temp_root_.parent;
      prev_obj_pos_ = temp_root_.localPosition;
      temp_root_.SetParent(_ObjectRoot);

      prev_layer_ = temp_root_.gameObject.layer;
      // Moves the content and all its children onto the "System" layer for as long as it is shown.
      temp_root_.gameObject.layer = LayerMask.NameToLayer("System");
      NGUITools.SetChildLayer(temp_root_, LayerMask.NameToLayer("System"));

      temp_root_.localPosition = Vector3.zero;
      temp_root_.localScale = Vector3.one;
      temp_root_.gameObject.SetActive(true);
    }

    // Starts the window 500 units up; OpenWindow's callback then tweens it down to the centre.
    _Root.transform.localPosition = new Vector3(0f, 500f, 0f);
    _Root.transform.localScale = Vector3.one;

    yield return new WaitForSeconds(0.2f);
    if (end_ev != null)
    {
      end_ev();
    }
  }

  /// <summary>
  /// Bound by SetBackKey; presses whichever button type it chose.
  /// </summary>
  private void OnBackKey()
  {
    OnCloseEv(backkey_type_);
  }
}
