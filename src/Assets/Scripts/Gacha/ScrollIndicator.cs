/*
 * Page dots for a scrolling list. SetIndicator rebuilds one dot per page under the grid, and
 * SetCurrent lights the dot at a given sibling index and dims the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページの位置の表示（ページの数だけ点を並べ、今のページの点を点ける）
/// </summary>
public class ScrollIndicator : MonoBehaviour
{
	[SerializeField]
	private UISprite dotPrefab;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private string onSpriteName;

	[SerializeField]
	private string offSpriteName;

	private List<UISprite> dots_ = new List<UISprite>();

	/// <summary>
	/// ページの数だけ点を並べる
	/// </summary>
	public void SetIndicator(int count)
	{
		foreach (UISprite dot in dots_)
		{
			// Dots are detached first because Destroy waits until the end of the frame; otherwise
			// the Reposition below would still lay out the old dots.
			dot.transform.SetParent(null);
			Destroy(dot.gameObject);
		}
		dots_.Clear();

		for (int i = 0; i < count; i++)
		{
			UISprite dot = Instantiate(dotPrefab);
			grid.AddChild(dot.transform);
			dot.gameObject.SetActive(true);
			dots_.Add(dot);
		}
		grid.Reposition();
	}

	/// <summary>
	/// 今のページの点を点ける
	/// </summary>
	public void SetCurrent(int index)
	{
		for (int i = 0; i < dots_.Count; i++)
		{
			// An index outside the range, such as -1, dims every dot.
			dots_[i].spriteName = i == index ? onSpriteName : offSpriteName;
		}
	}

	/// <summary>
	/// 中央に来たページの点を点ける（UICenterOnChild.onCenter）
	/// </summary>
	public void SetCurrent(GameObject centered)
	{
		// A null centered object counts as the first page.
		SetCurrent(centered == null ? 0 : centered.transform.GetSiblingIndex());
	}
}
