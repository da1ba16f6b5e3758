/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.ItemLevelUpWindow {
	public class ItemLevelUpWindowCtrl : MonoBehaviour {
	}
}
