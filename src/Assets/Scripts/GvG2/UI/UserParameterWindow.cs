/*
 * Shows the player's guild rank, level, attack and defense from a guild list response, or only
 * attack and defense from a deck.
 */
using UnityEngine;

namespace GvG2.UI {
  public class UserParameterWindow : MonoBehaviour {
    [SerializeField] UILabel in_team_rank_label_;
    [SerializeField] UILabel level_label_;
    [SerializeField] UILabel attack_label_;
    [SerializeField] UILabel defense_label_;

    public void SetParameter(WebClient.API.eventGvgGetGuildListResponse.UserData data) {
      string rank_text = "-";
      // A rank of zero or below is shown as a dash.
      if (data.rank > 0) {
        rank_text = data.rank.ToString();
      }
      in_team_rank_label_.text = rank_text + "位";
      level_label_.text = data.userLevel.ToString();
      attack_label_.text = data.attack.ToString();
      defense_label_.text = data.defense.ToString();
    }

    /// <summary>
    /// Rank and level keep whatever the other overload last set.
    /// </summary>
    public void SetParameter(DeckInformation deck_information) {
      attack_label_.text = deck_information.attack.ToString();
      defense_label_.text = deck_information.defence.ToString();
    }
  }
}
