/*
 * One selectable guild row. SetData fills its emblem, name and guild id from a master entry,
 * SetSelected switches its frame color and whether it can be clicked, and clicks on its trigger
 * are passed on through on_click with the row itself as the argument.
 */
using UnityEngine;

namespace GvG2.UI {
  public class GuildSelectWindowItem : MonoBehaviour {
    [SerializeField] UISprite frame_;
    [SerializeField] Color not_selected_color_;
    [SerializeField] Color selected_color_;
    [SerializeField] UISprite icon_;
    [SerializeField] UILabel name_label_;
    [SerializeField] Collider collider_;
    [SerializeField] UIEventTrigger trigger_;
    [SerializeField] UIDragScrollView drag_scroll_view_;

    int id_;
    public event System.Action<GuildSelectWindowItem> on_click;

    public int id {
      get { return id_; }
    }

    public UIDragScrollView drag_scroll_view {
      get { return drag_scroll_view_; }
    }

    public void SetData(MasterEventGuildData guild_data, UIAtlasListData atlas) {
      // The atlas is looked up by the emblem name, so each icon can come from a different atlas in
      // the list.
      icon_.atlas = atlas[guild_data.emblemIcon];
      icon_.spriteName = guild_data.emblemIcon;
      icon_.MakePixelPerfect();

      name_label_.text = guild_data.guildName;

      id_ = guild_data.guildId;
    }

    public void SetSelected(bool selected) {
      frame_.color = selected ? selected_color_ : not_selected_color_;
      // A selected row ignores clicks until another row takes the selection.
      collider_.enabled = !selected;
    }

    #region Unity Functions
    void Start() {
      EventDelegate.Add(trigger_.onClick, OnClick);
    }
    #endregion

    #region Callback Function
    void OnClick() {
      if (on_click != null) {
        on_click(this);
      }
    }
    #endregion
  }
}
