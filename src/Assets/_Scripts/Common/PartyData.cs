/*
 * Describes a party as a team name, five main slots and three support slots. The arrays are
 * created with null elements, so every slot must be assigned before code reads its fields.
 */
using UnityEngine;
using LitJson;

public class PartyData
{
    public string team_name_   = string.Empty;
    public MainTeam[] main_team_ = new MainTeam[5];
    public SupportTeam[] support_team_ = new SupportTeam[3];

    public class MainTeam
    {
        public int character_id_        = 0;
        public int skill_flag_   = 0;
        public int weapon_id_           = 0;
        public int costume_id_          = 0;
    }

    public class  SupportTeam
    {
        public int support_character_id_   = 0;
    }
}
