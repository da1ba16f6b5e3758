/*
 * Lays quest items out in an NGUI grid inside a scroll view and scrolls so a chosen item index is
 * in view, either at once or animated. Items are built from one of four prefabs by type, added to
 * the grid, and laid out by Reposition, which resets each child before the grid arranges them.
 * SetPosition jumps straight to the scroll amount from CalcScrollRate. StartMove first records
 * every child's world position and lays the grid out again. It then animates the scroll view in a
 * coroutine while each QuestSelectScrollItem slides from its recorded spot to its new one.
 * IsMoving stays true until the scroll coroutine and every checked item have finished.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

namespace QuestCommon
{
	public class QuestSelectScrollView : MonoBehaviour
	{
		// インスタンスPrefab
		[SerializeField]
		Transform _ItemPrefab;

		// メインPrefab
		[SerializeField]
		Transform _ItemMainPrefab;

		// 救出依頼Prefab
		[SerializeField]
		Transform _ItemDailyPrefab;

		// 遺跡イベントPrefab
		[SerializeField]
		Transform _ItemRaidPrefab;

		[SerializeField]
		protected UIScrollView _ScrollView;

		[SerializeField]
		protected UIGrid _Grid;

		[SerializeField]
		AnimationCurve scroll_curve_;

		[SerializeField]
		float move_time_;

		[SerializeField]
		LeanTweenScale tween_scale_;

		[SerializeField]
		TweenAlpha fade_alpha_;


		/// <summary>
		/// True from StartScroll until MoveScroll reaches its target or Stop is called; IsMoving
		/// reads it.
		/// </summary>
		bool is_scroll_ = false;
		/// <summary>
		/// World positions of the grid children captured by StoreItemPosition, in GetChildList
		/// order. StartMoveItem reads them back by the same index, so the child count must not
		/// change between the two calls.
		/// </summary>
		List<Vector3> prev_pos_ = new List<Vector3>();
		/// <summary>
		/// Handle of the running MoveScroll coroutine, kept so Stop can end it; null when no scroll
		/// animation runs.
		/// </summary>
		System.Collections.IEnumerator move_coroutine_;

		/// <summary>
		/// 開く
		/// </summary>
		public void Open( System.Action opened_event = null )
		{
			// The fade is optional, but the scale tween is required, and its completion callback
			// receives opened_event.
			if( fade_alpha_ != null )
			{
				fade_alpha_.PlayForward();
			}
			tween_scale_.play( opened_event );
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close( System.Action closed_event = null )
		{
			if( fade_alpha_ != null )
			{
				fade_alpha_.PlayReverse();
			}
			tween_scale_.reversePlay( closed_event );
		}

		/// <summary>
		/// 位置設定
		/// </summary>
		public void SetPosition( int current_item )
		{
			// Passing false keeps the current scroll position while the grid is laid out again,
			// and the bounds are refreshed before CalcScrollRate reads them.
			Reposition( false );
			float rate = CalcScrollRate( current_item );
			SetScroll( rate );
		}

		/// <summary>
		/// 移動開始
		/// </summary>
		public void StartMove( int current_item )
		{
			// Positions must be stored before Reposition, because Reposition zeroes every child's
			// local position before the grid places them again.
			StoreItemPosition();

			Reposition( false );
			float rate = CalcScrollRate( current_item );
			StartScroll( rate );
			StartMoveItem();
		}

		/// <summary>
		/// 移動停止
		/// </summary>
		public void Stop()
		{
			// Only the scroll coroutine is stopped and the scroll view re-enabled. Item movement
			// started by StartMoveItem is not touched, so IsMoving may still return true
			// afterwards.
			if( move_coroutine_ != null )
			{
				StopCoroutine( move_coroutine_ );
				move_coroutine_ = null;
			}
			is_scroll_ = false;
			_ScrollView.enabled = true;
		}

		/// <summary>
		/// 移動しているか
		/// </summary>
		public bool IsMoving()
		{
			// GetChildList follows the grid's hideInactive setting, so hidden children are not
			// checked.
			foreach( Transform c in _Grid.GetChildList() )
			{
				QuestSelectScrollItem item = c.GetComponent<QuestSelectScrollItem>();
				if( item != null && item.is_moving )
				{
					return true;
				}
			}

			return is_scroll_;
		}

		/// <summary>
		/// スクロールレートを計算
		/// </summary>
		float CalcScrollRate( int current_item )
		{
			// アイテム1個当たりの高さ
			float item_height = Mathf.Abs( _Grid.cellHeight );
			
			// クリップ範囲外のオブジェクトの高さ
			float margin_height = _ScrollView.bounds.size.y - _ScrollView.panel.finalClipRegion.w;
			
			// 高さ0なら見えない
			if( margin_height <= 0.0f )
			{
				// If the content fits inside the clip region there is nothing to scroll, and
				// returning 0 also avoids dividing by a zero or negative margin.
				return 0f;
			}
			
			float rate;
			// Example with cellHeight -100, item 3, content height 1000 and clip height 400: the
			// margin is 600, so the rate is 1 - 300/600 = 0.5. With cellHeight 100 and item 7 the
			// rate is (800 - 400)/600, about 0.67.
			if( _Grid.cellHeight < 0.0f )
			{
				// 親の原点から動くので、順方向にスクロールする
				rate = 1f - ( ( item_height * current_item ) / margin_height );
			}
			else
			{
				// 親の原点は変わらないので、逆方向にスクロールする
				rate = ( ( item_height * ( current_item + 1 ) ) - _ScrollView.panel.finalClipRegion.w ) / margin_height;
			}
			
			// 0.0f〜1.0fに収める
			rate = Mathf.Clamp( rate, 0f, 1f );

			return rate;
		}

		/// <summary>
		/// スクロール設定
		/// </summary>
		public void SetScroll( float rate )
		{
			// ResetPosition comes first so the drag amount is applied from a known start position.
			_ScrollView.ResetPosition();
			_ScrollView.SetDragAmount( 0f, rate, false );
		}

		/// <summary>
		/// スクロールを移動開始
		/// </summary>
		void StartScroll( float rate )
		{
			// Position and clip offset are saved so the target can be found by applying the drag
			// amount and then undoing it. The animation therefore starts from the current view.
			var current_pos = _ScrollView.transform.localPosition;
			var cliped_rect = _ScrollView.GetComponent<UIPanel>().clipOffset;

			_ScrollView.ResetPosition();
			_ScrollView.SetDragAmount( 0f, rate, false );

			// スクロール移動の最終結果にしておく
			var target_pos = _ScrollView.transform.localPosition;
			_ScrollView.GetComponent<UIPanel>().clipOffset = cliped_rect;
			_ScrollView.transform.localPosition = current_pos;

			is_scroll_ = true;
			move_coroutine_ = MoveScroll( target_pos );
			StartCoroutine( move_coroutine_ );
		}

		/// <summary>
		/// スクロールを移動
		/// </summary>
		IEnumerator MoveScroll( Vector3 target_position )
		{
			var start_position = _ScrollView.transform.localPosition;
			float current_time = 0f;
			// The scroll view is kept disabled between frames so its own per-frame update does not
			// run during the animation. It is enabled only around the MoveRelative call.
			_ScrollView.enabled = false;

			float sqr_len;
			do
			{
				current_time += Time.deltaTime;

				// rate passes 1 once move_time_ seconds have elapsed. Vector3.Lerp clamps its
				// factor to 0..1, so the loop ends only when the curve's value brings the view
				// onto the target.
				float rate = current_time / move_time_;
				float pos = scroll_curve_.Evaluate( rate );
				var next_position = Vector3.Lerp( start_position, target_position, pos );
				var delta = next_position - _ScrollView.transform.localPosition;
				_ScrollView.enabled = true;
				_ScrollView.MoveRelative( delta );
				_ScrollView.enabled = false;


				var offset = target_position - _ScrollView.transform.localPosition;
				sqr_len = offset.sqrMagnitude;

				yield return null;
			}
			while( sqr_len > float.Epsilon );

			// On finishing, control returns to the scroll view and the scroll bars are synced to
			// the final position.
			_ScrollView.enabled = true;
			_ScrollView.UpdateScrollbars();
			is_scroll_ = false;
			move_coroutine_ = null;
		}

		/// <summary>
		/// アイテム移動開始
		/// </summary>
		void StartMoveItem()
		{
			// index walks prev_pos_ in the same child order that StoreItemPosition used.
			int index = 0;
			_Grid.GetChildList().ForEach( c => {
				QuestSelectScrollItem item = c.GetComponent<QuestSelectScrollItem>();

				// 新しい配置を保存して、元の位置へ翻訳
				var target = c.localPosition;
				// Setting the world position puts the child back where it was before the relayout.
				// localPosition now holds the start point, while target keeps the new layout slot.
				c.position = prev_pos_[ index ];

				item.StartMove( c.localPosition, target );
				index ++;
			} );
		}

		/// <summary>
		/// アイテム位置保存
		/// </summary>
		void StoreItemPosition()
		{
			prev_pos_ = new List<Vector3>();

			_Grid.GetChildList().ForEach( c => {
				prev_pos_.Add( c.position );
			} );
		}

		// アイテム生成
		public Transform CreateItemInstance(int type)
		{
			Transform createitem;
			// type is compared against QuestScrollItemType values, and any other value uses the
			// default _ItemPrefab. The instance is not parented here; AddItem places it in the
			// grid.
			switch (type)
			{
			case (int)QuestScrollItemType.kMain:
				createitem = _ItemMainPrefab;
				break;

			case (int)QuestScrollItemType.kSubdue:
				createitem = _ItemDailyPrefab;
				break;

			case (int)QuestScrollItemType.kRaid:
				createitem = _ItemRaidPrefab;
				break;

			default:
				createitem = _ItemPrefab;
				break;
			}

			return Instantiate( createitem );
		}

		// アイテム追加
		public void AddItem( Transform item )
		{
			_Grid.AddChild( item );
		}

		/// <summary>
		/// アイテムリスト取得
		/// </summary>
		public List<Transform> GetChildList( bool is_all = false )
		{
			// hideInactive is restored right after the list is taken, so the grid's setting
			// changes only for this call.
			bool hide_inactive = _Grid.hideInactive;
			if( is_all )
			{
				// 非アクティブでも取る
				_Grid.hideInactive = false;
			}

			var list = _Grid.GetChildList();

			// もとに戻す
			_Grid.hideInactive = hide_inactive;

			return list;
		}

		/// <summary>
		/// アイテムをすべて削除
		/// </summary>
		public void RemoveAllItems()
		{
			// Inactive children are included so every item is destroyed. Destroy takes effect at
			// the end of the frame, so each child is also unparented and removed from the grid
			// straight away.
			bool hide_inactive = _Grid.hideInactive;
			// 非アクティブでも取る
			_Grid.hideInactive = false;

			// 全部取る
			_Grid.GetChildList().ForEach( c => {
				c.parent = null;
				GameObject.Destroy( c.gameObject );
				_Grid.RemoveChild( c );
			} );

			// もとに戻す
			_Grid.hideInactive = hide_inactive;

			// The whole view is hidden afterwards; Reposition activates it again.
			gameObject.SetActive( false );
		}

		/// <summary>
		/// アイテム有効化設定
		/// </summary>
		public void SetEnableItems( bool is_enable )
		{
			// Only the BoxCollider is toggled, which turns touch on the listed items on or off.
			// Inactive children are skipped while hideInactive is set.
			_Grid.GetChildList().ForEach( c => {
				( c.GetComponent<BoxCollider>() as Collider ).enabled = is_enable;
			} );
		}

		/// <summary>
		/// 再配置
		/// </summary>
		public void Reposition( bool is_reset = true )
		{
			// Every child is reset to zero position and unit scale before the grid lays them out,
			// so offsets left over from item movement or scaling do not affect placement.
			gameObject.SetActive(true);

			_Grid.GetChildList().ForEach( c => {
				c.localPosition = Vector3.zero;
				c.localScale = Vector3.one;
			} );

			if( is_reset )
			{
				_ScrollView.ResetPosition();
			}
			_Grid.Reposition();
			// Bounds are invalidated after the grid moves so CalcScrollRate sees the new content
			// size.
			_ScrollView.InvalidateBounds();
			_ScrollView.OnScrollBar();
		}

		/// <summary>
		/// アイテムの高さを取得
		/// </summary>
		public float GetCellHeight()
		{
			// The sign of this value selects the scroll direction in CalcScrollRate.
			return _Grid.cellHeight;
		}
	}
}
