/*
 * Builds a row of boss markers by cloning one template under a grid, then shows the first N of
 * them and switches some to their crushed look. Initialize and Dispose own the grid's children and
 * the cached items_ array. Set builds the row on first use, and Crush does nothing until items
 * exist.
 */
using System.Linq;
using UnityEngine;


namespace QuestSelect {

public class QuestSelectBoss : MonoBehaviour {

	[SerializeField]
	private UnityEngine.Transform _ItemOrigin;
	
	[SerializeField]
	private UIGrid _Grid;
	
	private QuestSelectBossItem[] items_;


	public void Initialize(int set) {
		if (this.items_ != null && this.items_.Length == set) {
			return;
		}
		
		this.Dispose();
		
		if (this._ItemOrigin == null || this._Grid == null) {
			return;
		}
		
		var parent = this._Grid.transform;
		
		for (int i = 0; i < set; ++i) {
			var instance = Instantiate(this._ItemOrigin);
			instance.SetParent(parent, false);
		}

		this._Grid.Reposition();
		
		this.items_ = this._Grid.GetChildList().Select(item => item.GetComponent<QuestSelectBossItem>()).ToArray();
	}
	
	public void Dispose() {
		if (this._Grid == null) {
			return;
		}
		
		var parent = this._Grid.transform;
		foreach (Transform child in parent) {
			Destroy(child.gameObject);
		}
		// Destroy only takes effect later in the frame, so detaching empties the grid now and lets
		// Initialize collect just the new clones.
		parent.DetachChildren();

		this.items_ = null;
	}
	
	public void Set(int set) {
		if (this.items_ == null) {
			this.Initialize(set);
		}
		
		if (this.items_ != null) {
			for (int i = 0; i < this.items_.Length; ++i) {
				var item = this.items_[i];
				// With 5 items and set 3, items 0 to 2 show and items 3 and 4 are hidden.
				var active = i < set;
				item.gameObject.SetActive(active);
				if (active) {
					item.Initialize();
				}
			}
		}
	}
	
	public void Crush(int set) {
		if (this.items_ != null) {
			set = Mathf.Min(set, this.items_.Length);
			for (int i = 0; i < set; ++i) {
				this.items_[i].Crush();
			}
		}
	}
}

} // QuestSelect
