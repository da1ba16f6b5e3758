/*
 * Builds a draggable present icon that creates its child ItemIcon from the prefab on first use, in
 * SetData or SetShadow. Dragging works on a clone, which grays the original and copies its drop
 * action. On release, the clone runs that action only if it was dropped on an object named
 * DropCollider, then turns the original white again.
 */
using UnityEngine;
using System;

public class PresentItem : UIDragDropItem
{
	[SerializeField]
	private BoxCollider collider_;
	private System.Action action_data_;
	private PresentItem original_item;
	[SerializeField]
	private Common.ItemIcon icon_prefab_;
	private Common.ItemIcon icon_;

	public System.Action action_data
	{
		get
		{
			return this.action_data_;
		}
	}

	public void setCollider(bool in_enabled)
	{
		this.collider_.enabled = in_enabled;
	}

	public void setDropAction(System.Action _action)
	{
		this.action_data_ = _action;
	}

	/// <summary>
	/// Unlike SetData and SetShadow, this does not create the icon, so one of them must have run
	/// first.
	/// </summary>
	public void SetColor(Color color)
	{
		this.icon_.setColor(color);
	}

	public void SetData(Common.ItemIcon.ItemCategory in_type, int in_id, int in_lv = 0, int in_awake = 0)
	{
		this.CreateIcon();
		this.icon_.chanageIcon(in_type, in_id, in_lv, in_awake, 0, 0);
		this.icon_.setItemTag(true);
	}

	public void SetShadow(bool is_show)
	{
		this.CreateIcon();
		this.icon_.setShadow(is_show);
	}

	protected override void OnClone(GameObject original)
	{
		this.original_item = original.GetComponent<PresentItem>();
		this.original_item.SetColor(Color.gray);
		this.action_data_ = this.original_item.action_data_;
		// Raises the clone's panel depth by one so it draws above the original; the item must
		// carry a UIPanel.
		gameObject.GetComponent<UIPanel>().depth++;
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		if (surface != null && surface.name == "DropCollider")
		{
			Debug.Log("Hit");
			if(action_data_ != null)
			{
				action_data_();
			}
		}

		Debug.Log("Hit Object : " + (surface != null ? surface.name : "null"));
		// original_item is assigned only in OnClone, so this path relies on the released item
		// being a clone.
		this.original_item.SetColor(Color.white);
		base.OnDragDropRelease(surface);
	}

	private void CreateIcon()
	{
		if (null == this.icon_)
		{
			this.icon_ = UnityEngine.Object.Instantiate<Common.ItemIcon>(this.icon_prefab_);
			Transform transform = this.icon_.transform;
			transform.SetParent(base.transform, false);
			transform.localPosition = new Vector3(0f, 0f, 0f);
			transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
