/*
 * Shows one row in a cheer info window: a character icon, a text and an on/off frame. On click it
 * forwards its effect data to a handler when the row is active. setCheerData must run first, since
 * it sets both the handler and the active flag.
 */
namespace TeamEdit
{
    using UnityEngine;

    public class CheerTargetItem : MonoBehaviour
    {
        [SerializeField]
        private UISprite icon_;

        [SerializeField]
        private UISprite frame_;

        [SerializeField]
        private UILabel label_;

		private SupportEffectData support_effect_data_;

        private pushEventHandler push_event_handler_;

        [SerializeField]
        private Color disable_color_;

		[SerializeField]
		private string sprite_on_name_ = string.Empty;

		[SerializeField]
		private string sprite_off_name_ = string.Empty;

		private bool is_support_;

        /// <summary>
        /// Maps the id to a zero-based icon number, with -1 mapped to 25: id 3 becomes 2, giving
        /// sprite party_icon_chr_02. If no atlas is found, the icon keeps its previous sprite.
        /// in_enable picks the white or disable_color_ tint, the on or off frame, and whether
        /// clicks are passed on.
        /// </summary>
        public void setCheerData(int in_chara_id, string in_text, bool in_enable, SupportEffectData in_push_data, pushEventHandler in_push_event)
        {
            push_event_handler_ = in_push_event;
			support_effect_data_ = in_push_data;

			if (in_chara_id == -1) {
				in_chara_id = 25;
			} else {
				in_chara_id--;
			}
				
			string icon_name = "party_icon_chr_" + in_chara_id.ToString("D2");
			UIAtlas atlas = GameSystem.instance.common_icon.GetPartyIconChara (icon_name);

			if (null != atlas) {
				icon_.atlas = atlas;
				icon_.spriteName = icon_name;
			}

            label_.text = in_text;

            if (in_enable == true)
            {
                icon_.color = Color.white;
                frame_.spriteName = sprite_on_name_;
                is_support_ = true;
            }
            else
            {
                icon_.color = disable_color_;
                frame_.spriteName = sprite_off_name_;
                is_support_ = false;
            }
        }

        /// <summary>
        /// Plays the select sound and sends the stored data only for an active row with a handler;
        /// rows built with a null handler ignore clicks.
        /// </summary>
        public void onClick()
        {
            if (push_event_handler_ != null
				&& is_support_ == true)
            {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                push_event_handler_(support_effect_data_);
            }
        }

        public delegate void pushEventHandler(SupportEffectData in_push_data);
    }
}
