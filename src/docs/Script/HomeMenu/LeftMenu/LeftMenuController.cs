/*
 * Drives three scene buttons on the home menu. Counts show or hide each button's badge, and
 * buttons can be greyed out and made untappable. A press calls PlaySE with the select cue, asks
 * the scene manager for the next scene, and moves the home menu state control into its exit state.
 */
using UnityEngine;

namespace HomeMenu
{
    /// <summary>
    /// 左のメニューみたいなやつのコント切り
    /// </summary>
    public class LeftMenuController : Common.MenuUIBase
    {
        [SerializeField]
        private HomeMenuStateControl state_ctrl_;
        [SerializeField]
        private SceneMenuButton gift_;
        [SerializeField]
        private SceneMenuButton information_;
        [SerializeField]
        private SceneMenuButton shop_;

        // ギフトバッジセット
        public void setGiftCount( int in_count )
        {
            // A count of zero hides the badge rather than showing 0. Any other value, negative
            // ones included, is passed on as the badge count.
            if( in_count == 0 ) gift_.setBadgeEnable( false );
            else gift_.setBadgeCount( in_count );
        }

        // お知らせバッジセット
        public void setInformationCount( int in_count )
        {
            if( in_count == 0 ) information_.setBadgeEnable( false );
            else information_.setBadgeCount( in_count );
        }

        // お知らせの使用
        public void setInformationEnable( bool in_enabled )
        {
            // Collider and color are switched together, so a disabled button both ignores taps and
            // looks inactive.
            information_.setColliderEnable( in_enabled );
            information_.setColorEnable( in_enabled );
        }

        // チュートリアルモードに移行
        public void setTutorialMode()
        {
            setTutorialMode( gift_ );
            setTutorialMode( information_ );
            setTutorialMode( shop_ );
        }

        /// <summary>
        /// Hides the badge and turns off the tap and color of one button. Nothing in this class
        /// turns them back on.
        /// </summary>
        private void setTutorialMode( SceneMenuButton button )
        {
            button.setBadgeEnable( false );
            button.setColliderEnable( false );
            button.setColorEnable( false );
        }

        // ギフトへ
        public void pushGift()
        {
            _nextScene( SceneName.Gift );
        }

        // ショップへ
        public void pushShop()
        {
            _nextScene( SceneName.Shop );
        }

        // お知らせへ
        public void pushInformation()
        {
            _nextScene( SceneName.Information );
        }

        private void _nextScene( SceneName in_scene_name )
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            GameSystem.instance.scene_manager.NextScene( in_scene_name );
            state_ctrl_.SetState<HomeMenuStateControl.HomeMenuExitState>();
        }
    }
}
