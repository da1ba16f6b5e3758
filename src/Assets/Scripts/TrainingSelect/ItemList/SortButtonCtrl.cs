/*
 * Shows a sort button and wires its click to a caller-supplied action followed by a cancel sound.
 * During the tutorial the button is shown but disabled.
 */
using UnityEngine;
using System;

namespace TrainingSelect_ItemList
{
    public class SortButtonCtrl : MonoBehaviour
    {
        #region Serialize
        [SerializeField]
        UILabel _Label;
        #endregion

        #region Property
        public UIButton GetButtonCtrl {
            get { return GetComponent<UIButton>(); }
        }
        #endregion

        public void onPush(Action env = null)
        {
            gameObject.SetActive(true);
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                GetComponent<UIButton>().isEnabled = false;
                // Returning before EventDelegate.Set leaves any handler from an earlier call
                // attached, but a disabled button cannot fire it.
                return;
            }
            GetComponent<UIButton>().isEnabled = true;
            // NGUI's Set replaces the existing handlers, so repeated calls keep only one. With env
            // null, the click still plays the sound.
            EventDelegate.Set(GetComponent<UIButton>().onClick,
                () => {
                    if (env != null)
                    {
                        env();
                    }
                    GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
                }
            );
        }

        public void SetParam(string str)
        {
            _Label.text = str;
        }
    }
}
