/*
 * Shows a long list in a scroll view by reusing a fixed set of cells. SetGridData creates enough
 * cells for the visible rows plus one. ResizeDimensions sizes a top-left widget to the whole list
 * so the scroll range fits. Each frame, UpdateItems works out the first visible row and, when it
 * changes, has the grid data place each cell on its row. Until SetGridData is called, the other
 * methods do nothing.
 */
using UnityEngine;

/**
 * スクロールビューの中の一覧: 見えている分だけのオブジェクトを並べ、スクロールに合わせてデータを入れ替える
 */
public class UIScrollableGrid : MonoBehaviour
{
	[SerializeField] private UIScrollView scroll_view_;
	[SerializeField] private int column_count_ = 1;
	[SerializeField] private float cell_width_ = 100.0f;
	[SerializeField] private float cell_height_ = 100.0f;

	private UIScrollableGridDataInterface grid_data_;
	private int object_count_;
	private int first_row_ = -1;

	public UIScrollView scroll_view
	{
		get { return scroll_view_; }
	}

	/// <summary>
	/// 一覧のデータを差し替え、見えている行数+1行分のオブジェクトを作らせる
	/// </summary>
	public void SetGridData(UIScrollableGridDataInterface grid_data)
	{
		if (grid_data_ != null && grid_data_ != grid_data)
		{
			// The old data's cells are destroyed only when a different data object is set.
			grid_data_.Dispose();
		}
		grid_data_ = grid_data;
		int rows = 1;
		if (scroll_view_ != null)
		{
			// A clip height of 450 with 100-high cells gives ceil(4.5)+1 = 6 rows, and with 3
			// columns 18 cells; without a scroll view there is one row.
			rows = Mathf.CeilToInt(scroll_view_.panel.finalClipRegion.w / cell_height_) + 1;
		}
		object_count_ = rows * column_count_;
		grid_data_.Initialize(transform, object_count_);
		first_row_ = -1;
	}

	/// <summary>
	/// データ数に合わせて一覧の大きさ (スクロールの範囲) を決め、表示し直す
	/// </summary>
	public void ResizeDimensions()
	{
		if (grid_data_ == null)
		{
			return;
		}
		// Rounds up, so 10 entries in 3 columns need 4 rows.
		int rows = (grid_data_.data_length + column_count_ - 1) / column_count_;
		var widget = GetComponent<UIWidget>();
		if (widget == null)
		{
			widget = gameObject.AddComponent<UIWidget>();
		}
		widget.pivot = UIWidget.Pivot.TopLeft;
		widget.SetDimensions(Mathf.RoundToInt(cell_width_ * column_count_), Mathf.RoundToInt(cell_height_ * rows));
		if (scroll_view_ != null)
		{
			scroll_view_.InvalidateBounds();
		}
		// -1 makes UpdateItems refill every cell even if the first row is unchanged.
		first_row_ = -1;
		UpdateItems();
	}

	private void Update()
	{
		UpdateItems();
	}

	/// <summary>
	/// 見えている先頭の行が変わったら、各オブジェクトにその位置のデータを入れる
	/// </summary>
	private void UpdateItems()
	{
		if (grid_data_ == null)
		{
			return;
		}
		int first_row = 0;
		if (scroll_view_ != null)
		{
			var clip = scroll_view_.panel.finalClipRegion;
			var top = transform.InverseTransformPoint(scroll_view_.transform.TransformPoint(new Vector3(clip.x, clip.y + clip.w * 0.5f, 0.0f)));
			// This is the clip's top edge in the grid's space: at local y -250 with 100-high cells
			// the first row is 2, and above the top it clamps to 0.
			first_row = Mathf.Max(0, Mathf.FloorToInt(-top.y / cell_height_));
		}
		if (first_row == first_row_)
		{
			return;
		}
		first_row_ = first_row;
		for (int i = 0; i < object_count_; i++)
		{
			int row = first_row + i / column_count_;
			int column = i % column_count_;
			// With 3 columns and first row 2, cell 4 gets row 3, column 1 and data index 10 at
			// (100, -300); indexes past the data are hidden by Set.
			grid_data_.Set(i, row * column_count_ + column, new Vector3(column * cell_width_, -row * cell_height_, 0.0f));
		}
	}
}
