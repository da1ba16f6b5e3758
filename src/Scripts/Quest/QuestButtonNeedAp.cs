/*
 * Sets up a quest button's sprite and labels. EnableLabels switches between the requirement layout
 * (need and message labels) and the centred-message layout. The Initialize overloads then fill the
 * labels, formatting the requirement line from needMessage_ by Type.
 */
namespace Quest
{
    using System;
    using UnityEngine;

    public class QuestButtonNeedAp : MonoBehaviour
    {
        [SerializeField]
        private UILabel _NeedLabel;
        [SerializeField]
        private UILabel _MessageLabel;
        [SerializeField]
        private UILabel _CenterLabel;
        /// <summary>
        /// Indexed by (int)Type, so the order must match NeedAp, NoAp, NeedBp, Challenge. Only the
        /// Challenge entry uses two placeholders.
        /// </summary>
        private string[] needMessage_ = new string[] { "必要Ap {0}", "必要Ap {0}", "必要BP{0}", "{0}連戦：ポイント{1}倍" };

        private void ChangeSprite(string sp_name)
        {
            base.GetComponent<UISprite>().spriteName = sp_name;
        }

        /// <summary>
        /// Only NeedAp and NoAp change visibility; NeedBp and Challenge leave the labels as they
        /// were.
        /// </summary>
        private void EnableLabels(Type type)
        {
            switch (type)
            {
                case Type.NeedAp:
                    this._NeedLabel.gameObject.SetActive(true);
                    this._MessageLabel.gameObject.SetActive(true);
                    this._CenterLabel.gameObject.SetActive(false);
                    break;

                case Type.NoAp:
                    this._NeedLabel.gameObject.SetActive(false);
                    this._MessageLabel.gameObject.SetActive(false);
                    this._CenterLabel.gameObject.SetActive(true);
                    break;
            }
        }

        public void Initialize(Type type, string message, string sp_name = "quest_button_00")
        {
            this.EnableLabels(type);
            this.ChangeSprite(sp_name);
            // string.Format still parses braces with no arguments, so a literal { or } in message
            // must be written as {{ or }}.
            this._CenterLabel.text = string.Format(message, new object[0]);
        }

        /// <summary>
        /// The ap value fills the {0} of the entry for type. For example, NeedBp with ap 5 gives
        /// "必要BP5".
        /// </summary>
        public void Initialize(Type type, string message, int ap, string sp_name = "quest_button_00")
        {
            this.EnableLabels(type);
            this.ChangeSprite(sp_name);
            this._MessageLabel.text = string.Format(message, new object[0]);
            this._NeedLabel.text = string.Format(this.needMessage_[(int) type], ap);
        }

        /// <summary>
        /// For Challenge, battle_count fills {0} and point_scale fills {1}. For example, 3 and 2
        /// give "3連戦：ポイント2倍".
        /// </summary>
        public void Initialize(Type type, string message, int battle_count, int point_scale, string sp_name = "quest_button_00")
        {
            this.EnableLabels(type);
            this.ChangeSprite(sp_name);
            this._MessageLabel.text = string.Format(message, new object[0]);
            this._NeedLabel.text = string.Format(this.needMessage_[(int) type], battle_count, point_scale);
        }

        public enum Type
        {
            NeedAp,
            NoAp,
            NeedBp,
            Challenge
        }
    }
}
