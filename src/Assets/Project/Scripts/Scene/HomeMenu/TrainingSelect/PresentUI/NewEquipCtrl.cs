using UnityEngine;

namespace TrainingSelect_Present
{
    // アイテム系の管理
    public class NewEquipCtrl : MonoBehaviour
    {
        [SerializeField]
        ExpMng _BeforeExp;
        [SerializeField]
        ExpMng _AfterExp;

        /// <summary>
        /// 衣装、武器変化前のパラメータを設定
        /// </summary>
        /// <param name="in_level">レベル</param>
        /// <param name="in_exp">経験値</param>
		public void SetBeforeParam(int in_level, int in_exp)
        {
			_BeforeExp.SetParam(in_level, in_exp);
        }

        /// <summary>
        /// 衣装、武器変化後のパラメータを設定
        /// </summary>
        /// <param name="in_level">レベル</param>
        /// <param name="in_exp">経験値</param>
        /// <param name="in_beforeExp">変化前の経験値</param>
		public void SetAfterParam(int in_level, int in_exp, int in_beforeExp)
        {
			_AfterExp.SetParam(in_level, in_exp, in_beforeExp);
        }
    }
}
