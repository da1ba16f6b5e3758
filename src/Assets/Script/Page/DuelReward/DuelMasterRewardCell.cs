/*
 * Renders one master reward row: its grade, the rank needed, the effect value formatted into
 * reward_title, and a player marker when the player is Master class with the same duelClassRank.
 */
using UnityEngine;

public class DuelMasterRewardCell : BaseItem {

	[SerializeField]
	private UILabel grade_label;
	[SerializeField]
	private UILabel achievement_ranking_label;
	[SerializeField]
	private UILabel reward_effect_label;
	[SerializeField]
	private UISprite player_icon;

	/// <summary>
	/// Format string; {0} receives rewardValue.
	/// </summary>
	private readonly string reward_title = "連携確率{0}%アップ";

	public override int GetWidth()
	{
		return 850;
	}

	public override int GetHeight()
	{
		return 130;
	}

	public override void ShowItem(object in_item)
	{
		var item = "in_item not MasterDuelRewardEffectData type : " + in_item.GetType();
		if (!(in_item is MasterDuelRewardEffectData)) {
			Debug.LogError(item);
			return;
		}
		player_icon.gameObject.SetActive(false);
		var myData = in_item as MasterDuelRewardEffectData;

		grade_label.text = DuelDataManager.Instance.NowClassRank(2, myData.duelClassRank);
		// Rows with duelClassRank 8 show dashes instead of a target rank; other rows show
		// targetRank followed by the rank suffix.
		if (myData.duelClassRank == 8){
			achievement_ranking_label.text = "---";
		}else{
			achievement_ranking_label.text = myData.targetRank.ToString() + "位以内";
		}
		reward_effect_label.text = string.Format(reward_title, myData.rewardValue);
		var isPlayerMy = (
			DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master &&
			DuelDataManager.Instance.duel_data.duelClassRank == myData.duelClassRank);
		if (isPlayerMy){
			player_icon.gameObject.SetActive(true);
		}
	}
}
