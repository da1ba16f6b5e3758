/*
 * Scrolls the event banner continuously while the arrow is held. push sets a flag, release clears
 * it, and Update adds add_value_ to the banner controller on every frame the flag is set. Awake
 * caches the collider and the arrow's sprite, so setEnable can toggle tapping and visibility
 * together. playArrow starts the arrow's movement tween.
 */
using UnityEngine;

namespace HomeMenu
{
    /// <summary>
    /// 矢印ボタン
    /// </summary>
    public class BannerScrollArrowButton : MonoBehaviour
    {
        private UISprite sprite_;
        private BoxCollider collider_;

        [SerializeField]
        private LeanTweenMoveLocal arrow_;

        /// <summary>
        /// バナーコントローラー
        /// </summary>
        [SerializeField]
        private EventBannerController banner_controller_;

        /// <summary>
        /// 加算値
        /// </summary>
        [SerializeField]
        private float add_value_ = 1f;

        private bool is_tap_;

        /// <summary>
        /// 矢印演出再生
        /// </summary>
        public void playArrow()
        {
            arrow_.play(null);
        }

        /// <summary>
        /// 左右ボタンの有効判定
        /// </summary>
        public void setEnable(bool in_enabled)
        {
            // Relies on Awake having cached both components first.
            collider_.enabled = in_enabled;
            sprite_.enabled = in_enabled;
        }

        /// <summary>
        /// 矢印を押したとき
        /// </summary>
        public void push()
        {
            is_tap_ = true;
        }

        /// <summary>
        /// 矢印を離したとき
        /// </summary>
        public void release()
        {
            is_tap_ = false;
        }

        private void Awake()
        {
            collider_ = GetComponent<BoxCollider>();
            // The sprite comes from the arrow object, not from this one, so setEnable hides the
            // arrow graphic while it disables this object's collider.
            sprite_ = arrow_.GetComponent<UISprite>();
        }

        private void Update()
        {
            if (is_tap_)
            {
                // The same amount is added once per frame while held, not scaled by
                // Time.deltaTime.
                banner_controller_.addScrollVal(add_value_);
            }
        }
    }
}
