/*
 * Shows the user's score, the next score-reward threshold and the points still needed. The
 * thresholds come from the master score rewards for the response's masterRewardId.
 */
using UnityEngine;
using System.Linq;

public class DuelFestaRewardScoreTopUI : MonoBehaviour {
	[SerializeField]
	private UILabel user_score_label;
	[SerializeField]
	private UILabel next_score_label;
	[SerializeField]
	private UILabel target_point_label;

	public void SetParameter(RankingDatas.ScoreRewardId score_data) {
		var reward_data = GameSystem.instance.master_data_service.masterEventScoreRewards[score_data.rewardData.masterRewardId];
		string burature_point = "-";
		string reword_hint = "-";
		// Takes the first tier in list order whose limitValue exceeds userScore. For example, with
		// tiers 100, 300, 600 and a score of 350, it shows 600 and "あと 250P". When no tier is
		// higher, both texts stay "-".
		if(reward_data.Find(x => x.limitValue > score_data.userScore) != null && reward_data.First(x => x.limitValue > score_data.userScore) != null) { 
			burature_point = reward_data.First(x => x.limitValue > score_data.userScore).limitValue.ToString();
			reword_hint = (reward_data.First(x => x.limitValue > score_data.userScore).limitValue - score_data.userScore).ToString();
		}
		this.user_score_label.text = score_data.userScore.ToString();
		this.next_score_label.text = burature_point;
		this.target_point_label.text = "(あと " + reword_hint + "P)";
	}
}
