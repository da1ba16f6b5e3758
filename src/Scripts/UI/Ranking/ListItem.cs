/*
 * Draws one row of a scrollable ranking-reward grid: up to five reward icons, a score label, a
 * current-position marker and label, a frame tinted by whether the reward is obtained, and a box
 * picture. Initialize builds the icon pool once, and SetData reuses it on each call, so one row
 * can be refilled with new Data. When Data has no ready texture, SetData starts a load through its
 * loader, and the private LoadTexture shows the result when the loader calls back.
 */
using System;
using UnityEngine;

namespace Ranking.UI {
	public class ListItem : MonoBehaviour, UIScrollableGridItemInterface<ListItem.Data> {
		public class Data {
			public class RewardItem{
				public Master.MasterRewardData data;
				public string name;
			}

			public RewardItem[] rewardItems;

			public string label;
			public string nowIconName;
			public bool nowLabel;
			public bool get;

			public string textureName;
			public CachedLoader<Texture> textureLoader;
			public Texture texture;

			public Data() {
			}

			public void LoadTexture(Texture texture)
			{
				this.texture = texture;
			}
		}

		private const int REWARD_ITEM_MAX = 5;

		[SerializeField]
		private GameObject iconPrefab;

		[SerializeField]
		private UIGrid grid;

		[SerializeField]
		private UILabel scoreLabel;

		[SerializeField]
		private UISprite nowIcon;

		[SerializeField]
		private UILabel nowLabel;

		[SerializeField]
		private UISprite frameImage;

		[SerializeField]
		private UITexture boxImage;

		[SerializeField]
		private Color normalColor = Color.white;

		[SerializeField]
		private Color getColor = Color.white;

		private RewardItemIcon[] icons;

		private CachedLoaderHandle textureLoaderHandle;

		public ListItem() {
		}

		/// <summary>
		/// Icons are created only while the pool is still null, so repeated calls add none;
		/// Reposition still runs on every call to lay out the grid again.
		/// </summary>
		public void Initialize() {
			if(icons == null) {
				var gridTransform = grid.transform;

				icons = new RewardItemIcon[REWARD_ITEM_MAX];
				for(var i = 0; i < icons.Length; i++) {
					var obj = UnityEngine.Object.Instantiate(iconPrefab) as GameObject;
					obj.name = iconPrefab.name;
					var icon = obj.GetComponent<RewardItemIcon>();
					icon.Initialize();
					icon.transform.SetParent(gridTransform, false);
					icons[i] = icon;
				}
			}
				
			grid.Reposition();
		}

		public void SetData(Data data) {
			if(icons == null) {
				Initialize();
			}

			for(var i = 0; i < icons.Length; i++) {
				var icon = icons[i];
				// Only the first REWARD_ITEM_MAX rewards are drawn: with three rewards, icons 0 to
				// 2 are filled and shown and icons 3 and 4 are hidden, and any reward past the
				// fifth is dropped.
				if(i < data.rewardItems.Length) {
					
					var item = data.rewardItems[i];
					icon.Set(
						(Common.ItemIcon.ItemCategory)item.data.type,
						item.data.itemId,
						item.name,
						item.data.cnt
					);
					
					icon.gameObject.SetActive(true);
				} else {
					icon.gameObject.SetActive(false);
				}
			}

			if(data.label != null) {
				scoreLabel.text = data.label;
				scoreLabel.gameObject.SetActive(true);
			} else {
				scoreLabel.gameObject.SetActive(false);
			}

			if(data.nowIconName != null) {
				nowIcon.spriteName = data.nowIconName;
				nowIcon.MakePixelPerfect();
				nowIcon.gameObject.SetActive(true);
			} else {
				nowIcon.gameObject.SetActive(false);
			}

			nowLabel.gameObject.SetActive(data.nowLabel);

			// A row whose reward is obtained gets getColor and any other row gets normalColor,
			// both set in the inspector.
			frameImage.color = (!data.get) ? normalColor : getColor;

			// The handle from the previous SetData is released before a new load may start, so
			// each row holds at most one handle at a time.
			if(textureLoaderHandle != null) {
				textureLoaderHandle.Dispose();
				textureLoaderHandle = null;
			}

			if(data.texture != null) {
				boxImage.mainTexture = data.texture;
				boxImage.gameObject.SetActive(true);
			} else {
				boxImage.gameObject.SetActive(false);
				// With no ready texture the box stays hidden until the loader calls back, and it
				// stays hidden for good if either the name or the loader is missing.
				if(data.textureName != null && data.textureLoader != null) {
					textureLoaderHandle = data.textureLoader.Load(data.textureName, LoadTexture);
				}
			}
		}

		/// <summary>
		/// A null result leaves the box hidden.
		/// </summary>
		private void LoadTexture(Texture texture) {
			if(texture != null) {
				boxImage.mainTexture = texture;
				boxImage.gameObject.SetActive(true);
			}
		}
	}
}
