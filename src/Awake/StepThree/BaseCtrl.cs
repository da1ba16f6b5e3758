using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Awake.StepThree{
	public class BaseCtrl : MonoBehaviour {
		/// <summary>
		/// アイテムネーム
		/// </summary>
		[SerializeField]UILabel _ItemNameLabel;
		/// <summary>
		/// ビフォーナンバー
		/// </summary>

		[SerializeField]UILabel _BeforeNumLabel;
		/// <summary>
		/// アフターナンバー
		/// </summary>
		[SerializeField]UILabel _AfterNumLabel;
		/// <summary>
		///ディフナンバー
		/// </summary>
		[SerializeField]UILabel _DiffNumLabel;

		/// <summary>
		/// 基本パラメータ
		/// </summary>
		/// <param name="itemName">Item name.</param>
		/// <param name="beforeNum">Before number.</param>
		/// <param name="afterNum">After number.</param>
		public void SetParam(string itemName,int beforeNum,int afterNum){
			this._ItemNameLabel.text = itemName;
			this._BeforeNumLabel.text = beforeNum.ToString();
			this._AfterNumLabel.text = afterNum.ToString();
			this._DiffNumLabel.text = (beforeNum -afterNum).ToString()+"▼";
		}
	}
}
