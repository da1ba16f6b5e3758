/*
 * Writes the instruction text that names the available reinforce points and hands that amount to
 * FieldCtrl as the largest the player may choose. NowPoint reads back the chosen amount.
 */
using UnityEngine;

namespace PowerUp
{
	public class SkillDescriptionCtrl : MonoBehaviour {

		#region SerializeField
		[SerializeField]
		private UILabel _Label;

		[SerializeField]
		private FieldCtrl _FieldCtrl;
		#endregion

		public int NowPoint { get { return _FieldCtrl.NowNum; } }

		public void SetParam(int point) {
			string str = "強化ポイントを";
			str +=  point.ToString();
			str += "まで使用してスキルの生成を行えます\n";
			str += "使用する強化ポイントの入力と、振り分けるパラメータを選択してください";
			_Label.text = str;
			_FieldCtrl.Initialize(point);
		}
	}
}
