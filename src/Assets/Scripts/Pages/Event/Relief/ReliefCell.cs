/*
 * Fills one row of the relief-request list from a BattlesHelpList entry: requester name, boss
 * level, armor as text and as a slider fraction of maxArmor, a raid point value chosen by isFirst,
 * and the time left until endTime. Clicking the row hands the stored entry to main_ctrl, which
 * ReliefMainCtrl sets on the prefab.
 */
using System;
using UnityEngine;

#pragma warning disable 0108
public class ReliefCell : BaseItem {
	
	public ReliefMainCtrl main_ctrl;

	[SerializeField] private UILabel time_label;
	[SerializeField] private UILabel raid_point_label;
	[SerializeField] private UILabel name_label;
	[SerializeField] private UILabel level_label;
	[SerializeField] private UILabel hp_label;

	[SerializeField] private UISlider slider;

	private WebClient.Struct.BattlesHelpList data;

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
		if(!(in_item is WebClient.Struct.BattlesHelpList))
		{
			Debug.LogError("in_item not BattlesHelpList type : " + in_item.GetType());
			return;
		}
		data = in_item as WebClient.Struct.BattlesHelpList;

		name_label.text = data.userName + "からの救援要請";
		level_label.text = data.bossLv.ToString();
		hp_label.text = data.armor.ToString();
		raid_point_label.text = data.isFirst != 0 ? "0" : "1";

		DateTime limit = new DateTime();
		// An endTime that does not parse leaves time_label as it was; with 2 hours 5 minutes left
		// the label reads "02:05".
		if(DateTime.TryParse(data.endTime, out limit))
		{
			if(limit < DateTime.Now)
			{
				time_label.text = "00:00";
			}
			else
			{
				TimeSpan span = limit - DateTime.Now;
				time_label.text = string.Format("{0:D2}:{1:D2}", span.Hours, span.Minutes);
			}
		}

		slider.Set((float)data.armor / (float)data.maxArmor, true);
	}


	public void OnCellClick()
	{
		main_ctrl.OnCellClik(data);
	}
}
