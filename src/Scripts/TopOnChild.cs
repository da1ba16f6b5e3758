/*
 * Watches this object's children inside an NGUI scroll view and reports through onTop the active
 * child nearest the view's leading edge, only when that child changes.
 */
using UnityEngine;

/// <summary>
/// スクロールビューの先頭 (左端、縦スクロールなら上端) に来ている子が変わった時に onTop を呼ぶ
/// </summary>
public class TopOnChild : MonoBehaviour
{
	public delegate void OnTopCallback(GameObject top_object);

	public OnTopCallback onTop;

	private GameObject top_object_;

	private void Update()
	{
		var scroll_view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (scroll_view == null)
		{
			return;
		}
		var panel = scroll_view.panel;
		var clip = panel.finalClipRegion;
		bool vertical = scroll_view.movement == UIScrollView.Movement.Vertical;
		GameObject top = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			var position = panel.transform.InverseTransformPoint(child.position);
			// finalClipRegion holds centre and size, so the edge is the top (y + height/2) when
			// vertical, else the left (x − width/2); with clip x 0 and width 400 the edge is −200,
			// and a child at −180 (distance 20) beats one at 20 (distance 220).
			float distance = vertical ? Mathf.Abs(position.y - (clip.y + clip.w * 0.5f)) : Mathf.Abs(position.x - (clip.x - clip.z * 0.5f));
			if (distance < min)
			{
				min = distance;
				top = child.gameObject;
			}
		}
		if (top != null && top != top_object_)
		{
			top_object_ = top;
			if (onTop != null)
			{
				onTop(top);
			}
		}
	}
}
