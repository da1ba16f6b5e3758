/*
 * Shows an evolution rating as star sprites: filled up to the current value, empty up to the
 * maximum and hidden past it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TrainingSelect_PowerUp {
	public class BottomUIAwakeCtrl : MonoBehaviour {
		#region staticParam
		#endregion

		#region const params
		#endregion

		#region serializeFields
		[SerializeField] private List<UISprite> _StarList;

		#endregion
		#region public Functions
		public void SetParam(int in_evolution,int in_evolutionMax)
		{
			foreach(var map in _StarList) {
				map.spriteName = "weapon_star_big_null";
				map.enabled = true;
			}
			
			
			// E.g. 2 of max 4 with five stars: indexes 0-1 filled, 2-3 empty, 4 hidden.
			for(int i=0; i<_StarList.Count; i++) {
				if(in_evolution > i) {
					_StarList[i].spriteName = "weapon_star_big";
				}
				
				if(in_evolutionMax <= i) {
					_StarList[i].enabled = false;
				}
			}
		}
		#endregion
	}
}
