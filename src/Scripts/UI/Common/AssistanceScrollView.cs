using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// セルのプレハブ(BaseItem)からデータの数だけセルを作り、縦に並べて表示するスクロールビュー
/// UIScrollView と UIPanel と同じオブジェクトに付ける
/// </summary>
public class AssistanceScrollView : MonoBehaviour
{
	private BaseItem prefab_;
	private List<BaseItem> cells_ = new List<BaseItem>();

	public UIScrollView GetScrollView
	{
		get { return GetComponent<UIScrollView>(); }
	}

	public UIScrollBar GetScrollBar
	{
		get { return GetScrollView.verticalScrollBar as UIScrollBar; }
	}

	/// <summary>
	/// セルのプレハブとデータを渡して一覧を作る
	/// </summary>
	public void Initialize( BaseItem in_prefab, object[] in_items )
	{
		prefab_ = in_prefab;
		ReGenerationData( in_items );
	}

	/// <summary>
	/// データを入れ替えて一覧を作り直す
	/// </summary>
	public void ReGenerationData( object[] in_items )
	{
		foreach( BaseItem cell in cells_ )
		{
			Destroy( cell.gameObject );
		}
		cells_.Clear();

		int count = in_items == null ? 0 : in_items.Length;
		for( int i = 0; i < count; i++ )
		{
			BaseItem cell = Instantiate( prefab_ );
			Transform cell_transform = cell.transform;
			cell_transform.SetParent( transform, false );
			cell_transform.localPosition = new Vector3( 0f, -i * prefab_.GetHeight(), 0f );
			cell.gameObject.SetActive( true );
			cell.ShowItem( in_items[ i ] );
			cells_.Add( cell );
		}
		GetScrollView.ResetPosition();
	}

	/// <summary>
	/// 指定番目のセルが見えるところまでスクロールする
	/// </summary>
	public void MoveToTarget( int in_index )
	{
		GetScrollView.SetDragAmount( 0f, cells_.Count <= 1 ? 0f : (float)in_index / ( cells_.Count - 1 ), true );
	}

	public void MoveToTop()
	{
		GetScrollView.SetDragAmount( 0f, 0f, true );
	}

	public void MoveToBottom()
	{
		GetScrollView.SetDragAmount( 0f, 1f, true );
	}
}
