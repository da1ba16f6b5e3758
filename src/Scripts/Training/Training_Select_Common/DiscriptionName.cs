/*
 * Writes the given name to the single label.
 */
using UnityEngine;

namespace TrainingSelect_Common
{
	public class DiscriptionName : MonoBehaviour {

		[SerializeField]
		private UILabel _Label;

		public void Initialize(string name){
			_Label.text = name;
		}
	}
}
