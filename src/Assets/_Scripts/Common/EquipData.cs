/*
 * Holds one equipment item as plain fields: id, type, rarity, level, stat bonuses, range type and
 * the weapon, body and head model file names.
 */
using UnityEngine;

public class EquipData
{
    public int equip_id_ = 0;
    public int type_ = 0;
    public int rarity_ = 0;
    public int lv_ = 0;
    public int atk_ = 0;
    public int hp_ = 0;
    public int spd_ = 0;
    public int range_type_ = 0;
    public string model_weapon_file_name_ = string.Empty;
    public string model_body_file_name_ = string.Empty;
    public string model_head_file_name_ = string.Empty;
}
