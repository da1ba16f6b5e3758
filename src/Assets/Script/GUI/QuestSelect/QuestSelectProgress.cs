/*
 * Shows quest completion as a bar and a truncated percent label.
 */
using UnityEngine;

namespace QuestSelect {
public class QuestSelectProgress : MonoBehaviour {

	[SerializeField]
	private UIProgressBar _Bar;

	[SerializeField]
	private UILabel _Label;

	public void Move(int current_turn, int total_turn) {

		// Values above 1 are capped, so 7 of 5 turns reads 100%, and 2 of 3 turns gives 66% after
		// truncation.
		float progress = (float)current_turn / total_turn;
		if (progress > 1) {
			progress = 1;
		}

		float parcent = progress * 100;

		LeanTween.value(this.gameObject, MoveVal, 0, progress, 0);

		this._Label.text = string.Format("{0}%", (int)parcent);
	}

	private void MoveVal(float val) {

		this._Bar.value = val;
	}
}
}
