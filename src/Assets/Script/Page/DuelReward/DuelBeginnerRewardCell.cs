/*
 * Renders one beginner reward row in a scroll view: the grade, up to five reward icons with
 * counts, and whether the player has passed, is at, or has not reached that grade. Icons are
 * created lazily and kept across ShowItem calls. Each call therefore first hides every slot and
 * resets the colour and transform, then fills the slots the reward list needs.
 */
using UnityEngine;
using System.Collections.Generic;
using Master;

public class DuelBeginnerRewardCell : BaseItem {

	[SerializeField]
	private UISprite back_ground;
	[SerializeField]
	private UILabel grade_label;
	[SerializeField]
	private UILabel[] item_count_label;
	[SerializeField]
	private UISprite[] item_count_flame;
	[SerializeField]
	private UISprite achievement_icon;
	[SerializeField]
	private UISprite player_icon;
	[SerializeField]
	private Common.ItemIcon reward_item_prefab = null;
	[SerializeField]
	private Transform reward_item_transform = null;

	/// <summary>
	/// The slot count matches kRewardCount; item_count_flame and item_count_label need at least
	/// this many entries, since the reset loop indexes them up to reward_items.Length.
	/// </summary>
	private Common.ItemIcon[] reward_items = new Common.ItemIcon[5];

	private const int kRewardCount = 5;
	[SerializeField]
	private Color clear_color = Color.white;
	[SerializeField]
	private Color init_color = Color.white;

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
		var item = "in_item not DummyBeginnerRewardDate type : " + in_item.GetType();
		if (!(in_item is MasterDuelBeginnerRewardData)) {
			Debug.LogError(item);
			return;
		}
		var myData = in_item as MasterDuelBeginnerRewardData;
		player_icon.gameObject.SetActive(false);
		achievement_icon.gameObject.SetActive(false);
		back_ground.color = init_color;
		for (int i = 0; i < reward_items.Length; i ++) {
			item_count_flame[i].gameObject.SetActive(false);
			item_count_label[i].gameObject.SetActive(false);
			if (null != reward_items[i]){
				reward_items[i].gameObject.SetActive(false);
			}
		}
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;

		// Rewards come from masterRewards keyed by the row's rewardItemId; entries past the fifth
		// are logged as errors and dropped.
		List<MasterRewardData> reward_list = GameSystem.instance.master_data_service.masterRewards[myData.rewardItemId];
		grade_label.text = DuelDataManager.Instance.NowClassRank(1, myData.duelClassRank);
		for (int i = 0; i < reward_list.Count; i++) {
			if (i >= kRewardCount){
				Debug.LogError("Reward Item Type Over");
				break;
			}
			if (null == reward_items[i]){
				reward_items[i] = GameObject.Instantiate(reward_item_prefab);
				Transform rwiTrans = reward_items[i].transform;
				rwiTrans.SetParent(reward_item_transform, false);
				// Slots sit 95 units apart at half scale, so slot 2 is at x = 190.
				rwiTrans.localPosition = new Vector3(95f * i, -1.5f, 0f);
				rwiTrans.localScale = new Vector3(0.5f, 0.5f, 1f);
			}
			reward_items[i].gameObject.SetActive(true);
			// Type 10 rewards take their icon id from masterItems under the key itemId_type; for
			// example, item 7 looks up "7_10".
			if (reward_list[i].type == 10) {
				var key = reward_list[i].itemId.ToString() + "_" + reward_list[i].type;
				var stampData = GameSystem.instance.master_data_service.masterItems[key];
				reward_items[i].chanageIcon((Common.ItemIcon.ItemCategory)(reward_list[i].type), stampData.itemId);
			}else{
				reward_items[i].chanageIcon((Common.ItemIcon.ItemCategory)(reward_list[i].type), reward_list[i].itemId);
			}
			reward_items[i].setShadow(false);
			// The count frame and label show only for a positive cnt, though the text is set
			// either way.
			item_count_flame[i].gameObject.SetActive(reward_list[i].cnt > 0);
			item_count_label[i].gameObject.SetActive(reward_list[i].cnt > 0);
			item_count_label[i].text = "×" + reward_list[i].cnt.ToString();
		}

		// A Master-class player sees every row as achieved. Otherwise, with duelClassRank 3, row 2
		// is achieved, row 3 gets the player icon and row 4 stays plain.
		if (DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master) {
			achievement_icon.gameObject.SetActive(true);
			back_ground.color = clear_color;
		}else if (DuelDataManager.Instance.duel_data.duelClassRank > myData.duelClassRank){
			achievement_icon.gameObject.SetActive(true);
			back_ground.color = clear_color;
		}else if (DuelDataManager.Instance.duel_data.duelClassRank == myData.duelClassRank){
			player_icon.gameObject.SetActive(true);
			back_ground.color = init_color;
		}
	}
}
