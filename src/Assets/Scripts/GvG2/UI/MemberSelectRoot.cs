/*
 * Lists enemy guild members in a scrollable grid, using a pool of MemberItem rows. Set returns all
 * pooled rows, then spawns and fills one row per enemy, and row clicks are passed up through
 * on_item_click. It also exposes its buttons and creates the opponent confirmation popup on first
 * access.
 */
using Battle;
using UnityEngine;

namespace GvG2.UI {
  public class MemberSelectRoot : MonoBehaviour {
    [SerializeField] UIScrollView scroll_view_;
    [SerializeField] UIGrid grid_;
    [SerializeField] GameObject item_prefab_;
    [SerializeField] UIEventTrigger organization_button_;
    [SerializeField] UIEventTrigger deck_select_button_;
    [SerializeField] DeckSelectButton deck_select_button_component_;
    [SerializeField] GameObject opponent_confirmation_popup_prefab_;

    ObjectPool<MemberItem> item_pool_;
    OpponentConfirmationPopup opponent_confirmation_popup_;
    public event System.Action<WebClient.API.eventGvgGetEnemyListResponse.EnemyData> on_item_click;

    public UIEventTrigger organization_button { get { return organization_button_; } }
    public UIEventTrigger deck_select_button { get { return deck_select_button_; } }
    public DeckSelectButton deck_select_button_component { get { return deck_select_button_component_;} }
    public OpponentConfirmationPopup opponent_confirmation_popup {
      get {
        // Created under this object the first time it is needed, then reused on every later
        // access.
        if (opponent_confirmation_popup_ == null) {
          var popup_go = Instantiate<GameObject>(opponent_confirmation_popup_prefab_);
          popup_go.name = opponent_confirmation_popup_prefab_.name;
          popup_go.transform.SetParent(transform, false);

          opponent_confirmation_popup_ = popup_go.GetComponent<OpponentConfirmationPopup>();
        }
        return opponent_confirmation_popup_;
      }
    }

    public void Set(WebClient.API.eventGvgGetEnemyListResponse.EnemyData[] enemy_data) {
      Clear();

      InitializeItemPool();

      for (int i = 0; i < enemy_data.Length; ++i) {
        var item = item_pool_.Spawn();
        // Each spawned row moves to the end, so the rows' sibling order follows the order of
        // enemy_data.
        item.transform.SetAsLastSibling();
        item.Set(enemy_data[i]);
      }

      Reposition();
    }

    public void Clear() {
      if (item_pool_ != null) {
        item_pool_.DespawnAll();
      }
    }

    public void Reposition() {
      grid_.Reposition();

      // パネルがあるか
      if (scroll_view_.panel != null) {
        // Enabled for the reset, then left enabled only when the rows overflow the view
        // vertically, so short lists do not scroll.
        scroll_view_.enabled = true;
        scroll_view_.ResetPosition();
        scroll_view_.enabled = scroll_view_.shouldMoveVertically;
      }
    }

    void InitializeItemPool() {
      // Built once; later Set calls reuse the same pool.
      if (item_pool_ != null) { return; }

      Transform grid_trans = grid_.transform;
      // The factory wires each new row a single time, so reused rows keep their click and drag
      // hookups without being subscribed twice.
      item_pool_ = ComponentPoolObject<MemberItem>.CreateObjectPool<MemberItem>(() => {
        var go = Instantiate<GameObject>(item_prefab_);
        go.name = item_prefab_.name;
        go.transform.SetParent(grid_trans, false);

        var item = go.GetComponent<MemberItem>();
        item.on_click += OnItemClick;
        item.drag_scroll_view.scrollView = scroll_view_;

        return item;
      });
    }

    #region Callback Function
    void OnItemClick(WebClient.API.eventGvgGetEnemyListResponse.EnemyData data) {
      if (on_item_click != null) {
        on_item_click(data);
      }
    }
    #endregion
  }
}
