/*
 * Lays out one cell per data entry in a vertical column and reuses cells across refreshes. Missing
 * cells are created on demand, surplus ones are hidden, and the view returns to the top.
 * Initialize must set the prefab before any refresh needs a new cell.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BaseItem のセルをデータの数だけ縦に並べるスクロールビュー
/// 自身に UIScrollView と UIPanel を持ち、セルは自身の子に置く
/// </summary>
public class AssistanceScrollView : MonoBehaviour
{
	[SerializeField]
	private UIScrollBar scroll_bar_;

	private BaseItem prefab_;
	private List<BaseItem> cell_list_ = new List<BaseItem>();
	private int count_;

	public UIScrollBar GetScrollBar
	{
		get { return scroll_bar_; }
	}

	public UIScrollView GetScrollView
	{
		get { return GetComponent<UIScrollView>(); }
	}

	/// <summary>
	/// セルの元とデータを渡して並べる
	/// </summary>
	public void Initialize(BaseItem in_prefab, object[] in_data)
	{
		prefab_ = in_prefab;
		ReGenerationData(in_data);
	}

	/// <summary>
	/// データを差し替えて並べ直す
	/// </summary>
	public void ReGenerationData(object[] in_data)
	{
		count_ = in_data == null ? 0 : in_data.Length;
		for (int i = 0; i < count_; ++i)
		{
			if (i >= cell_list_.Count)
			{
				BaseItem cell = Instantiate(prefab_);
				cell.transform.SetParent(transform, false);
				cell_list_.Add(cell);
			}
			cell_list_[i].gameObject.SetActive(true);
			// Each cell sits its own height times its index below the top, so height 100 puts cell
			// 3 at y −300.
			cell_list_[i].transform.localPosition = new Vector3(0f, -cell_list_[i].GetHeight() * i, 0f);
			cell_list_[i].ShowItem(in_data[i]);
		}
		for (int i = count_; i < cell_list_.Count; ++i)
		{
			cell_list_[i].gameObject.SetActive(false);
		}
		MoveToTop();
	}

	/// <summary>
	/// 指定番号のセルが見えるところまでスクロールする
	/// </summary>
	public void MoveToTarget(int in_index)
	{
		if (GetScrollView != null && count_ > 1)
		{
			// The drag amount is the index over the last index, so index 2 of 5 cells gives 0.5.
			// With one cell or none, nothing scrolls.
			GetScrollView.SetDragAmount(0f, Mathf.Clamp01((float)in_index / (count_ - 1)), true);
		}
	}

	public void MoveToTop()
	{
		if (GetScrollView != null)
		{
			GetScrollView.ResetPosition();
		}
	}

	public void MoveToBottom()
	{
		MoveToTarget(count_ - 1);
	}
}
