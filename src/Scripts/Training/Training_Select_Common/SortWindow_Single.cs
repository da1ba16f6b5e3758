/*
 * A pick-one list window: Initialize creates a named spawn pool for line buttons, Show fills the
 * grid with one button per string and opens the window, and the close button plays it shut.
 * Clicking a line only records its index; callers poll IsEnd after closing and read the choice
 * with GetLineSortID, and ReleasePoolData destroys the pool by the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TrainingSelect_Common
{
	/// <summary>
	/// ソート用一行ウィンドウ(項目を一つ選んで閉じる)
	/// </summary>
	public class SortWindow_Single : MonoBehaviour
	{
		[SerializeField] private GameObject _Window;
		[SerializeField] private GameObject _parent;
		[SerializeField] private GameObject _CloseButton;
		[SerializeField] private GameObject _SortButton;
		[SerializeField] private GameObject _LineGrid;

		private PathologicalGames.SpawnPool spawn_pool_;
		private string pool_name_;
		private int line_sort_id_;
		private bool is_end_ = false;

		/// <summary>
		/// 表示中に手前へ出すための親
		/// </summary>
		public GameObject WindowRoot { get; set; }

		/// <summary>
		/// 初期化(ボタン生成用のプールを作る)
		/// </summary>
		public void Initialize( string in_pool_name )
		{
			pool_name_ = in_pool_name;
			spawn_pool_ = PathologicalGames.PoolManager.Pools.Create( pool_name_ );
			spawn_pool_.CreatePrefabPool( new PathologicalGames.PrefabPool( _SortButton.transform ) );
			is_end_ = false;
		}

		/// <summary>
		/// 項目の一覧と選択中の項目で表示する
		/// </summary>
		public void Show( List<string> in_list, int in_default, Action in_close_env = null )
		{
			line_sort_id_ = in_default;
			spawn_pool_.DespawnAll();
			int count = 0;
			foreach( string line_data in in_list )
			{
				Transform line = spawn_pool_.Spawn( _SortButton.transform );
				line.SetParent( _LineGrid.transform );
				line.localScale = Vector3.one;
				line.FindChild( "Label" ).GetComponent<UILabel>().text = line_data;
				// The loop counter is copied so each button's handler keeps its own index; for A,
				// B and C, clicking B sets line_sort_id_ to 1.
				int line_id = count;
				EventDelegate.Set( line.GetComponent<UIButton>().onClick, () =>
				{
					line_sort_id_ = line_id;
				} );
				count++;
			}
			_LineGrid.GetComponent<UIGrid>().Reposition();

			if( WindowRoot != null )
			{
				// 閉じたら今の親へ戻す
				_parent = transform.parent.gameObject;
				transform.SetParent( WindowRoot.transform, false );
			}
			EventDelegate.Set( _CloseButton.GetComponent<UIButton>().onClick, () =>
			{
				// The close action runs before the closing tween starts, when GetLineSortID
				// already holds the final choice.
				if( in_close_env != null ) in_close_env();
				EventDelegate.Set( _Window.GetComponent<TweenScale>().onFinished, OnScaleOutFinish );
				_Window.GetComponent<TweenScale>().PlayReverse();
			} );
			// Any finish handler is removed before opening, so OnScaleOutFinish runs only after a
			// reverse play set up by the close button.
			_Window.GetComponent<TweenScale>().onFinished.Clear();
			_Window.SetActive( true );
			_Window.GetComponent<TweenScale>().PlayForward();
			is_end_ = false;
		}

		public bool IsEnd()
		{
			return is_end_;
		}

		public void SetEnd( bool flag )
		{
			is_end_ = flag;
		}

		public int GetLineSortID()
		{
			return line_sort_id_;
		}

		/// <summary>
		/// 閉じ終わったら元の親へ戻して終了とする
		/// </summary>
		private void OnScaleOutFinish()
		{
			_Window.GetComponent<TweenScale>().onFinished.Clear();
			transform.SetParent( _parent.transform, false );
			_Window.SetActive( false );
			is_end_ = true;
		}

		public void ReleasePoolData()
		{
			PathologicalGames.PoolManager.Pools.Destroy( pool_name_ );
		}
	}
}
