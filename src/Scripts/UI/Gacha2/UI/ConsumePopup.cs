/*
 * Fills a scrolling grid with one ConsumeItemCell per gasha, clearing old cells first. Every cell
 * gets the same ContentItem and onClick. The grid is left inactive until the ResetScrollPosition
 * coroutine activates it and returns the scroll view to its start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gacha;

namespace Gacha2.UI
{
	public class ConsumePopup : MonoBehaviour
	{
		[SerializeField]
		ConsumeItemCell itemPrefab;

		[SerializeField]
		UIGrid grid;

		[SerializeField]
		UIScrollView scrollView;

		public void SetData( ContentItem contentItem, List<GachaAPIData.Gasha_Data> gashas, GachaAPIData.Point_List_Data pointList, Action<ContentItem> onClick )
		{
			Clear ();
			foreach (var gasha in gashas) {
				var consumeItemCell = Instantiate (itemPrefab);
				consumeItemCell.SetData (contentItem, gasha, pointList);
				consumeItemCell.onClick = onClick;
				grid.AddChild (consumeItemCell.transform);
				// Scale is forced to one after the cell joins the grid.
				consumeItemCell.transform.localScale = Vector3.one;
			}
			// Kept hidden until ResetScrollPosition runs.
			grid.gameObject.SetActive( false );
		}

		public void Clear()
		{
			grid.GetChildList ().ForEach( delegate(Transform c) {
				// Each child is detached before it is destroyed, and is also removed from the
				// grid's own list.
				c.parent = null;
				GameObject.Destroy(c.gameObject);
				grid.RemoveChild(c);
			});
		}

		public IEnumerator ResetScrollPosition()
		{
			grid.gameObject.SetActive( true );
			scrollView.ResetPosition ();
			// Drag amount (0, 0) moves the view back to its start without animation.
			scrollView.SetDragAmount (0, 0, false);
			yield return null;
		}
	}
}
