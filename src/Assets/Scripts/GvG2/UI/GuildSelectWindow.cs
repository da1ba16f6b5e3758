/*
 * Shows a scrollable list of the guilds taking part in an event and lets the player pick one. Open
 * builds one GuildSelectWindowItem row per master guild entry and wires the OK button and the
 * Android back key to the same handler. Close tears both down, destroys the rows and raises
 * on_close. A row click goes through OnItemClick into SetCurrentItem, which keeps guild_id_ in
 * step with the highlighted row, and the chosen id stays readable after the window closes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GvG2.UI {
  public class GuildSelectWindow : MonoBehaviour {
    [SerializeField] UIScrollView scroll_view_;
    [SerializeField] GameObject scroll_ber_;
    [SerializeField] UIGrid grid_;
    [SerializeField] GameObject item_prefab_;
    [SerializeField] UIEventTrigger ok_trigger_;

    /// <summary>
    /// Null while the window is closed; DestroyItems uses it as the sign that rows exist.
    /// </summary>
    List<GuildSelectWindowItem> items_;
    GuildSelectWindowItem current_item_;
    /// <summary>
    /// Zero means no guild is chosen, and neither the OK button nor the back key will close the
    /// window while it is zero.
    /// </summary>
    int guild_id_;

    public event System.Action on_close;

    public int guild_id {
      get { return guild_id_; }
      set { SetGuildID(value); }
    }

    bool is_open_ = false;
    public bool is_open {
      get { return is_open_; }
    }

    public void Open(int event_id) {
      if (is_open_) { return; }
      is_open_ = true;

      // Cleared on each open, so every opening starts with nothing selected.
      guild_id_ = 0;

      var guild_data = GameSystem.instance.master_data_service.masterEventGuilds.GetEventGuilds(event_id);
      gameObject.SetActive(true);
      CreateItems(guild_data);
      scroll_view_.ResetPosition();
      // The scroll view and its bar are active only when the rows overflow the view vertically.
      var should_move_vertically = scroll_view_.shouldMoveVertically;
      scroll_view_.enabled = should_move_vertically;
      scroll_ber_.SetActive(should_move_vertically);

      EventDelegate.Add(ok_trigger_.onClick, OnOkButtonClick);

      // The back key calls the same handler as OK, so it also cannot close the window until a
      // guild is chosen.
      GameSystem.instance.android_backkey.Reset();
      GameSystem.instance.android_backkey.SetEvent(OnOkButtonClick);
    }

    public void Close() {
      if (!is_open_) { return; }

      gameObject.SetActive(false);
      EventDelegate.Remove(ok_trigger_.onClick, OnOkButtonClick);
      GameSystem.instance.android_backkey.Reset();

      DestroyItems();

      is_open_ = false;

      // Raised after is_open_ is cleared, so a listener sees the window as closed and can still
      // read guild_id, which Close leaves as it was.
      if (on_close != null) {
        on_close();
      }
    }

    void CreateItems(MasterEventGuildData[] guild_data) {
      DestroyItems();

      var icon_atlas_data = GameSystem.instance.common_icon.item_icon;

      items_ = new List<GuildSelectWindowItem>();
      Transform grid_trans = grid_.transform;
      for (int i = 0; i < guild_data.Length; ++i) {
        MasterEventGuildData data = guild_data[i];
        GameObject go = Instantiate<GameObject>(item_prefab_);
        go.name = data.guildName;
        go.transform.SetParent(grid_trans, false);
        go.SetActive(true);

        GuildSelectWindowItem item = go.GetComponent<GuildSelectWindowItem>();
        item.drag_scroll_view.scrollView = scroll_view_;
        item.SetData(data, icon_atlas_data);
        item.SetSelected(false);
        item.on_click += OnItemClick;
        items_.Add(item);
      }
      grid_.Reposition();
    }

    void DestroyItems() {
      if (items_ != null) {
        // Destroys every child of the grid, not only the rows tracked in items_.
        foreach (Transform t in grid_.transform) {
          Destroy(t.gameObject);
        }

        items_ = null;
      }
      current_item_ = null;
    }

    void SetGuildID(int guild_id) {
      if (guild_id_ != guild_id) {
        // An id with no matching row leaves the selection as it was.
        var item = items_.Find((a) => { return a.id == guild_id; });
        if (item != null) {
          SetCurrentItem(item);
        }
      }
    }

    void SetCurrentItem(GuildSelectWindowItem item) {
      if (current_item_ != item) {
        if (current_item_ != null) {
          current_item_.SetSelected(false);
        }

        current_item_ = item;
        if (current_item_ != null) {
          // Selecting also disables the row's collider, so clicking the current row again has no
          // effect.
          current_item_.SetSelected(true);
          guild_id_ = current_item_.id;

        } else {
          guild_id_ = 0;
        }
      }
    }

    #region Callback Function
    void OnOkButtonClick() {
      if (guild_id_ != 0) {
        Close();
      }
    }
    void OnItemClick(GuildSelectWindowItem item) {
      SetCurrentItem(item);
    }
    #endregion
  }
}
