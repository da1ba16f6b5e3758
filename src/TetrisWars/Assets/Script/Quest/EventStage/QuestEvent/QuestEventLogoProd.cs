/*
 * Flips an event logo into view and back out. Show sets the logo sprite from one of two
 * inspector-set names, then tips the object to 90° about x and rotates it upright over 0.15 s. The
 * logo nods to -25° and back over 0.2 s, holds for 1.3 s, and the object flips to -90° before the
 * stored callback runs.
 */
using System;
using UnityEngine;

namespace Quest
{
    public class QuestEventLogoProd : MonoBehaviour
    {
        /* 種類 */
        public enum EventType
        {
            Choice,     //　選択イベント
            Strok       //　ストロック
        }


        [SerializeField]
        private UISprite _Logo;     //　ロゴのスプライト

        /// <summary>
        /// Set only by the two-argument Show; the one-argument call reuses any earlier callback.
        /// </summary>
        private Action show_end_action_;        // 表示後の処理

        /* イベントスプライト名 */
        [SerializeField]
        private string _ChoiceSpriteName = string.Empty;
        [SerializeField]
        private string _StrokSpriteName = string.Empty;


        public void Show( EventType type )
        {
            _Logo.spriteName = GetLogoSpriteName( type );

            // Resetting to 90° on each call makes a repeat Show start edge-on even though the last
            // one ended at -90°.
            transform.localRotation = Quaternion.Euler( 90, 0, 0 );

            /* 起き上がる */
            LeanTween.rotateLocal( gameObject, Vector3.zero, 0.15f )
                     .setOnComplete( () =>
                         {
                             /* 画像の動き */
                             LeanTween.rotateLocal( _Logo.gameObject, new Vector3( -25, 0, 0 ), 0.1f )
                             .setOnComplete( () =>
                                 {
                                     LeanTween.rotateLocal( _Logo.gameObject, Vector3.zero, 0.1f )
                                     .setOnComplete( () =>
                                         {
                                             /* 演出時間 */
                                             LeanTween.rotateLocal( gameObject, new Vector3( -90, 0, 0 ), 0.15f )
                                                 .setDelay( 1.3f )
                                                 .setOnComplete( () =>
                                                     {
                                                         // Fires about 1.8 s after Show: 0.15 + 0.1 + 0.1 +
                                                         // 1.3 delay + 0.15.
                                                         if( show_end_action_ != null )
                                                         { show_end_action_(); }
                                                     });
                                         });
                                 });
                         });
        }

        public void Show( EventType type, Action end_ev )
        {
            show_end_action_ = end_ev;

            Show( type );
        }


        /* スプライト名を取得 */
        private string GetLogoSpriteName( EventType type )
        {
            var sprite_name = string.Empty;

            // Any value other than Choice, including a cast outside the enum, gets the Strok name.
            if( type == EventType.Choice )
            {
                sprite_name = _ChoiceSpriteName;
            }
            else
            {
                sprite_name = _StrokSpriteName;
            }

            return sprite_name;
        }
    }
}
