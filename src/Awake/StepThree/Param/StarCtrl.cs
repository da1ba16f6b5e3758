/*
 * Activates the first evolMax star objects and gives the first evolNum of them the
 * "weapon_star_big" sprite.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TrainingSelect_LevelUpWindow.Awake.StepThree.Param{
	public class StarCtrl : MonoBehaviour {

		//個数可変やもしれないのでリストで
		//登録用
		[SerializeField]List<GameObject> _StarsList;
		const string _OnStarPath = "weapon_star_big";

		/// <summary>
		/// 進化先星数の状態を受け、表示スプライトを変更する
		/// </summary>
		/// <param name="evolNum">Evol number.</param>
		/// <param name="evolMax">Evol max.</param>
		public void SetParam(int evolNum, int evolMax) {
			// The list needs at least evolMax entries; evolNum 2 with evolMax 5 shows five stars,
			// two of them lit, and unlit ones keep their current sprite.
			for (int i = 0; i < evolMax; i++) {
				this._StarsList [i].SetActive (true);
				if (i < evolNum) {
					this._StarsList [i].GetComponent<UISprite> ().spriteName = _OnStarPath;
				}
			}
		}
	}
}
