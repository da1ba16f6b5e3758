/*
 * Fills the ranking header with the user's rank and points. It then shows either a top-tier badge
 * or the next rank and its border point.
 */
using UnityEngine;
using WebClient.API;

public class DuelFestaRewardRankingTopUI : MonoBehaviour {
	[SerializeField]
	private UILabel ranking_label;
	[SerializeField]
	private UILabel score_label;
	[SerializeField]
	private GameObject next_ranking_area;
	[SerializeField]
	private GameObject top_rank_label_obj;
	[SerializeField]
	private UILabel next_ranking_label;
	[SerializeField]
	private UILabel next_score_label;

	public void SetParameter(eventDuelRewardsRespons data) {
		// A userRank of 0 means unranked and is shown as "-位".
		string rank_text = "-位";
		if(data.userRank != 0) { 
			rank_text = string.Format("{0}位", data.userRank);
		}
		this.ranking_label.text = rank_text;
		this.score_label.text = string.Format("{0}P", data.userPoint);

		// Looks up the tier that starts at rank 1; if there is none, the next-rank area and badge
		// are left as they were.
		var rank_data = data.rewardData.Find(f => f.topRank == 1);
		if(rank_data != null) {
			// If the top tier covers ranks 1–10, rank 7 shows the badge. Rank 12 or 0 shows
			// nextRank and borderPoint instead.
			if(data.userRank != 0 && rank_data.bottomRank >= data.userRank) {
				this.next_ranking_area.SetActive(false);
				this.top_rank_label_obj.SetActive(true);
			}
			else {
				this.next_ranking_area.SetActive(true);
				this.top_rank_label_obj.SetActive(false);
				this.next_ranking_label.text = string.Format("{0}位", data.nextRank);
				this.next_score_label.text = string.Format("{0}P", data.borderPoint);
			}
		}
	}
}
