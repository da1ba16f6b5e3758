/*
 * Draws a row of page indicator icons, one per page, with only the current page shown as on.
 * PageListControl builds a spawn pool for the icon prefab in Awake. createItem spawns icons from
 * that pool into a grid, all switched off, and updateItem switches on the icon at a given index.
 * PageIcon only swaps its sprite between the on and off sprite names set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

namespace Common
{
	///----------------------------------------------------------
	/// <summary>
	/// ページアイコン
	/// </summary>
	public class PageIcon : MonoBehaviour
	{
		///-------------------------------------------
		///	アイコン表示/非表示
		[SerializeField]
		private UISprite		sprite_;
		[SerializeField]
		private string			on_page_icon_name_ = string.Empty;
		[SerializeField]
		private string			off_page_icon_name_ = string.Empty;
		public void setPageIconEnable( bool in_enable )
		{
			if( in_enable )
			{
				sprite_.spriteName = on_page_icon_name_;
			}
			else
			{
				sprite_.spriteName = off_page_icon_name_;
			}
		}
	}

	///----------------------------------------------------------
	/// <summary>
	/// ページアイコンリスト
	/// </summary>
	public class PageListControl : MonoBehaviour
	{
		//--------------------------------------------
		// アイテム用のプレハブ
		[SerializeField]
		private PageIcon  prefab_;
		[SerializeField]
		private UIGrid container_;
		private SpawnPool spawn_pool_;
		private List<PageIcon> page_icon_list_ = new List<PageIcon>();

		//--------------------------------------------
		//	データからリスト作成
		public void createItem( int in_count )
		{
			// Appends to any icons already created rather than replacing them; an in_count of zero
			// or less adds nothing.
			for( int i = 0; i < in_count; i ++ )
			{
				Transform trans = spawn_pool_.Spawn( prefab_.name );
				container_.AddChild( trans );
				trans.localScale = Vector3.one;
				PageIcon item = trans.GetComponent< PageIcon >();
				item.setPageIconEnable( false );
				page_icon_list_.Add( item );
			}
		}

		//--------------------------------------------
		//	カレントの値を更新する
		public void updateItem( int in_id )
		{
			// Every icon is switched off first, so with 3 icons and in_id 1 only icon 1 ends on,
			// and an in_id outside the list leaves all icons off.
			for( int i = 0; i < page_icon_list_.Count; i ++ )
			{
				page_icon_list_[ i ].setPageIconEnable(false);
				if( i == in_id )
				{
					page_icon_list_[ i ].setPageIconEnable(true);
				}
			}
		}

		// プールを作成する
		void Awake()
		{
			// The pool name joins the prefab component's type name and this object's name, for
			// example "PageIcon_Pager" for a PageIcon prefab on an object named Pager.
			spawn_pool_ = PoolManager.Pools.Create( prefab_.GetType().Name + "_" + base.gameObject.name );
			spawn_pool_.CreatePrefabPool( new PrefabPool( prefab_.transform ) );
		}

		// プールをデストロイする
		void OnDestroy()
		{
			if( page_icon_list_.Count > 0 )
			{
				spawn_pool_.DespawnAll();
			}
		}
	}
}
