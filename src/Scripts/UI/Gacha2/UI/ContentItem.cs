/*
 * One page of the gasha list, built from all gashas of one group. SetData takes the first gasha as
 * the one to draw, writes its cost line and starts loading its banner, while Start wires the
 * banner, lineup and reset buttons to events that pass this page to listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gacha2.UI
{
	/// <summary>
	/// ガシャ一覧のページ一つ（同じグループのガシャ）。バナーを押すと引き、箱のガシャはラインナップとリセットのボタンを持つ
	/// </summary>
	public class ContentItem : MonoBehaviour
	{
		[SerializeField] UILabel label;
		[SerializeField] UITexture banner;
		[SerializeField] UIDragScrollView dragScrollView;
		[SerializeField] UIButton contentsButton;
		[SerializeField] UIButton resetButton;

		/// <summary>グループのガシャ（並び順）</summary>
		[NonSerialized] public List<GachaAPIData.Gasha_Data> dataList;

		/// <summary>引くときに選べるガシャ（チケットのガシャはここから選ぶ）</summary>
		[NonSerialized] public List<GachaAPIData.Gasha_Data> currentDataList;

		/// <summary>ラインナップ（確率表）があるか</summary>
		[NonSerialized] public bool isLineup;

		/// <summary>チケットで引くガシャか</summary>
		[NonSerialized] public bool isTicket;

		/// <summary>箱の残り数</summary>
		[NonSerialized] public int userBoxCount;

		/// <summary>引くガシャ</summary>
		public GachaAPIData.Gasha_Data currentData { get; set; }

		CachedLoaderHandle textureLoaderHandle;

		public event Action<ContentItem> onClick;
		public event Action<ContentItem> onContentsClick;
		public event Action<ContentItem> onResetClick;

		public void Initialize(UIScrollView scrollView)
		{
			dragScrollView.scrollView = scrollView;
		}

		public void SetData(List<GachaAPIData.Gasha_Data> contents, GachaAPIData.Point_List_Data pointList, List<GachaAPIData.GashaLineup_Data> gashaLineup, Gacha.AssetLoader assetLoader)
		{
			dataList = contents;
			currentDataList = contents;
			// contents must hold at least one gasha; index 0 is the one shown and drawn.
			currentData = contents[0];
			// paymentType 3 is the case GachaUtility prices in tickets only.
			isTicket = currentData.paymentType == 3;
			isLineup = gashaLineup.Count > 0;
			userBoxCount = currentData.userBoxCount;

			var consume = GachaUtility.GetConsumeItemData(currentData, pointList);
			// Box-style and drawType 2 gashas state the draw count along with the cost; the others
			// state only the cost.
			if (GachaUtility.IsBoxPrefab(currentData) || currentData.drawType == 2)
			{
				label.text = string.Format("「{0}」{1}{2}で{3}回引く(所持数{4})", consume.useItemName, consume.useItemCount, consume.itemUnitName, consume.playCount, consume.possessionItemCount);
			}
			else
			{
				label.text = string.Format("「{0}」{1}{2}で引く(所持数{3})", consume.useItemName, consume.useItemCount, consume.itemUnitName, consume.possessionItemCount);
			}

			// Any earlier banner load handle is disposed before a new one is kept, so a page holds
			// one handle at a time; an empty banner1 leaves the current texture in place.
			CancelTextureLoad();
			if (!string.IsNullOrEmpty(currentData.banner1))
			{
				textureLoaderHandle = assetLoader.texture.Load(currentData.banner1, LoadTextureCallback);
			}
		}

		/// <summary>
		/// ボタンの透明度（ページをめくる間は消す）
		/// </summary>
		public void SetButtonAlpha(float alpha)
		{
			// Either button may be unassigned, so each is checked before fading.
			if (contentsButton != null)
			{
				contentsButton.GetComponent<UISprite>().alpha = alpha;
			}
			if (resetButton != null)
			{
				resetButton.GetComponent<UISprite>().alpha = alpha;
			}
		}

		void LoadTextureCallback(Texture texture)
		{
			banner.mainTexture = texture;
			// MakePixelPerfect sizes the widget to the loaded texture.
			banner.MakePixelPerfect();
		}

		void CancelTextureLoad()
		{
			if (textureLoaderHandle != null)
			{
				textureLoaderHandle.Dispose();
				textureLoaderHandle = null;
			}
		}

		void Start()
		{
			// Handlers are added once here, and the banner must carry a UIButton.
			EventDelegate.Add(banner.GetComponent<UIButton>().onClick, OnClick);
			if (contentsButton != null)
			{
				EventDelegate.Add(contentsButton.onClick, OnContentsClick);
			}
			if (resetButton != null)
			{
				EventDelegate.Add(resetButton.onClick, OnResetClick);
			}
		}

		void OnDestroy()
		{
			// Any pending banner load handle is disposed along with the page.
			CancelTextureLoad();
		}

		void OnClick()
		{
			if (onClick != null)
			{
				onClick(this);
			}
		}

		void OnContentsClick()
		{
			if (onContentsClick != null)
			{
				onContentsClick(this);
			}
		}

		void OnResetClick()
		{
			if (onResetClick != null)
			{
				onResetClick(this);
			}
		}
	}
}
