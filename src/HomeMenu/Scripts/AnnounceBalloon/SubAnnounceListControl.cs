/*
 * Spawns announce balloons from a pool into a grid and keeps them in announce_list, in spawn
 * order. Awake must run before createItem, because that is where the pool named after the prefab's
 * component type is created. When exactly two data items arrive, the set is spawned twice. For
 * example, data [A, B] gives balloons with ids 0, 1, 0, 1, so a wrapping carousel has enough
 * children. OnDestroy returns everything to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeMenu
{
	public class SubAnnounceListControl : MonoBehaviour
	{
		#region SerializeField

		[SerializeField]
		private AnnounceBalloonObject prefab_;

		[SerializeField]
		private UIGrid container_;

		#endregion

		#region private val

		private PathologicalGames.SpawnPool spawn_pool_;

		private int info_data_count_ = 0;
		#endregion

		#region public val

		private List<AnnounceBalloonObject> announce_list_ = new List<AnnounceBalloonObject>();
		public List<AnnounceBalloonObject> announce_list
		{
			get{ return announce_list_; }
		}

		#endregion

		#region public method
		public void createItem(List<WebClient.API.titleHomeRespons.ShopLimitedItemData> in_data_list)
		{
			// Records the count before spawning. Only the value 2 triggers the second pass below.
			info_data_count_ = in_data_list.Count;

			for(int item_id = 0; item_id < in_data_list.Count; item_id++)
			{
				_createAnnounceItem(item_id, in_data_list[item_id]);
			}

			// The duplicate pass reuses the same ids 0 and 1, so two balloons share each id. The
			// controller's id-based handler loop relies on this.
			if(info_data_count_ == 2)
			{
				for(int item_id = 0; item_id < in_data_list.Count; item_id++)
				{
					_createAnnounceItem(item_id, in_data_list[item_id]);
				}
			}
		}
		#endregion

		#region private method
		private void _createAnnounceItem(int in_id, WebClient.API.titleHomeRespons.ShopLimitedItemData in_data)
		{
			var obj = spawn_pool_.Spawn(prefab_.name);
			container_.AddChild(obj);
			// Scale is reset after AddChild so each spawned balloon shows at unit size under the
			// grid.
			obj.localScale = Vector3.one;
			var announce = obj.GetComponent<AnnounceBalloonObject>();
			announce.init();
			announce.setSubBalloonSetteing( in_id, in_data );
			// Appends in spawn order, so list positions match the carousel indices the controller
			// uses.
			announce_list_.Add(announce);
		}
		#endregion

		#region Unity method
		// Use this for initialization
		void Awake ()
		{
			// The pool name comes from the prefab's component type name. The single prefab pool is
			// then registered so Spawn(prefab_.name) can find it.
			spawn_pool_ = PathologicalGames.PoolManager.Pools.Create( prefab_.GetType().Name );
			spawn_pool_.CreatePrefabPool (new PathologicalGames.PrefabPool(prefab_.transform));
		}
		
		void OnDestroy () 
		{
			// Despawns only if something was spawned.
			if(announce_list_.Count > 0)
			{
				spawn_pool_.DespawnAll();
			}
		}
		#endregion
	}
}
