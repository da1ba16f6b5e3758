/*
 * Base for gacha page lists that keep one page group per type, each with its own root, centering
 * helper and wrap layout. Only one group is shown at a time: SetRootActive hides the previous
 * group, shows the new one and sizes the indicator to its page count. SavePosition and
 * LoadPosition carry the centered page's sibling index from one group to the next. Clear destroys
 * every group and drops the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガシャのページを種類ごとのまとまりで持ち、表示中のまとまりを中央寄せでめくる一覧の基底
/// </summary>
public abstract class Contents : MonoBehaviour
{
	/// <summary>
	/// ページのまとまり一つ
	/// </summary>
	public class ContentData
	{
		public GameObject contentRoot;
		public UICenterOnChild centerChild;
		public UIWrapContent2 wrapContent;
	}

	[SerializeField]
	protected UIScrollView scrollView;

	[SerializeField]
	protected Transform contentRoot;

	[SerializeField]
	protected ScrollIndicator indicator;

	[System.NonSerialized]
	public Dictionary<int, ContentData> contentDictionary;

	protected ContentData activeContent;

	/// <summary>
	/// 表示するページの位置
	/// </summary>
	protected int currentPosition;

	/// <summary>
	/// まとまりをすべて破棄する(破棄はフレームの終わり: 表示中のまとまりはそれまで位置を覚えられる)
	/// </summary>
	public void Clear()
	{
		if (contentDictionary != null)
		{
			foreach (var content in contentDictionary.Values)
			{
				Destroy(content.contentRoot);
			}
		}
		contentDictionary = null;
	}

	/// <summary>
	/// その種類のまとまりを表示する
	/// </summary>
	public void SetRootActive(int type)
	{
		if (activeContent != null)
		{
			activeContent.contentRoot.SetActive(false);
		}

		// For an unknown type, TryGetValue sets activeContent to null and no group is shown.
		// contentDictionary must not be null, so after Clear it has to be filled again before this
		// is called.
		contentDictionary.TryGetValue(type, out activeContent);
		if (activeContent != null)
		{
			indicator.SetIndicator(activeContent.contentRoot.transform.childCount);
			activeContent.contentRoot.SetActive(true);
		}
	}

	/// <summary>
	/// 中央にあるページの位置を覚える
	/// </summary>
	public void SavePosition()
	{
		// With no active group the lookup is skipped. A null centered object leaves the previously
		// saved position in place.
		GameObject center = activeContent == null ? null : GetCenterObject();
		if (center != null)
		{
			currentPosition = center.transform.GetSiblingIndex();
		}
	}

	/// <summary>
	/// 覚えた位置のページを中央にする
	/// </summary>
	public void LoadPosition()
	{
		if (activeContent != null)
		{
			Transform root = activeContent.contentRoot.transform;
			// The saved index is clamped to the current group's range, so a saved 5 with three
			// pages centers page 2. The group needs at least one page.
			activeContent.centerChild.CenterOn(root.GetChild(Mathf.Clamp(currentPosition, 0, root.childCount - 1)));
		}
	}

	/// <summary>
	/// 中央にあるページ
	/// </summary>
	public GameObject GetCenterObject()
	{
		return activeContent.centerChild.centeredObject;
	}
}
