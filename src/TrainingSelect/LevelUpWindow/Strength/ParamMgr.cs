/*
 * Forwards values to the ParamCtrl whose GameObject name matches the key. The name table is filled
 * in Awake, so calls made before Awake are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// レベルアップ表示のパラメータのカスタムオブジェクト.
    /// </summary>
    public class ParamMgr : MonoBehaviour
    {
        [SerializeField]
        private List<ParamCtrl> _ParamCtrl;


        private Dictionary<string, ParamCtrl> _Param = new Dictionary<string, ParamCtrl>();
        //==========================================
        private void Awake()
        {
            foreach (var ctrl in _ParamCtrl)
            {
                // Assigning through the indexer lets a later control with a duplicate name replace
                // the earlier one instead of throwing.
                _Param[ctrl.gameObject.name] = ctrl;
            }
        }

        public void SetParam(string keyName, int num, int diff)
        {
            if (keyName == null) { return; }
            ParamCtrl ctrl;
            // Unknown keys and null entries are skipped.
            if (!_Param.TryGetValue(keyName, out ctrl) || ctrl == null) { return; }
            ctrl.SetParam(num, diff);
        }
    }
}
