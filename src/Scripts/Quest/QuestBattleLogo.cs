/*
 * Shows a battle logo sprite chosen by BattleType and fades it from transparent to opaque over
 * 0.15 s; Hide only deactivates the sprite object.
 */
namespace Quest
{
    using System;
    using UnityEngine;

    public class QuestBattleLogo : MonoBehaviour
    {
        [SerializeField]
        private UISprite _Sprite;
        /// <summary>
        /// Indexed by (int)BattleType, so the entries must stay in the enum's order: challenge,
        /// then exboss.
        /// </summary>
        private string[] logo_sprite_name_ = new string[] { "quest_continuous_battle", "quest_exboss" };

        public void Hide()
        {
            this._Sprite.gameObject.SetActive(false);
        }

        private void OnUpdateAlpha(float val)
        {
            this._Sprite.alpha = val;
        }

        public void Show(BattleType type)
        {
            this._Sprite.spriteName = this.logo_sprite_name_[(int) type];
            this._Sprite.gameObject.SetActive(true);
            LeanTween.value(this._Sprite.gameObject, new System.Action<float>(this.OnUpdateAlpha), 0f, 1f, 0.15f);
        }

        public enum BattleType
        {
            challenge,
            exboss
        }
    }
}
