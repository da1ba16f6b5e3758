/*
 * Writes a team's attack and HP, converted with ToString, and an already formatted team power
 * string into three labels.
 */
using UnityEngine;

namespace TeamEdit{
public class TeamParameter : MonoBehaviour
{
    [SerializeField]
    UILabel hp_;

    [SerializeField]
    UILabel atk_;

    [SerializeField]
    UILabel team_power_;

    public void setTeamData(int in_atk, int in_hp, string in_team_power)
    {
        hp_.text = in_hp.ToString ();
        atk_.text = in_atk.ToString ();
        team_power_.text = in_team_power;
    }
}
}
