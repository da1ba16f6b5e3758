/*
 * Creates the banner cells for the home menu from a pooled EventBannerItem prefab, placing each
 * one in a UIGrid. Awake creates the pool that createItem spawns from. getItemLengthY gives the
 * grid's total height, which the controller uses as its lower scroll bound. OnDestroy despawns the
 * pooled cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

// バナーリストの作成
namespace HomeMenu
{
	public class EventBannerListControl : MonoBehaviour
	{
		[SerializeField] private EventBannerItem prefab_ = null;
		[SerializeField] private UIGrid container_ = null;

		private List<EventBannerItem> event_banner_list_ = new List<EventBannerItem>();
		private SpawnPool spawn_pool_;

		public List<EventBannerItem> event_banner_list
		{
			get { return this.event_banner_list_; }
		}

		// データセットしてリスト生成
		public void createItem(List<WebClient.API.titleHomeBannerResponse.BannerData> in_data_list, System.Action<WebClient.API.titleHomeBannerResponse.BannerData> in_callback)
		{
			for(int i = 0; i < in_data_list.Count; i++)
			{
				// Each clone gets a two-digit index suffix, such as 03 for index 3, and is drawn
				// at z -1.
				Transform clone = this.spawn_pool_.Spawn(prefab_.name);
				clone.name = this.prefab_.name + "_" + i.ToString("D2");
				container_.AddChild(clone);

				Vector3 clone_pos = clone.localPosition;
				clone_pos.z = -1f;
				clone.localPosition = clone_pos;
				clone.localScale = Vector3.one;
				EventBannerItem event_banner = clone.GetComponent<EventBannerItem>();
				// The loop index becomes the item's banner_id, so ids follow list order.
				event_banner.setEventData(i, in_data_list[i], in_callback);
				this.event_banner_list_.Add(event_banner);
			}
		}

		public float getItemLengthY()
		{
			// Example: a cellHeight of 120 with 5 grid children gives 600. Every child of the grid
			// is counted.
			return this.container_.cellHeight * this.container_.GetChildList().Count;
		}

		private void Awake()
		{
			// The pool is named after the prefab component's type name and must exist before
			// createItem runs.
			this.spawn_pool_ = PoolManager.Pools.Create(this.prefab_.GetType().Name);
			this.spawn_pool_.CreatePrefabPool(new PrefabPool(this.prefab_.transform));
		}

		private void OnDestroy()
		{
			if(this.event_banner_list_.Count > 0)
			{
				this.spawn_pool_.DespawnAll();
			}
		}
	}
}
