/*
 * Displays one enemy guild member as a pooled row. Set can run many times on the same instance, so
 * each call rewrites every label, the weapon icon, the defeated marker, the grade badge and the
 * collider from the given data. The data is kept so that a click can hand the same EnemyData back
 * through on_click.
 */
using UnityEngine;

namespace GvG2.UI {
  public class MemberItem : ComponentPoolObject<MemberItem> {
    [SerializeField] UILabel name_label_;
    [SerializeField] UILabel level_label_;
    [SerializeField] UILabel title_name_label_;
    [SerializeField] UILabel attack_label_;
    [SerializeField] UILabel defense_label_;
    [SerializeField] GameObject item_icon_prefab_;
    [SerializeField] Transform item_icon_parent_;
    [SerializeField] GameObject defeated_;
    [SerializeField] UISprite grade_sprite_;
    [SerializeField] string grade_member_sprite_name_;
    [SerializeField] string grade_sub_leader_sprite_name_;
    [SerializeField] string grade_leader_sprite_name_;
    [SerializeField] UIEventTrigger trigger_;
    [SerializeField] BoxCollider trigger_collider_;
    [SerializeField] UIDragScrollView drag_scroll_view_;

    Common.ItemIcon item_icon_;
    WebClient.API.eventGvgGetEnemyListResponse.EnemyData data_;

    public event System.Action<WebClient.API.eventGvgGetEnemyListResponse.EnemyData> on_click;

    public UIDragScrollView drag_scroll_view { get { return drag_scroll_view_; } }

    public void Set(WebClient.API.eventGvgGetEnemyListResponse.EnemyData data) {
      data_ = data;

      name_label_.text = data_.userName;
      level_label_.text = data.userLevel.ToString();

      // A title id missing from the master data leaves the title label empty instead of keeping
      // text from an earlier Set.
      var title_data = GameSystem.instance.master_data_service.masterUserTitle[data.userTitleId];
      string text = string.Empty;
      if (title_data != null) {
        text = title_data.userTitleBody;
      }
      title_name_label_.text = text;
      attack_label_.text = data_.attack.ToString();
      defense_label_.text = data_.defense.ToString();

      // The icon is instantiated on first use and reused by later Set calls on this row.
      if (item_icon_ == null) {
        GameObject icon_go = Instantiate<GameObject>(item_icon_prefab_);
        icon_go.name = item_icon_prefab_.name;
        icon_go.transform.SetParent(item_icon_parent_, false);
        item_icon_ = icon_go.GetComponent<Common.ItemIcon>();
        item_icon_.setShadow(false);
      }
      WebClient.API.eventGvgGetEnemyListResponse.EnemyData.WeaponData target_weapon = null;
      // A weapons array with one entry shows that entry, and one with two or more entries shows
      // weapons[1]. When the array is null or empty, the single weapon field is used instead.
      if (data.weapons != null && data.weapons.Length > 0) {
        target_weapon = data.weapons[data.weapons.Length <= 1 ? 0 : 1];
      } else {
        target_weapon = data.weapon;
      }
      if (target_weapon != null) {
        item_icon_.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, target_weapon.id, target_weapon.level, target_weapon.evolution, 0, 0);
      }


      defeated_.SetActive(data_.killed != 0);

      // Regular members show no badge; only the other grades get a sprite.
      if (data.grade != WebClient.API.eventGvgGetEnemyListResponse.Grade.kMember) {
        grade_sprite_.gameObject.SetActive(true);
        grade_sprite_.spriteName = GetGradeSpriteName(data.grade);
        grade_sprite_.MakePixelPerfect();
      } else {
        grade_sprite_.gameObject.SetActive(false);
      }

      // Defeated members get the marker and lose their collider, so they cannot be clicked.
      trigger_collider_.enabled = (data_.killed == 0);
    }

    string GetGradeSpriteName(WebClient.API.eventGvgGetEnemyListResponse.Grade grade) {
      // Any grade other than sub leader or leader falls back to the member sprite.
      string result = grade_member_sprite_name_;

      switch (grade) {
        case WebClient.API.eventGvgGetEnemyListResponse.Grade.kSubLeader:
          result = grade_sub_leader_sprite_name_;
          break;
        case WebClient.API.eventGvgGetEnemyListResponse.Grade.kLeader:
          result = grade_leader_sprite_name_;
          break;
      }
      return result;
    }

    #region Unity Functions
    void Start() {
      EventDelegate.Add(trigger_.onClick, OnClick);
    }
    #endregion

    #region Callback Function
    /// <summary>
    /// Passes on the data from the most recent Set.
    /// </summary>
    void OnClick() {
      if (on_click != null) {
        on_click(data_);
      }
    }
    #endregion
  }
}
