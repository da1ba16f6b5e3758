/*
 * Data and view for one festa reward row. DuelFestaRewardData carries the title, reward id,
 * condition bounds and clear flag. DuelFestaRewardCell, a fixed 850 by 130 item, shows the
 * condition as a rank range or a required score and lays out up to five reward icons, reusing
 * icons it made for earlier rows.
 */
using System.Collections.Generic;
using Master;
using UnityEngine;

/// <summary>
/// 決闘祭の報酬一件(ランキング報酬は順位の範囲、スコア報酬は必要スコア)
/// </summary>
public class DuelFestaRewardData
{
	public RankingDefine.Remuneration_Type type_;
	public string title_;
	public int reward_id_;
	/// <summary>
	/// ランキング報酬は上の順位、スコア報酬は段階
	/// </summary>
	public int top_;
	/// <summary>
	/// ランキング報酬は下の順位、スコア報酬は必要スコア
	/// </summary>
	public int bottom_;
	public bool is_clear_;

	public DuelFestaRewardData(RankingDefine.Remuneration_Type in_type, string in_title, int in_reward_id, int in_top, int in_bottom, bool in_is_clear)
	{
		type_ = in_type;
		title_ = in_title;
		reward_id_ = in_reward_id;
		top_ = in_top;
		bottom_ = in_bottom;
		is_clear_ = in_is_clear;
	}
}

/// <summary>
/// 決闘祭の報酬セル
/// </summary>
public class DuelFestaRewardCell : BaseItem
{
	private const int kRewardCount = 5;

	[SerializeField]
	private UILabel title_label;
	[SerializeField]
	private UILabel condition_label;
	[SerializeField]
	private GameObject clear_icon;
	[SerializeField]
	private Common.ItemIcon reward_item_prefab;
	[SerializeField]
	private Transform reward_item_transform;

	private List<Common.ItemIcon> reward_items = new List<Common.ItemIcon>();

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
		DuelFestaRewardData data = in_item as DuelFestaRewardData;
		if (data == null)
		{
			Debug.LogError("in_item not DuelFestaRewardData type : " + in_item);
			return;
		}
		title_label.text = data.title_;
		if (data.type_ == RankingDefine.Remuneration_Type.Rank)
		{
			// Rank rewards with top 1 and bottom 1 show "1位"; top 4 and bottom 10 show "4位～10位".
			condition_label.text = data.top_ == data.bottom_ ? string.Format("{0}位", data.top_) : string.Format("{0}位～{1}位", data.top_, data.bottom_);
		}
		else
		{
			// Score rewards show only bottom_, the required score, followed by P.
			condition_label.text = string.Format("{0}P", data.bottom_);
		}
		clear_icon.SetActive(data.is_clear_);

		// When the list from masterRewards for reward_id_ is null, the loop below shows no icons.
		List<MasterRewardData> reward_list = GameSystem.instance.master_data_service.masterRewards[data.reward_id_];
		// All icons are hidden first, so a row with fewer rewards than the row shown before keeps
		// no stale icons.
		for (int i = 0; i < reward_items.Count; ++i)
		{
			reward_items[i].gameObject.SetActive(false);
		}
		// Icons are created only when missing and placed 95 units apart, so the third (i 2) sits
		// at x 190. No more than kRewardCount icons are shown.
		for (int i = 0; reward_list != null && i < reward_list.Count && i < kRewardCount; ++i)
		{
			if (i >= reward_items.Count)
			{
				Common.ItemIcon icon = Instantiate(reward_item_prefab);
				icon.transform.SetParent(reward_item_transform, false);
				icon.transform.localPosition = new Vector3(95f * i, 0f, 0f);
				reward_items.Add(icon);
			}
			reward_items[i].gameObject.SetActive(true);
			reward_items[i].chanageIcon((Common.ItemIcon.ItemCategory)reward_list[i].type, reward_list[i].itemId);
			reward_items[i].setShadow(false);
		}
	}
}
