/*
 * Manages a scrolling grid of chapter entries: callers clone the prefab, add each clone to the
 * grid, then lay them out with Reposition. GetChildList and RemoveAllItems briefly clear the
 * grid's hideInactive flag so inactive children are included, then restore it.
 */
using System.Collections.Generic;
using UnityEngine;


namespace QuestSelect {
public class QuestSelectChapter : MonoBehaviour {

	[SerializeField]
	private UnityEngine.Transform _ItemPrefab;

	[SerializeField]
	protected UIScrollView _ScrollView;
		
	[SerializeField]
	protected UIGrid _Grid;

	/// <summary>
	/// _ItemPrefabを Instantiateして返す
	/// </summary>
	public Transform CreateItemInstance() {

		var instance = Instantiate(_ItemPrefab);
		return instance;
	}

	public void AddItem(UnityEngine.Transform item) {

		this._Grid.AddChild(item);
	}

	public List<UnityEngine.Transform> GetChildList(bool is_all = false) {
		bool tmp = this._Grid.hideInactive;
		if (is_all) {
			this._Grid.hideInactive = false;
		}

		List<Transform> child_list = this._Grid.GetChildList();
		this._Grid.hideInactive = tmp;

		return child_list;
	}

	public void RemoveAllItems() {
		bool tmp = this._Grid.hideInactive;
		this._Grid.hideInactive = false;
		
		this._Grid.GetChildList().ForEach((c) => {
			// Unparenting first takes the child out of the grid right away, since Destroy only
			// completes later in the frame.
			c.parent = null;
			Destroy(c.gameObject);
			this._Grid.RemoveChild(c);
		});
		
		this._Grid.hideInactive = tmp;
		this.gameObject.SetActive(false);
	}

	public void SetEnableItems(bool is_enable) {
		this._Grid.GetChildList().ForEach((c) => {
			// Each listed child must carry a BoxCollider, or this throws.
			c.GetComponent<BoxCollider>().enabled = is_enable;
		});
	}
	
	public void Reposition(bool is_reset = true) {
		this.gameObject.SetActive(true);
		
		this._Grid.GetChildList().ForEach((c) => {
			// Clearing offsets and scale before Reposition lets the grid place every cell from the
			// same starting state.
			c.localPosition = Vector3.zero;
			c.localScale = Vector3.one;
		});

		if (is_reset) {
			this._ScrollView.ResetPosition();
		}

		this._Grid.Reposition();
		
		this._ScrollView.InvalidateBounds();
		this._ScrollView.OnScrollBar();
	}

	public float GetCellHeight() { return this._Grid.cellHeight; }
}
} // QuestSelect
