/*
 * Counts the characters whose newFlag equals 1 and shows that number on a badge. The badge is
 * hidden when there are none.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace TrainingSelect_TrainingSelect{
    public class TrainingSelectBadge : MonoBehaviour
    {
#region Serialize
        [SerializeField]
        UILabel _Num;
#endregion
#region Unity Event
        public void SetParam(List<Character> in_characterData)
        {
            int _newNum=0;
            in_characterData.ForEach((p)=>{if(p.newFlag==1){_newNum++;}});
            // For example, three flagged characters show "3", while an empty list leaves a count
            // of 0 and hides the badge.
            if(_newNum<=0){
                this.gameObject.SetActive(false);
            }else{
                this.gameObject.SetActive(true);
                _Num.text = _newNum.ToString();
            }
        }
#endregion
    }
}
