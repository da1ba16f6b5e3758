/*
 * ScriptableObject that holds quest state: break-quest data, an int list, and event, map and area
 * ids.
 */
using UnityEngine;
using WebClient.API;
using System.Collections.Generic;
using Quest;

/// <summary>
/// クエスト情報を保存しておくクラス
/// </summary>
public class QuestSaveDataObject : ScriptableObject {
	public questListRespons.breakQuestData break_data_;
	public List<int> epi_list_;
	public int event_id_;
	public int map_id_;
	public int area_id_;
}
