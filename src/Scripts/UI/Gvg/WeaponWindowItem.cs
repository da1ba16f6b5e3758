/*
 * Shows one weapon entry. On first use it instantiates an ItemIcon under item_icon_root_ and keeps
 * it for later calls. It sets the range sprite from the weapon's master type and updates the icon
 * with the weapon's id, level and evolution. Then it hides the icon's own "Icon" and "Range"
 * children.
 */
using UnityEngine;

namespace GvG2.UI
{
    /// <summary>
    /// 武器ウインドウの武器１つのコンポーネント
    /// </summary>
    public class WeaponWindowItem : MonoBehaviour
    {
        /// <summary>
        /// 射程アイコンのスプライト
        /// </summary>
        [SerializeField]
        private UISprite range_icon_;

        /// <summary>
        /// 射程アイコンのスプライト名リスト
        /// </summary>
        [SerializeField]
        private string[] range_icon_sprite_names_;

        /// <summary>
        /// アイテムアイコンのプレハブ
        /// </summary>
        [SerializeField]
        private Common.ItemIcon item_icon_prefab_;

        /// <summary>
        /// Parent for the ItemIcon instantiated in Initialize.
        /// </summary>
        [SerializeField]
        private Transform item_icon_root_;

        /// <summary>
        /// 武器のアイコン
        /// </summary>
        private Common.ItemIcon item_icon_;

        /// <summary>
        /// 武器のアイコンのスプライトオブジェクト
        /// </summary>
        private GameObject item_icon_icon_;

        /// <summary>
        /// 武器のアイコンの射程オブジェクト
        /// </summary>
        private GameObject item_icon_range_;

        /// <summary>
        /// 武器のデータを設定する
        /// </summary>
        /// <param name="weapon_data">武器のデータ</param>
        public void SetWeaponData(WebClient.API.eventGvgGetGuildListResponse.UserData.WeaponData weapon_data)
        {
            // Must run first so that item_icon_ and the two child references exist.
            Initialize();

            // 射程アイコンの切り替え
            MasterCharacterWeaponsData wp_data = GameSystem.instance.master_data_service.masterCharacterWeapons[weapon_data.id];
            // When the master data has no entry, the range sprite keeps its previous name.
            // weaponType indexes range_icon_sprite_names_, so the array must cover every type
            // value.
            if (wp_data != null)
            {
                range_icon_.spriteName = range_icon_sprite_names_[wp_data.weaponType];
            }

            // 味方のアイテムアイコンの切り替え
            item_icon_.chanageIcon(Common.ItemIcon.ItemCategory.Weapon, weapon_data.id, weapon_data.level, weapon_data.evolution, 0, 0);

            // 不要なオブジェクトを非表示にする
            item_icon_icon_.SetActive(false);
            // Both children are hidden after chanageIcon on every call, so this overrides whatever
            // state chanageIcon leaves them in.
            item_icon_range_.SetActive(false);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            // The icon is created only once per item, and later calls reuse it.
            if (item_icon_ == null)
            {
                var ally_icon_ins = Instantiate(item_icon_prefab_);
                ally_icon_ins.name = item_icon_prefab_.name;
                ally_icon_ins.transform.SetParent(item_icon_root_, false);

                item_icon_ = ally_icon_ins.GetComponent<Common.ItemIcon>();
                item_icon_.setShadow(false);

                // Transform.Find with a plain name searches only direct children, so the prefab
                // needs "Icon" and "Range" directly under its root, otherwise .gameObject throws.
                item_icon_icon_ = item_icon_.transform.Find("Icon").gameObject;
                item_icon_range_ = item_icon_.transform.Find("Range").gameObject;
            }
        }
    }
}
