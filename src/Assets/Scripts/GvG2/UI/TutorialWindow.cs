/*
 * Pages through tutorial entries in a centering scroll view with a row of page icons. Open
 * activates the window, and Initialize builds the pages and icons from contents_ on the first
 * opening, then returns to the first page. The page changes through SetPage, used by the arrow
 * buttons, or through OnCenter when a drag settles on a page. Both paths go through SetPageIndex,
 * which updates the title, the icon colors and which arrows are shown.
 */
using UnityEngine;

namespace GvG2.UI {
  public class TutorialWindow : MonoBehaviour {
    [System.Serializable]
    public class Content {
      public string title_;
      [TextArea]
      public string body_;
    }

    [SerializeField] Content[] contents_;
    [SerializeField] UILabel title_;
    [SerializeField] UIScrollView scroll_view_;
    [SerializeField] UICenterOnChild center_on_child_;
    [SerializeField] UIGrid grid_;
    [SerializeField] GameObject item_prefab_;
    [SerializeField] UIGrid page_icon_grid_;
    [SerializeField] GameObject page_icon_prefab_;
    [SerializeField] UIEventTrigger left_button_;
    [SerializeField] UIEventTrigger right_button_;
    [SerializeField] UIEventTrigger close_button_;

    TutorialWindowItem[] items_;
    UISprite[] page_icons_;
    /// <summary>
    /// Starts at zero and survives closing, so SetPageIndex can always reset the previous icon.
    /// </summary>
    int current_page_index_;

    public event System.Action on_close;

    public bool is_open {
      get { return gameObject.activeSelf; }
    }

    public void Open() {
      gameObject.SetActive(true);
      Initialize();
    }

    public void Close() {
      if (is_open) {
        gameObject.SetActive(false);

        if (on_close != null) {
          on_close();
        }
      }
    }

    public void SetPage(int index) {
      // Out-of-range requests are clamped. With 3 pages, -1 becomes 0 and 5 becomes 2, so pressing
      // past either end does nothing.
      index = Mathf.Clamp(index, 0, contents_.Length - 1);

      if (current_page_index_ != index) {
        SetPageIndex(index);
        center_on_child_.CenterOn(items_[current_page_index_].transform);
      }
    }

    #region Private Functions
    void Initialize() {
      CreateItems();
      CreatePageIcons();

      scroll_view_.ResetPosition();
      // Returns to the first page on every open, because the page index persists between openings.
      SetPageIndex(0);
      center_on_child_.Recenter();
      // If the view has a SpringPanel, the view is shifted by the distance to the spring's target,
      // so it jumps to where the spring would settle.
      var spring_panel = scroll_view_.GetComponent<SpringPanel>();
      if (spring_panel != null) {
        scroll_view_.MoveRelative(spring_panel.target - scroll_view_.transform.localPosition);
      }
    }

    void CreateItems() {
      // Pages are built once and reused on later openings.
      if (items_ != null) { return; }

      var grid_trans = grid_.transform;
      items_ = new TutorialWindowItem[contents_.Length];
      for (int i = 0; i < items_.Length; ++i) {
        GameObject go = Instantiate<GameObject>(item_prefab_);
        go.name = item_prefab_.name + i;
        go.transform.SetParent(grid_trans, false);
        go.SetActive(true);

        var item = go.GetComponent<TutorialWindowItem>();
        item.index = i;
        item.SetText(contents_[i].body_);
        items_[i] = item;
      }
      grid_.Reposition();
    }

    void CreatePageIcons() {
      if (page_icons_ != null) { return; }

      var grid_trans = page_icon_grid_.transform;
      page_icons_ = new UISprite[contents_.Length];
      for (int i = 0; i < page_icons_.Length; ++i) {
        GameObject go = Instantiate<GameObject>(page_icon_prefab_);
        go.name = page_icon_prefab_.name + i;
        go.transform.SetParent(grid_trans, false);
        go.SetActive(true);

        page_icons_[i] = go.GetComponent<UISprite>();
      }

      var pos = grid_trans.localPosition;
      // Shifts the icon row left by half its span so it is centered. For example, five icons with
      // a 40-unit cell start at -80.
      pos.x = -page_icon_grid_.cellWidth * (page_icons_.Length - 1) * 0.5f;
      grid_trans.localPosition = pos;
    }

    void SetPageIndex(int index) {
      var before_index = current_page_index_;
      current_page_index_ = index;
      title_.text = contents_[current_page_index_].title_;

      // ページカウンタ設定
      page_icons_[before_index].color = Color.white;
      // The previous icon is reset first, so when the index is unchanged the icon still ends up
      // yellow.
      page_icons_[current_page_index_].color = Color.yellow;

      // ボタン設定
      left_button_.gameObject.SetActive(current_page_index_ > 0);
      // Each arrow is hidden at its own end of the page range.
      right_button_.gameObject.SetActive(current_page_index_ < contents_.Length - 1);
    }
    #endregion

    #region Unity Functions
    void Start() {
      center_on_child_.onCenter += OnCenter;
      EventDelegate.Add(left_button_.onClick, OnLeftButton);
      EventDelegate.Add(right_button_.onClick, OnRightButton);
      EventDelegate.Add(close_button_.onClick, OnCloseButton);
    }
    #endregion

    #region Callback Function
    /// <summary>
    /// Runs when dragging settles on a page, and updates the index without centering again.
    /// </summary>
    void OnCenter(GameObject center_obj) {
      var item = center_obj.GetComponent<TutorialWindowItem>();
      SetPageIndex(item.index);
    }

    void OnLeftButton() {
      SetPage(current_page_index_ - 1);
    }
    void OnRightButton() {
      SetPage(current_page_index_ + 1);
    }
    void OnCloseButton() {
      if (is_open) {
        GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
        Close();
      }
    }
    #endregion
  }
}
