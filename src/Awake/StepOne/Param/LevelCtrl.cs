using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepOne.Param{
	public class LevelCtrl : MonoBehaviour {

		[SerializeField]
		private UILabel	_NowLevelLabel;
		[SerializeField]
		private UILabel	_MaxLevelLabel;

		public void SetParam( int nowLevel , int maxLevel )
		{
			_NowLevelLabel.text = nowLevel.ToString();
			_MaxLevelLabel.text = maxLevel.ToString();
		}

	}
}
