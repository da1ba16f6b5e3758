/*
 * Writes text telling the player how many enhancement points may be spent, then sets up the
 * attached FieldCtrl with that count as its maximum. NowPoint reports the field's current choice.
 */
using UnityEngine;

/*
SkillDescriptionCtrl
スキル訓練を素材にして強化する際の説明を書きます
また、その際にFieldCtrlの使用制限をかけます
*/
namespace TrainingSelect_PowerUp
{
    public class SkillDescriptionCtrl : MonoBehaviour
    {
        [SerializeField]
        UILabel _Label;
        [SerializeField]
        FieldCtrl _FieldCtrl;

        public int NowPoint
        {
            get{return _FieldCtrl.NowNum;}
        }

        public void SetParam(int point)
        {
            string text = "強化ポイントを";
            text += point.ToString();
            text += "まで使用してスキルの生成を行えます\n";
            text += "使用する強化ポイントの入力と、振り分けるパラメータを選択してください";

            _Label.text = text;

            // The field's range becomes 1 to point, and its value resets to 1.
            _FieldCtrl.Initialize(point);
        }
    }
}
