/// <summary>
/// Carries edit type, equipment character id, untyped parameter and scene name, defaulting to
/// HomeMenu.
/// </summary>
public class TeamEditSetting
{
    public int edit_type_;
    public int equipment_character_id_;
    public object parameter_ = null;
    public SceneName scene_name_ = SceneName.HomeMenu;
}
