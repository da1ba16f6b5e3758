/// <summary>
/// Groups team edit constants: an EquipMode enum for weapon or costume, edit type ids, range ids
/// and special-effect kinds, with TEAM_EDIT_SOLO set apart at 99.
/// </summary>
public class TeamEditDefine
{
    public enum EquipMode
    {
        Weapon,
        Costume,
    }

    public const int TEAM_EDIT_DUAL = 0;
    public const int TEAM_EDIT_PHOENIX = 1;
    public const int TEAM_EDIT_GRIPS = 2;
    public const int TEAM_EDIT_EVENT = 3;
    public const int TEAM_EDIT_SOLO = 99;

    public const int SHORT_RANGE = 0;
    public const int MID_RANGE = 1;
    public const int LONG_RANGE = 2;

    public const int WEAPON_SP_EFFECT = 0;
    public const int COSTUME_SP_EFFECT = 1;
}
