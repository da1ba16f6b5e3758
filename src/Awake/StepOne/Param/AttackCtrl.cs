using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepOne.Param{
	public class AttackCtrl : MonoBehaviour {

		[SerializeField]
		private UILabel	_NumLabel;

		public void SetParam( int attack )
		{
			_NumLabel.text = attack.ToString();
		}

	}
}
