/*
 * Builds a vertical list of tabs from registered name and action pairs, and runs a tab's action
 * when it is pressed. TabSetting stores each entry and maps a caller-chosen id to the entry's
 * position. CreateTab then makes one TabItem for each entry not yet built and wires its click to
 * OnTab with that position. OnTab ignores a press while tabs are disabled, on the tab that is
 * already open, or on a position marked inactive; otherwise it opens that tab and runs its action.
 * Release destroys the tabs and clears every registration so the list can be built again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タブの生成と切り替え
/// tab_setting_list_ に名前と押された時の処理を登録してから CreateTab で並べる
/// </summary>
public class TabController : MonoBehaviour
{
	public enum TabType
	{
		Vertical,
	}

	[SerializeField]
	private TabItem tab_prefab_;
	[SerializeField]
	private UIGrid grid_;

	public List<KeyValuePair<string, Action>> tab_setting_list_ = new List<KeyValuePair<string, Action>>();

	private List<TabItem> tab_list_ = new List<TabItem>();
	private bool is_enable_ = true;
	// TabSetting の番号と並びの位置
	private Dictionary<int, int> tab_id_list_ = new Dictionary<int, int>();
	private HashSet<int> inactive_tab_list_ = new HashSet<int>();

	/// <summary>
	/// 番号を付けてタブを登録する(InitializeOpenTab と SetTabActive はその番号で呼ぶ)
	/// </summary>
	public void TabSetting(int in_id, string in_name, Action in_action)
	{
		// The id maps to the position the entry is about to take. For example, if two entries
		// already exist, the new id maps to 2.
		tab_id_list_[in_id] = tab_setting_list_.Count;
		tab_setting_list_.Add(new KeyValuePair<string, Action>(in_name, in_action));
	}

	/// <summary>
	/// タブを押せるかどうか
	/// </summary>
	public void SetTabActive(int in_id, bool in_active)
	{
		int index = TabIndex(in_id);
		if (in_active)
		{
			inactive_tab_list_.Remove(index);
		}
		else
		{
			inactive_tab_list_.Add(index);
		}
	}

	private int TabIndex(int in_id)
	{
		int index;
		// Entries added straight to tab_setting_list_ have no id mapping, so an unknown id is used
		// as the position itself.
		return tab_id_list_.TryGetValue(in_id, out index) ? index : in_id;
	}

	/// <summary>
	/// 登録されたタブを並べる
	/// </summary>
	public void CreateTab(TabType in_type, int in_depth)
	{
		grid_.arrangement = UIGrid.Arrangement.Vertical;
		// Starting at tab_list_.Count builds only entries added since the last call. With 2 tabs
		// built and 3 settings, only Tab2 is made.
		for (int i = tab_list_.Count; i < tab_setting_list_.Count; ++i)
		{
			// A copy is taken because a for-loop variable is shared, so every click lambda would
			// otherwise see the final value of i.
			int index = i;
			TabItem tab = Instantiate(tab_prefab_);
			tab.name = "Tab" + i;
			tab.transform.SetParent(grid_.transform, false);
			tab.gameObject.SetActive(true);
			tab.Initialize(tab_setting_list_[i].Key, in_depth, () => OnTab(index));
			// Every new tab starts closed; InitializeOpenTab picks which one looks open.
			tab.Close();
			tab_list_.Add(tab);
		}
		grid_.Reposition();
	}

	/// <summary>
	/// 指定のタブを開いた見た目にする(処理は呼ばない)
	/// </summary>
	public void InitializeOpenTab(int in_index = 0)
	{
		OpenTab(TabIndex(in_index));
	}

	private void OpenTab(int in_index)
	{
		for (int i = 0; i < tab_list_.Count; ++i)
		{
			if (i == in_index)
			{
				tab_list_[i].Open();
			}
			else
			{
				tab_list_[i].Close();
			}
		}
	}

	public T GetTabComponent<T>(int in_index) where T : Component
	{
		return tab_list_[in_index].GetComponent<T>();
	}

	public void EnableTabs(bool in_enable)
	{
		is_enable_ = in_enable;
	}

	public void Release()
	{
		foreach (TabItem tab in tab_list_)
		{
			if (tab != null)
			{
				Destroy(tab.gameObject);
			}
		}
		tab_list_.Clear();
		tab_setting_list_.Clear();
		tab_id_list_.Clear();
		inactive_tab_list_.Clear();
	}

	private void OnTab(int in_index)
	{
		// The open-tab check stops the action from running again when the current tab is pressed
		// twice.
		if (!is_enable_ || tab_list_[in_index].IsOpen || inactive_tab_list_.Contains(in_index))
		{
			return;
		}
		OpenTab(in_index);
		tab_setting_list_[in_index].Value();
	}
}
