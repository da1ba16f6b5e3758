/*
 * Holds one character's id, name, level, stats, arts name and gauge values, usage flags, equipment
 * and model name as plain public fields; cheer_id_list_ starts with the twelve values 0 to 11.
 */
using UnityEngine;

public class CharacterData
{
    public const int MAX_METEO_ARTS_VAL_ = 100;
    public int character_id_ = 0;
    public string name_ = string.Empty;
    public int lv_ = 0;
    public int hp_ = 0;
    public int atk_ = 0 ;
    public int spd_ = 0;
    public string arts_name_ = string.Empty;
    public int current_meteo_arts_val_ = 0;
    public int max_meteo_arts_val_ = 0;
    public int is_use_meteo_arts_ = 0;
    public int is_use_character_ = 0 ;
    public int[] cheer_id_list_ =
    {
        0,1,2,3,4,5,6,7,8,9,10,11
    };


    public EquipData weapon_data_;
    public string model_name_ = string.Empty;
    public EquipData costume_data_;
}
