/*
 * Shows a step counter as "step / maxStep", and switches the text to maxColor once the step
 * reaches or passes the maximum.
 */
using UnityEngine;


namespace Gacha2.UI
{
    public class StepDisplay : MonoBehaviour
    {
        [SerializeField]
        private UISprite bg00;

        [SerializeField]
        private UILabel stepText;

        [SerializeField]
        private UILabel maxStepText;

        [SerializeField]
        private UILabel slashText;

        [SerializeField]
        private Color normalColor;



        [SerializeField]
        private Color maxColor;


        public void SetData(int step, int maxStep)
        {
            stepText.text = step.ToString();
            maxStepText.text = maxStep.ToString();

            bg00.color = normalColor;

            //ステップ数が現在のステップと異なれば、通常の表示
            if (step < maxStep)
            {
                stepText.color = normalColor;
            }

            //ステップ数が現在のステップと同じならば、Max状態の表示
            else
            {
                stepText.color = maxColor;
                maxStepText.color = maxColor;
                slashText.color = maxColor;
            }
        }



    }
}
