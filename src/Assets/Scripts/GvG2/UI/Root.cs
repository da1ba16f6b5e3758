/*
 * Central lookup for the main GvG2 screen. It holds the inspector-assigned references to the
 * background, the navigation buttons, the windows and the area and member select roots, and
 * exposes each one through a read-only property so other code can reach them but not replace them.
 */
using UnityEngine;

namespace GvG2.UI {
  public class Root : MonoBehaviour {
    /// <summary>
    /// Assigned in the inspector; nothing in this class creates or changes these references at
    /// runtime.
    /// </summary>
    [SerializeField] UITexture background_;
    [SerializeField] UIEventTrigger home_button_;
    [SerializeField] UIEventTrigger back_button_;
    [SerializeField] TutorialWindow tutorial_window_;
    [SerializeField] GuildSelectWindow guild_select_window_;
    [SerializeField] GameObject user_information_object_;
    [SerializeField] UserParameterWindow user_parameter_window_;
    [SerializeField] WeaponWindow weapon_window_;
    [SerializeField] AreaSelectRoot area_select_root_;
    [SerializeField] MemberSelectRoot member_select_root_;

    public UITexture background { get { return background_; } }
    public UIEventTrigger home_button { get { return home_button_; } }
    public UIEventTrigger back_button { get { return back_button_; } }
    public TutorialWindow tutorial_window { get { return tutorial_window_; } }
    public GuildSelectWindow guild_select_window { get { return guild_select_window_; } }
    public GameObject user_information_object { get { return user_information_object_; } }
    public UserParameterWindow user_parameter_window { get { return user_parameter_window_; } }
    public WeaponWindow weapon_window { get { return weapon_window_; } }
    public AreaSelectRoot area_select_root { get { return area_select_root_; } }
    public MemberSelectRoot member_select_root { get { return member_select_root_; } }
  }
}
