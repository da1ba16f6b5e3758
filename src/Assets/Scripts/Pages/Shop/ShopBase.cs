/*
 * Shared base for shop lists. Subclasses fill grid_ in CreateItem, and RecreateItem rebuilds the
 * list while keeping the scroll position. Helpers clear the grid and instantiate cells under it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショても新しいショップを作る上で動作を共通化するためのクラス
/// </summary>
public class ShopBase<T, T2> : MonoBehaviour
{
	[SerializeField] protected UIGrid grid_;
	[SerializeField] protected GameObject cell_;
	[SerializeField] protected UIScrollBar bar_;
	[SerializeField] protected GameObject scroll_view_;
	
	// 初期チェックフラグ（開いている中でItemCreateされているか）
	public bool is_created { get; protected set; }
	
	protected List<T2>shopData;
		
	public virtual void CreateItem(List<T2> shopLists, Action<T, T2> callback)
	{}


	/// <summary>
	/// On the first call is_created is false, so nothing is saved or deleted and the view keeps its
	/// initial position. Later calls save the scroll, delete the old cells, create new ones and
	/// restore the saved position.
	/// </summary>
	public virtual void RecreateItem(List<T2> shopLists, Action<T, T2> callback)
	{
		// 初回じゃなければスクロール座標を保存
		if(is_created)
		{	
			SaveScrollPosition();
			DeleteItem();
		}
		
		CreateItem(shopLists, callback);
		
		// 初回じゃなければスクロール座標をロード
		if(is_created)
		{
			LoadScrollPosition();
		}
		
		is_created = true;
	}


	public void SetActive(bool is_active)
	{
		gameObject.SetActive(is_active);
		bar_.alpha = 0;
	}

	public virtual void DeleteItem()
	{		
		// すでに作られているアイテムをすべて削除
		grid_.GetChildList().ForEach((Transform c) =>
		{
			 // Destroy takes effect at the end of the frame, so detaching and removing the child
			 // takes it out of the grid at once.
			 c.parent = null;
			Destroy(c.gameObject);
			grid_.RemoveChild(c);
		});
	}

	private Vector3 prev_scroll_pos_ = new Vector3(0, 0, 0);

	private Vector2 prev_scroll_offset_ = new Vector2(0, 0);

	public void ResetScrollPosition()
	{
		scroll_view_.GetComponent<UIScrollView>().ResetPosition();
	}

	public void SaveScrollPosition()
	{
		prev_scroll_pos_ = scroll_view_.GetComponent<UIScrollView>().transform.localPosition;
		prev_scroll_offset_ = scroll_view_.GetComponent<UIScrollView>().panel.clipOffset;
	}

	public void LoadScrollPosition()
	{
		// The SpringPanel is disabled while the position is set and its target is moved to the
		// saved position, so once it is re-enabled it does not pull the view elsewhere.
		SpringPanel sp = scroll_view_.GetComponent<SpringPanel>();

		if (sp != null) {
			sp.enabled = false;
			sp.target = prev_scroll_pos_;
		}

		scroll_view_.GetComponent<UIScrollView>().transform.localPosition = prev_scroll_pos_;
		scroll_view_.GetComponent<UIScrollView>().panel.clipOffset = prev_scroll_offset_;

		if (sp != null) {
			sp.enabled = true;
		}
	}
	
	/// <summary>
	/// Instantiates a copy of chald, adds it to the grid and resets its local position and scale.
	/// </summary>
	protected GameObject ParentSet(UIGrid parent, GameObject chald)
	{	
		GameObject _obj = Instantiate(chald) as GameObject;
		parent.AddChild(_obj.transform);
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localScale = Vector3.one;

		return _obj;
	}
}
