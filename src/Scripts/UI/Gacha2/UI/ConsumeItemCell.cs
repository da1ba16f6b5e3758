/*
 * Shows one gacha cost option as a cell with a name label and an "owned/needed" count, and enables
 * its button only when consume data says it is playable. On click it writes its gasha data into
 * the shared ContentItem's currentData before invoking onClick, so the handler sees which option
 * was chosen.
 */
using UnityEngine;
using Gacha;

namespace Gacha2.UI
{
	public class ConsumeItemCell : MonoBehaviour
	{
		[SerializeField]
		UILabel consumeItemName;

		[SerializeField]
		UILabel possessionItemCount;

		[SerializeField]
		UIButton gachaButton;

		[SerializeField]
		Color disableColor;

		[SerializeField]
		float textSpacing = 16.0f;

		public System.Action<ContentItem> onClick;

		GachaAPIData.Gasha_Data data;

		ContentItem contentItem;
	
		public void SetData( ContentItem contentItem, GachaAPIData.Gasha_Data data, GachaAPIData.Point_List_Data pointList)
		{
			ConsumeItemData consumeItemData = GachaUtility.GetConsumeItemData (data, pointList);
			this.data = data;
			this.contentItem = contentItem;
			consumeItemName.text = consumeItemData.useItemName + ":";
			Vector2 size = consumeItemName.localSize;
			// Places the count label right after the name text. For example, a name at x 0 with
			// width 120 and spacing 16 puts the count at x 136.
			possessionItemCount.transform.localPosition = consumeItemName.transform.localPosition + new Vector3 (size.x + textSpacing, 0, 0);
			if (!consumeItemData.playable) {
				possessionItemCount.color = disableColor;
			}
			possessionItemCount.text = consumeItemData.possessionItemCount + "/" + consumeItemData.useItemCount;
			gachaButton.isEnabled = consumeItemData.playable;
		}

		void Start()
		{
			EventDelegate.Add (gachaButton.onClick, OnClick);
		}

		void OnClick()
		{
			if (onClick != null) {
                // Runs only when a handler is assigned, and overwrites currentData on the
                // ContentItem shared by every cell built for it.
                contentItem.currentData = data;
				onClick (contentItem);
			}
		}
	}
}
