/*
 * Shows a level and an experience value through two ExpCtrl rows and, when a prior value is given,
 * the gap between them in _DiffExp.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
	// 武器のやつ
	public class ExpMng : MonoBehaviour
	{
		[SerializeField]
		ExpCtrl _Level;        // レベル
		[SerializeField]
		ExpCtrl _Exp;            // 経験値
		[SerializeField]
		UILabel _DiffExp;
	
		/// <summary>
		/// レベルと経験値を設定する
		/// </summary>
		/// <param name="in_level">レベル</param>
		/// <param name="in_exp">経験値</param>
		/// <param name="in_beforeExp">変化前の経験値（-1で差分なし）</param>
		public void SetParam(int in_level, int in_exp, int in_beforeExp = -1)
		{
			_Level.SetParam(in_level);
			_Exp.SetParam(in_exp);

            // -1 is the no-difference sentinel, and a null _DiffExp is skipped; e.g. before 120
            // and exp 100 give "(20▲)".
            if(in_beforeExp != -1 && _DiffExp != null)
            {
                _DiffExp.text = "(" + (in_beforeExp - in_exp) + "▲)";
            }
		}
	}

}
