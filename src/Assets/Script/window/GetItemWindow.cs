/*
 * Pop-up that shows one received item's icon, name and count and scales itself open and closed.
 * Initialize must run once before Set, since it creates the icon instance and gives the OK sprite
 * a click trigger and a 2D collider. Open and Close both go through StartStateCoroutine, which
 * cancels any running transition, reporting false to its callback, before starting a new one; a
 * transition that completes reports true. While the window is open, the Android back key is routed
 * to the OK handler, and four events mark the start and end of each transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetItemWindow : MonoBehaviour
{

  /// <summary>
  /// ステート.
  /// </summary>
  public enum State
  {
    kClose,    // 閉じてる.
    kOpening,  // 開き始め.
    kOpen,     // 開いてる.
    kClosing,  // 閉じ始め.
  };

  private bool initialzed_ = false;
  private State state_;
  private Action<bool> state_callback_; // 状態遷移コールバック.
  private Coroutine state_coroutine_; // ステート遷移コルーチン.
  /// <summary>
  /// Raised only around the deactivation at the end of CloseCoroutine, so OnDisable does not stop
  /// the transition and report false to its callback.
  /// </summary>
  private bool ignore_on_disable_;
  [SerializeField]
  private UILabel name_; // 詳細用.
  [SerializeField]
  private UILabel count_; // There are 1 .
  [SerializeField]
  private string count_format_; // There are {0}.
  [SerializeField]
  private UISprite ok_; // OK ボタン.

  [SerializeField]
  private Transform icon_root_; // アイコンのルート
  [SerializeField]
  private Transform item_icon_prefab_;  // アイコンプレハブ
  private Common.ItemIcon item_icon_;    // アイコン

  [SerializeField]
  private float animation_time_; //表示アニメの時間

  public State state
  {
    get { return state_; }
  }

  /// <summary>
  /// 初期化.
  /// </summary>
  public void Initialize()
  {
    // Repeat calls return here, so the trigger, collider and icon are added only once.
    if (initialzed_)
    {
      return;
    }
    initialzed_ = true;
    state_ = State.kClose;
    gameObject.SetActive(false);

    UIEventTrigger ok_trigger = ok_.gameObject.AddComponent<UIEventTrigger>();
    ok_trigger.onClick.Add(new EventDelegate(OnClickOk));
    // The collider copies the sprite's local center and size so clicks land on the visible button.
    BoxCollider2D ok_box = ok_.gameObject.AddComponent<BoxCollider2D>();
    ok_box.offset = ok_.localCenter;
    ok_box.size = ok_.localSize;

    // アイテムのアイコンを生成
    GameObject icon_obj = GameObject.Instantiate(item_icon_prefab_.gameObject);
    icon_obj.name = item_icon_prefab_.gameObject.name;
    icon_obj.transform.SetParent(icon_root_, false);
    item_icon_ = icon_obj.GetComponent<Common.ItemIcon>();
  }

  public void Set(Common.ItemIcon.ItemCategory category, int id, int count)
  {
    item_icon_.chanageIcon(category, id);

    // The master item key is the id and the numeric category joined by an underscore, e.g. id 105
    // in category 2 gives "105_2".
    string key = id.ToString() + "_" + ((int)category);
    MasterItemData mig = GameSystem.instance.master_data_service.masterItems[key];
    if (null != mig)
    {
      name_.text = mig.itemName;
    }
    count_.text = string.Format(count_format_, count.ToString());
  }

  /// <summary>
  /// 開く.
  /// </summary>
  public void Open()
  {
    Open(null);
  }

  /// <summary>
  /// 開く.
  /// </summary>
  /// <param name="callback">Callback.</param>
  public void Open(Action<bool> callback)
  {
    // From kClosing or kClose this proceeds; a close in progress is cut off, its callback gets
    // false, and the open animation restarts from scale 0.
    if (state_ == State.kOpen || state_ == State.kOpening)
    {
      return;
    }
    this.StartStateCoroutine(OpenCoroutine(), callback);
    if (this.on_open_ != null)
    {
      this.on_open_();
    }
  }

  /// <summary>
  /// 閉じる.
  /// </summary>
  public void Close()
  {
    this.Close(null);
  }

  /// <summary>
  /// 閉じる.
  /// </summary>
  /// <param name="callback">Callback.</param>
  public void Close(Action<bool> callback)
  {
    if (state_ == State.kClose || state_ == State.kClosing)
    {
      return;
    }
    // The back key handler is cleared as closing starts; OpenCoroutine registers it again only
    // after the open animation ends.
    GameSystem.instance.android_backkey.Reset();
    this.StartStateCoroutine(this.CloseCoroutine(), callback);
    if (this.on_close_ != null)
    {
      this.on_close_();
    }
  }

  private void OnDisable()
  {
    if (this.ignore_on_disable_)
    {
      return;
    }
    this.StopStateCoroutine(false);
  }

  private void StartStateCoroutine(IEnumerator enumerator, Action<bool> callback)
  {
    // Stopping first reports false to the previous callback before it is replaced.
    this.StopStateCoroutine(false);
    gameObject.SetActive(true);
    this.state_callback_ = callback;
    this.state_coroutine_ = this.StartCoroutine(enumerator);
  }

  /// <summary>
  /// finish is true only when a transition reaches its end, and false when it is interrupted by a
  /// new transition or OnDisable.
  /// </summary>
  private void StopStateCoroutine(bool finish)
  {
    if (null != this.state_coroutine_)
    {
      this.StopCoroutine(this.state_coroutine_);
      this.state_coroutine_ = null;
    }
    if (null != this.state_callback_)
    {
      this.state_callback_(finish);
      this.state_callback_ = null;
    }
  }

  private IEnumerator OpenCoroutine()
  {
    this.state_ = State.kOpening;
    // Scale grows linearly from 0 to 1; with animation_time_ of 0.2 s at 60 fps that is about 12
    // frames, and a time of 0 skips the loop and jumps to full size.
    for (float timer = 0f; timer < animation_time_; timer += Time.deltaTime)
    {
      this.transform.localScale = Vector3.one * (timer / animation_time_);
      yield return null;
    }
    this.transform.localScale = Vector3.one;

    this.state_ = State.kOpen;
    this.StopStateCoroutine(true);

    // The back key can close the window only once the open animation has finished.
    GameSystem.instance.android_backkey.SetEvent(OnBackKey);
    if (this.on_opened_ != null)
    {
      this.on_opened_();
    }
  }

  private IEnumerator CloseCoroutine()
  {
    this.state_ = State.kClosing;
    for (float timer = 0f; timer < animation_time_; timer += Time.deltaTime)
    {
      this.transform.localScale = Vector3.one * (1f - timer / animation_time_);
      yield return null;
    }

    this.transform.localScale = Vector3.zero;

    this.state_ = State.kClose;
    this.ignore_on_disable_ = true;
    gameObject.SetActive(false);
    this.ignore_on_disable_ = false;
    this.StopStateCoroutine(true);

    if (null != this.on_closed_)
    {
      this.on_closed_();
    }
  }

  /// <summary>
  /// OK ボタン押下.
  /// </summary>
  private void OnClickOk()
  {
    // Clicks during either animation, or while closed, are ignored.
    if (this.state_ != State.kOpen)
    {
      return;
    }
    this.Close();
  }

  /// <summary>
  /// 戻るボタン押下.
  /// </summary>
  private void OnBackKey()
  {
    this.OnClickOk();
  }

  /// <summary>
  /// オープンイベント.
  /// </summary>
  public event Action on_open
  {
    add { on_open_ += value; }
    remove { on_open_ -= value; }
  }
  private Action on_open_;

  /// <summary>
  /// オープン済みイベント.
  /// </summary>
  public event Action on_opened
  {
    add { on_opened_ += value; }
    remove { on_opened_ -= value; }
  }
  private Action on_opened_;

  /// <summary>
  /// クローズイベント.
  /// </summary>
  public event Action on_close
  {
    add { on_close_ += value; }
    remove { on_close_ -= value; }
  }
  private Action on_close_;

  /// <summary>
  /// クローズ済みイベント.
  /// </summary>
  public event Action on_closed
  {
    add { on_closed_ += value; }
    remove { on_closed_ -= value; }
  }
  private Action on_closed_;
}
