/*
 * Spawns one announcement balloon per event from a pool into a UIGrid and exposes them in creation
 * order for the balloon controller to index. The pool is built in Awake, so createItem needs Awake
 * to have run; balloons are appended on each call and the list is not cleared here.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.API;

namespace HomeMenu
{
	public class RaidAnnounceListControl : MonoBehaviour {
		[SerializeField] private AnnounceBalloonObject prefab_ = default(AnnounceBalloonObject);
		[SerializeField] private UIGrid container_ = default(UIGrid);
		private PathologicalGames.SpawnPool spawn_pool_ = default(PathologicalGames.SpawnPool);
		private List<AnnounceBalloonObject> announce_list_ = new List<AnnounceBalloonObject> ();
		private int info_data_count_ = default(int);

		public List<AnnounceBalloonObject> announce_list { get{ return announce_list_; } }

		public void createItem(List<titleHomeRespons.EventData> in_data_list){
			info_data_count_ = in_data_list.Count;

			for (int i = 0; i < in_data_list.Count; i++) {
				_createAnnounceItem (i, in_data_list[i]);
			}
			// With exactly two events the pair is spawned a second time, giving four balloons with
			// ids 0, 1, 0, 1; any other count gives one balloon per event.
			if (info_data_count_ == 2) {
				for (int i = 0; i < in_data_list.Count; i++) {
					_createAnnounceItem (i, in_data_list[i]);
				}
			}
		}

		void _createAnnounceItem(int in_id,titleHomeRespons.EventData in_data){
			var l_object = spawn_pool_.Spawn (prefab_.name);
			container_.AddChild (l_object);
			l_object.localScale = Vector3.one;
			var bal_object = l_object.GetComponent<AnnounceBalloonObject>();
			bal_object.init();
			bal_object.setEventBalloonSetteing (in_id, in_data);
			announce_list_.Add (bal_object);
		}

		void Awake () {
			spawn_pool_ = PathologicalGames.PoolManager.Pools.Create("raid_" + prefab_.GetType().Name);
			spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(prefab_.transform));
		}

		void OnDestroy(){
			// DespawnAll runs only when at least one balloon was spawned.
			if (announce_list_.Count > 0) {
				spawn_pool_.DespawnAll ();
			}
		}
	}
}
