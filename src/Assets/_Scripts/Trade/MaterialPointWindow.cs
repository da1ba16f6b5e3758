/*
 * Shows the amounts of the two trade materials as formatted numbers and keeps them in pointA and
 * pointB, which other code reads back as the player's current amounts. SetSprite swaps the icons
 * and background.
 */
using UnityEngine;


namespace Trade
{
    public class MaterialPointWindow : MonoBehaviour
    {

        [SerializeField]
        private UILabel pointA_text_;
        [SerializeField]
        private UILabel pointB_text_;

        [SerializeField]
        private UISprite iconA_;
        [SerializeField]
        private UISprite iconB_;

        [SerializeField]
        private UISprite bg_;

        public int pointA { get; private set; }
        public int pointB { get; private set; }
        public UISprite iconA { get { return iconA_; } }
        public UISprite iconB { get { return iconB_; } }
        public UISprite bg { get { return bg_; } }

        /// <summary>
        /// The #,0 format adds group separators and no decimals, so 12345 shows as 12,345 under a
        /// culture that groups with commas.
        /// </summary>
        public void SetPoint(int in_pointA, int in_pointB)
        {
            pointA = in_pointA;
            pointA_text_.text = pointA.ToString("#,0");
            pointB = in_pointB;
            pointB_text_.text = pointB.ToString("#,0");
        }

        /// <summary>
        /// The atlas is fetched from the atlas list by the sprite name before the sprite name is
        /// set.
        /// </summary>
        public void SetSprite(UISprite sprite, UIAtlasListData atlas, string sprite_name)
        {
            sprite.atlas = atlas[sprite_name];
            sprite.spriteName = sprite_name;
        }
    }
}
