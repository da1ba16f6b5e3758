/*
 * Generic base for a vertical scroll list whose rows are pooled instances of one prefab. Awake
 * fetches the scroll view and panel from scroll_obj_ and builds a pool named after the row prefab,
 * grouped under the grid. CreateItem spawns a row below those already spawned. GetItem and
 * GetItemCount read back the spawned rows, and IsScroll compares their total height with the
 * panel's visible height. OnDestroy returns every row to the pool.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
///	スクロールするリストのテンプレートクラス
/// <typeparam name="Item">使用するクラス</typeparam>
/// </summary>
public class ScrollList<Item> : MonoBehaviour where Item : ScrollListItem
{
	[SerializeField]
	private GameObject	prefab_item_;
	[SerializeField]
	protected UIGrid	grid_;
	[SerializeField]
	protected GameObject scroll_obj_;
	[SerializeField]
	protected GameObject scrollbar_;

	// スクロールさせるコンポーネント
	protected UIScrollView	scroll_view_;
	protected UIPanel	scroll_panel_;
	// プール
	protected SpawnPool	spawn_pool_;

	///-------------------------------------------
	///	アイテム数を取得
	/// <returns int>アイテム数</returns>
	public int GetItemCount()
	{
		return spawn_pool_.Count;
	}

	///-------------------------------------------
	///	アイテム取得
	public Item GetItem( int index )
	{
		return spawn_pool_[index].GetComponent<Item>();
	}

	///-------------------------------------------
	///	スクロールするかどうか
	/// <returns bool> スクロールするかどうか</returns>
	public virtual bool IsScroll()
	{
		// baseClipRegion.w is the clip height: with a clip of 400, a cell height of 100 and 5
		// rows, 400 < 500 so the list scrolls, while 4 rows gives false.
		return scroll_panel_.baseClipRegion.w < GetCellHeight() * GetItemCount();
	}

	///-------------------------------------------
	///	アイテムの縦の長さを取得
	/// <returns float> アイテムの縦の長さ</returns>
	public float GetCellHeight()
	{
		return grid_.cellHeight;
	}

	///-------------------------------------------
	///	スクロールを有効にする
	/// <param name="is_enable">有効かどうか</param>
	public void SetScrollEnable( bool is_enable )
	{
		scroll_obj_.SetActive( is_enable );
	}

	///-------------------------------------------
	///	アイテムを作成する
	/// <returns>生成したアイテム</returns>
	public Item CreateItem()
	{
		// 位置
		float pos_y = -GetCellHeight() * GetItemCount();

		// アイテム
		var item_obj  = spawn_pool_.Spawn( prefab_item_.transform );
		item_obj.localPosition = new Vector3( 0, pos_y, 0 );
		item_obj.localScale = Vector3.one;

		return item_obj.GetComponent<Item>();
	}

	///-------------------------------------------
	///	スクロールリストの初期化
	public void InitializeList()
	{
		// アイテムのプール生成
		spawn_pool_ = PoolManager.Pools.Create( prefab_item_.name );
		spawn_pool_.group.parent = grid_.transform;
		spawn_pool_.group.localScale = Vector3.one;
		spawn_pool_.CreatePrefabPool( new PrefabPool( prefab_item_.transform ) );
	}

	public void DeleteList()
	{
		spawn_pool_.DespawnAll();
	}

	///-------------------------------------------
	///	リストの初期化
	private void Awake()
	{
		// Both components must be on scroll_obj_, and they are fetched before InitializeList so
		// IsScroll can use the panel.
		scroll_view_ = scroll_obj_.GetComponent<UIScrollView>();
		scroll_panel_ = scroll_obj_.GetComponent<UIPanel>();
		InitializeList();
	}

	protected virtual void OnDestroy()
	{
		DeleteList();
	}
}
