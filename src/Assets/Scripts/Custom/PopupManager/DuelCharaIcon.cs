/*
 * Fills a weapon icon from master weapon data: the character image, a rarity frame and a range
 * marker chosen by weapon type. An unknown weapon id falls back to master entry 1. Each sprite is
 * applied only when the common weapon icon table returns an atlas for its name.
 */
using UnityEngine;

//摸擬戦_共通アイコン
public class DuelCharaIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite weapon_range;

    [SerializeField]
    private UISprite chara_icon;

    [SerializeField]
    private UISprite rarity_frame;

    public void SettingIcon(int weapon_id)
    {
        var weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[weapon_id];
        /// テストデータがあっても表示できるように仮.
        // 登録されていなかったら1のデータを参照.
        if(weapon_master == null)
        {
            weapon_master = GameSystem.instance.master_data_service.masterCharacterWeapons[1];
        }
   
        // NOTE：キャラクターIDを1減らしたものをファイル名に使っているので1減らしている.
        // 01_01 => weapon_chr_00
        int character_id = weapon_master.characterId - 1; // ファイル名用に1引く.
        // For example, characterId 12 gives weapon_chr_11.
        string file_name = "weapon_chr_" + character_id.ToString("D2");
        SetItemSprite(chara_icon, file_name);

        // 武器のレアリティ.
        int rarity = weapon_master.rarity;
        SetItemSprite(rarity_frame, WeaponRarity(rarity));

        // 種類によってアイコンを変える.
        string range_in_file_name = string.Empty;

        // Bow maps to the long-range marker, Spear to middle, and every other type to short.
        if (weapon_master.weaponType == (int)EquipmentData.WeaponType.Bow)
        {
            range_in_file_name = "weapon_range_long";
        }
        else if (weapon_master.weaponType == (int)EquipmentData.WeaponType.Spear)
        {
            range_in_file_name = "weapon_range_middle";
        }
        else
        {
            range_in_file_name = "weapon_range_short";
        }

        SetItemSprite(weapon_range, range_in_file_name);
        
    }

    private void SetItemSprite(UISprite sprite, string sprite_name)
    {
        var atlas = GameSystem.instance.common_icon.weapon_icon[sprite_name];
 
        // When no atlas is found, the sprite keeps its previous image and active state.
        if (atlas != null)
        {
            sprite.atlas = atlas;
            sprite.spriteName = sprite_name;
            sprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// レアリティ名前取得.
    /// </summary>
    private string WeaponRarity(int in_rarity)
    {
        switch ((RarityType)in_rarity)
        {
            case RarityType.N_:
                return "weapon_frame_n";
            case RarityType.R_:
                return "weapon_frame_r";
            case RarityType.HR_:
                return "weapon_frame_hr";
            case RarityType.SR_:
                return "weapon_frame_sr";
            case RarityType.SSR_:
                return "weapon_frame_ssr";
        }
 
        // Values outside 0 to 4 log a warning and fall back to the N frame.
        Debug.LogWarning("レアリティが存在しなかった: " + in_rarity);

        return "weapon_frame_n";
    }

    private enum RarityType
    {
        N_ = 0,
        R_ = 1,
        HR_ = 2,
        SR_ = 3,
        SSR_ =4
    }
}
