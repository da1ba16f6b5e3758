/*
 * Generic carousel base. createBannerList records the item count, enables the scroll view once the
 * count reaches allow_scroll_count_, and creates page indicators. While enabled and not being
 * dragged, Update auto-advances every update_time_ seconds. _nextItem and _prevItem wrap the
 * index, and subclasses move the view and react through _updateCenterItem, which Awake attaches to
 * onFinished. _initBannerController must be called after the child items exist.
 */
using UnityEngine;
using UnityEngine.Serialization;
using WebClient.API;

using System.Collections.Generic;
using Common;

/// <summary>
/// バナーリストの生成とページリストの処理
/// </summary>
public class BannerControllerBase<T> : MenuUIBase where T : class
{
    /// <summary>
    /// ページリスト
    /// </summary>
    [SerializeField]
    protected PageListControl page_list_control_ = default(PageListControl);

    /// <summary>
    /// スクロール
    /// </summary>
    [SerializeField]
    protected UICenterOnChild center_on_child_ = default(UICenterOnChild);

    /// <summary>
    /// スクロールビュー
    /// </summary>
    [FormerlySerializedAs("scroll_view_")]
    [SerializeField]
    protected UIScrollView scroll_view_ = default(UIScrollView);

    /// <summary>
    /// スクロール時のタイマー更新間隔
    /// </summary>
    [SerializeField]
    private float update_time_ = 5f;

    /// <summary>
    /// スクロールラップ処理
    /// </summary>
    [SerializeField]
    private UIWrapContent wrap_content_ = default(UIWrapContent);

    /// <summary>
    /// クリックイベント
    /// </summary>
    protected EventDelegate on_click_event_ = default(EventDelegate);

    /// <summary>
    /// スクロール操作が可能なアイテム数
    /// </summary>
    [SerializeField]
    private int allow_scroll_count_ = 1;

    /// <summary>
    /// バナーリストの要素番号
    /// </summary>
    protected int current_index_;

    /// <summary>
    /// アイテム数
    /// </summary>
    private int item_count_;

    /// <summary> 経過時間 </summary>
    private float update_timer_ = 0;

    /// <summary>
    /// -1 marks that no banner has been handled yet, so the first centering always runs the
    /// subclass update, provided no real ID is -1.
    /// </summary>
    protected int view_info_id_ = -1;

    /// <summary>
    /// 更新のON/OFF
    /// </summary>
    private bool is_update_;

    #region パブリック関数

    /// <summary>
    /// バナーリストの更新の設定
    /// </summary>
    /// <param name="in_enabled"></param>
    public void enableUpdateBanner(bool in_enabled)
    {
        // With zero or one item, auto-advance stays off whatever is requested.
        is_update_ = (item_count_ <= 1) ? false : in_enabled;
    }

    /// <summary>
    /// バナーリストの生成
    /// </summary>
    /// <param name="in_item_list"></param>
    public virtual void createBannerList(List<T> in_item_list)
    {
        // The update flag is also cleared here, so enableUpdateBanner must be called again after
        // rebuilding the list.
        item_count_ = in_item_list.Count;

        is_update_ = false;

        // Scrolling stays disabled for an empty list or one with fewer items than
        // allow_scroll_count_. With the default of 1, any non-empty list scrolls.
        scroll_view_.enabled = false;

        // An empty list gets no page items.
        if (item_count_ == 0)
        {
            return;
        }

        if (item_count_ >= allow_scroll_count_)
        {
            scroll_view_.enabled = true;
        }

        if (page_list_control_ != null)
        {
            page_list_control_.createItem(item_count_);
        }
    }

    /// <summary>
    /// 次のアイテムへ
    /// </summary>
    public virtual void nextItem()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        _nextItem();
    }

    /// <summary>
    /// 前のアイテムへ
    /// </summary>
    public virtual void prevItem()
    {
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        _prevItem();
    }

    /// <summary>
    /// 中央にあるアイテム更新処理
    /// </summary>
    protected virtual void _updateCenterItem()
    {

    }

    /// <summary>
    /// アイテムを押した時
    /// </summary>
    protected virtual void _pushItem()
    {
        // While a popup is open, no sound plays and input is left enabled.
        if (GameSystem.instance.common_popup_window.IsOpen)
        {
            return;
        }

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        // Global input is turned off here and is not turned back on anywhere in this class.
        GameSystem.instance.input_service.isInputEnable = false;
    }

    #endregion

    #region ローカル関数

    /// <summary>
    /// 次のアイテムへ進める
    /// </summary>
    protected virtual void _nextItem()
    {
        // Clearing the timer means a manual step postpones the next auto-advance by a full
        // interval.
        update_timer_ = 0;

        current_index_++;

        // Two items give count 4, so the index runs 0,1,2,3,0. Three items give 0,1,2,0.
        int count = (item_count_ == 2) ? (item_count_ * 2) : item_count_;

        if (current_index_ > count - 1)
        {
            current_index_ = 0;
        }
    }

    protected virtual void _prevItem()
    {
        update_timer_ = 0;

        current_index_--;

        // Stepping back from 0 with two items goes to 3, matching the doubled range used in
        // _nextItem.
        int count = (item_count_ == 2) ? (item_count_ * 2) : item_count_;

        if (current_index_ < 0)
        {
            current_index_ = count - 1;
        }
    }

    protected void _initBannerController()
    {
        // Children are sorted and wrapped before recentering, so centering works on the arranged
        // layout.
        wrap_content_.SortBasedOnScrollMovement();
        wrap_content_.WrapContent();

        on_click_event_ = new EventDelegate();
        on_click_event_.target = this;
        // The delegate refers to the method by the name "_pushItem", so the string must match that
        // method's name.
        on_click_event_.methodName = "_pushItem";

        center_on_child_.Recenter();
    }

    private void Update()
    {
        if (is_update_ == false)
        {
            return;
        }

        // Dragging resets the timer, so auto-advance waits a full interval after the user lets go.
        if (scroll_view_.isDragging)
        {
            update_timer_ = 0f;
            return;
        }

        update_timer_ += Time.deltaTime;

        // Example: with update_time_ 5, the virtual _nextItem runs after 5 seconds of no dragging,
        // so a subclass override also recenters the view.
        if (update_timer_ >= update_time_)
        {
            _nextItem();
            update_timer_ = 0;
        }
    }

    #endregion

    private void Awake()
    {
        if (center_on_child_ != null)
        {
            // Hooking the virtual method means the subclass's _updateCenterItem runs after each
            // centering. It is skipped when no centering component is assigned.
            center_on_child_.onFinished = _updateCenterItem;
        }
    }

    private void OnDestroy()
    {
        if (on_click_event_ != null)
        {
            on_click_event_ = null;
        }
    }
}
