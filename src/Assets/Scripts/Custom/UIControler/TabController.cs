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

	/// <summary>
	/// 登録されたタブを並べる
	/// </summary>
	public void CreateTab(TabType in_type, int in_depth)
	{
		grid_.arrangement = UIGrid.Arrangement.Vertical;
		for (int i = tab_list_.Count; i < tab_setting_list_.Count; ++i)
		{
			int index = i;
			TabItem tab = Instantiate(tab_prefab_);
			tab.name = "Tab" + i;
			tab.transform.SetParent(grid_.transform, false);
			tab.gameObject.SetActive(true);
			tab.Initialize(tab_setting_list_[i].Key, in_depth, () => OnTab(index));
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
	}

	private void OnTab(int in_index)
	{
		if (!is_enable_ || tab_list_[in_index].IsOpen)
		{
			return;
		}
		InitializeOpenTab(in_index);
		tab_setting_list_[in_index].Value();
	}
}
