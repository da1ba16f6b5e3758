/*
 * Drives the support effect popup. setSupportEffect fills the icon and one of two content panels
 * from a SupportEffectData; open shows the window and binds the Android back key to close; close
 * runs the stored callback and plays the hide animations backwards. The callback passed to open is
 * the state the two share, and it runs at most once per open.
 */
using UnityEngine;
using System;

namespace TeamEdit
{
    public class SupportEffectWindowManager : MonoBehaviour
    {
        [SerializeField]
        private UISprite icon_ = null;

        [SerializeField]
        private SupportEffectParameter support_effect_parameter_ = null;

        [SerializeField]
        private SupportEffectLabel support_effect_label_ = null;

        [SerializeField]
        private LeanTweenScale tween_ = null;

        [SerializeField]
        private TweenAlpha background_ = null;

        private Action end_callback_ = null;

        public void setSupportEffect(SupportEffectData in_data)
        {
            // ToString("D2") pads to two digits, so target id 7 gives "party_icon_chr_07". When no
            // atlas is found, the icon keeps whatever sprite it had before.
            string icon_name = "party_icon_chr_" + in_data.support_target_character_id_.ToString("D2");
            UIAtlas atlas = GameSystem.instance.common_icon.GetPartyIconChara(icon_name);
            
            if (null != atlas)
            {
                icon_.atlas = atlas;
                icon_.spriteName = icon_name;
            }
            
            // Type 0 expects param_ to hold a SupportTargetCharacterParameter, and any other type
            // expects a string array. The explicit casts throw InvalidCastException when param_
            // holds something else.
            if (in_data.support_type_ == 0)
            {
                support_effect_parameter_.gameObject.SetActive(true);
                support_effect_label_.gameObject.SetActive(false);

                SupportEffectData.SupportTargetCharacterParameter param = null;
                param = (SupportEffectData.SupportTargetCharacterParameter)in_data.param_;
                support_effect_parameter_.setParam(param);
            }
            else
            {
                support_effect_parameter_.gameObject.SetActive(false);
                support_effect_label_.gameObject.SetActive(true);

                string[] skill_array = null;
                skill_array = (string[])in_data.param_;
                support_effect_label_.setSupportEffect(skill_array);
            }
        }

        public void open(Action in_end_callback)
        {
            end_callback_ = in_end_callback;

            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.android_backkey.SetEvent(close);

            tween_.play(null);
            background_.PlayForward();
        }

        public void close()
        {
            GameSystem.instance.android_backkey.Reset();

            if (end_callback_ != null)
            {
                end_callback_();
                end_callback_ = null;
            }

            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

            tween_.reversePlay(null);
            background_.PlayReverse();
        }
    }
}
