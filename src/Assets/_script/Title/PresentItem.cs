/*
 * Shows one gift or material in a list as an item icon, created on first use, with check, special,
 * bonds and level overlays. SetData stores the item type, the id and the callbacks. The push and
 * drop callbacks are kept only when dragging is allowed. On drag, the copy greys the list entry
 * and takes over its callbacks in OnClone. On release, the entry's colour is restored, the drop
 * action runs only over an object named DropCollider, and the drop and drag-end callbacks receive
 * the list entry, or this item when it is not a copy.
 */
using System;
using UnityEngine;
using Common;

namespace TrainingSelect_Present
{
	/// <summary>
	/// 贈り物・強化素材の一覧のアイテム
	/// 押すと選択(チェック)、置き場(DropCollider)にドラッグして離すと渡す
	/// </summary>
	public class PresentItem : UIDragDropItem
	{
		[SerializeField] private ItemIcon _IconPrefab;
		[SerializeField] private GameObject _CheckBox;
		[SerializeField] private GameObject _CheckIcon;
		[SerializeField] private GameObject _SpecialIcon;
		[SerializeField] private GameObject _BondsBase;
		[SerializeField] private UILabel _LevelLabel;

		private ItemIcon icon_;
		private Action drop_action_;
		private Action<PresentItem> push_env_;
		private Action<PresentItem> drop_env_;
		private Action<PresentItem> drag_start_env_;
		private Action<PresentItem> drag_end_env_;
		/// <summary>
		/// Set only on a dragged copy and null on list entries; release uses it to find the entry
		/// to report.
		/// </summary>
		private PresentItem original_item_;

		public ItemIcon.ItemCategory ItemType { get; private set; }
		public int ItemId { get; private set; }

		/// <summary>
		/// 選択済み(チェックが付いている)か
		/// </summary>
		public bool isCheckIcon
		{
			// Reads the check icon's own active flag, so it can stay true while a parent is
			// hidden.
			get { return _CheckIcon.activeSelf; }
		}

		/// <summary>
		/// 詳細ウィンドウを開いているか
		/// </summary>
		public bool isWindow { get; set; }

		/// <summary>
		/// アイコンとドラッグ時のコールバックの設定(in_is_drag: ドラッグで渡せるか)
		/// </summary>
		public void SetData( ItemIcon.ItemCategory in_type, int in_id, int in_lv, int in_awake, bool in_is_drag = false,
			Action<PresentItem> in_push_env = null, Action<PresentItem> in_drop_env = null, int in_chara_id = 0,
			Action<PresentItem> in_drag_start_env = null, Action<PresentItem> in_drag_end_env = null )
		{
			CreateIcon();
			ItemType = in_type;
			ItemId = in_id;
			icon_.chanageIcon( in_type, in_id, in_lv, in_awake, in_chara_id );
			// Without in_is_drag the push and drop callbacks are cleared, while the drag start and
			// end callbacks are stored either way.
			push_env_ = in_is_drag ? in_push_env : null;
			drop_env_ = in_is_drag ? in_drop_env : null;
			drag_start_env_ = in_drag_start_env;
			drag_end_env_ = in_drag_end_env;
			// Each SetData starts the item unchecked.
			_CheckIcon.SetActive( false );
		}

		public void setDropAction( Action in_action )
		{
			drop_action_ = in_action;
		}

		public void SetColor( Color color )
		{
			CreateIcon();
			icon_.setColor( color );
		}

		public void SetShadow( bool is_show )
		{
			CreateIcon();
			icon_.setShadow( is_show );
		}

		public void SetItemTag( bool is_show )
		{
			CreateIcon();
			icon_.setItemTag( is_show );
		}

		public void SetSpecialIcon( bool is_show )
		{
			_SpecialIcon.SetActive( is_show );
		}

		public void SetScale( Vector3 scale )
		{
			CreateIcon();
			// Replaces the unit scale set when the icon was created.
			icon_.transform.localScale = scale;
		}

		public void SetCheckBoxEnable( bool flag )
		{
			_CheckBox.SetActive( flag );
		}

		public void SetCheckIconEnable( bool flag )
		{
			_CheckIcon.SetActive( flag );
		}

		public void EnableBondsBase( bool flag )
		{
			_BondsBase.SetActive( flag );
		}

		public void SetLevelParam( int level )
		{
			_LevelLabel.text = level.ToString();
		}

		public void SetButtonEnable( bool flag )
		{
			// Needs a UIButton on this same object; SetDragScrollView likewise needs a
			// UIDragScrollView.
			GetComponent<UIButton>().isEnabled = flag;
		}

		public void SetDragScrollView( bool flag )
		{
			GetComponent<UIDragScrollView>().enabled = flag;
		}

		/// <summary>
		/// ドラッグ開始(持ち上げた複製の側): 元のアイテムを暗くして、渡したときの変化を見せる
		/// </summary>
		protected override void OnClone( GameObject original )
		{
			original_item_ = original.GetComponent<PresentItem>();
			original_item_.SetColor( Color.gray );
			drop_action_ = original_item_.drop_action_;
			ItemType = original_item_.ItemType;
			ItemId = original_item_.ItemId;
			push_env_ = original_item_.push_env_;
			drop_env_ = original_item_.drop_env_;
			drag_end_env_ = original_item_.drag_end_env_;
			// drag_start_env_ is not copied; it is called here once with the list entry, before
			// push_env_ is called with that entry.
			if( original_item_.drag_start_env_ != null ) original_item_.drag_start_env_( original_item_ );
			if( push_env_ != null ) push_env_( original_item_ );
		}

		/// <summary>
		/// 離したところが置き場なら渡す
		/// </summary>
		protected override void OnDragDropRelease( GameObject surface )
		{
			PresentItem item = original_item_ != null ? original_item_ : this;
			item.SetColor( Color.white );
			// The drop action needs the surface to be named exactly DropCollider; the drop and
			// drag-end callbacks below run wherever the item is released.
			if( surface != null && surface.name == "DropCollider" && drop_action_ != null )
			{
				drop_action_();
			}
			if( drop_env_ != null ) drop_env_( item );
			if( drag_end_env_ != null ) drag_end_env_( item );
			base.OnDragDropRelease( surface );
		}

		private void CreateIcon()
		{
			// The icon is created once and reused, so each setter that touches it calls this first
			// and works even before SetData.
			if( icon_ == null )
			{
				icon_ = Instantiate<ItemIcon>( _IconPrefab );
				// Passing false keeps the local values, and position and scale are then reset so
				// the icon sits centred at unit size on this item.
				icon_.transform.SetParent( transform, false );
				icon_.transform.localPosition = Vector3.zero;
				icon_.transform.localScale = Vector3.one;
			}
		}
	}
}
