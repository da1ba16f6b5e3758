/*
 * Shows a marker for each parameter the enhancement will raise, with one flag per parameter.
 */
using UnityEngine;

/*
ForceListCtrl
どのパラメータにセットするか
を指定する所
*/
namespace TrainingSelect_PowerUp
{
    public class ForceListCtrl : MonoBehaviour
    {
        [SerializeField]
        GameObject _struggle;
        [SerializeField]
        GameObject _endurance;
        [SerializeField]
        GameObject _prana;
        [SerializeField]
        GameObject _limited;

        /*
        xxx_Flg の０は強化しない、１は強化するの印
        */
        public void SetParam(int struggleFlg, int enduranceFlg, int pranaFlg, int limitedFlg)
        {
            // Only a flag of exactly 1 does anything, and it only activates. Any other value
            // leaves the object as it is, so markers shown by an earlier call stay shown.
            if (struggleFlg == 1)
            {
                _struggle.SetActive(true);
            }
            if (enduranceFlg == 1)
            {
                _endurance.SetActive(true);
            }
            if (pranaFlg == 1)
            {
                _prana.SetActive(true);
            }
            if (limitedFlg == 1)
            {
                _limited.SetActive(true);
            }
        }
    }
}
