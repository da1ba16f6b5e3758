/*
 * Plays the encounter banner. Show picks the text sprite for the type and hides every part, then
 * raises a fade cover over 0.15 s. Under the cover it sets the background to 720 high and places
 * the bars at ±256, then fades the cover out. A chained sequence follows: the bars slide in, the
 * background shrinks to its saved height, the type text cross-fades in from a mosaic and two
 * mosaic layers flash in turn. After 0.25 s the bars close while the background collapses to 6. At
 * the end the stored callback runs, the object deactivates and the background height is restored.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/*---------------------------------------*/
/*  エンカウント演出の処理を行う         */
/*---------------------------------------*/

namespace Quest
{
    public class QuestEncountProd : MonoBehaviour
    {
        /// <summary>
        /// Each value has its own sprite name in GetTypeSpriteName.
        /// </summary>
        public enum EncountType
        {
            boss,       //　ゲートボス
            duel,       //　デュエル
            friend,     //　フレンド
            chance,     //　オーバードライブ
            hichance,   //　ハイパーオーバードライブ
            raid,       //　レイドボス
            exboss,     //　エキストラボス
            challenge,  //　挑戦クエスト(探索ボーナス)

        }

        /* Define ------------- */
        [SerializeField]
        private UISprite _TypeSprite;           //　種類を表すテキストスプライト
        [SerializeField]
        private UISprite _TypeMosaicSprite;     //　種類を表すテキストスプライト
        [SerializeField]
        private UISprite _BackGround;           //　背景
        [SerializeField]
        private UISprite _Mosaic00;             //　モザイク
        [SerializeField]
        private UISprite _Mosaic01;             //　モザイク
        [SerializeField]
        private GameObject _Up;                 //　上部演出
        [SerializeField]
        private GameObject _Down;               //　下部演出
        [SerializeField]
        private UISprite _Fade;                 //　フェードスプライト

        /// <summary>
        /// Kept in fields so the overloads can store them and the deeply nested callbacks in Show
        /// read them later; the one-argument Show leaves any earlier values in place.
        /// </summary>
        private Action show_end_action_;        //　表示終了時の処理
        private Action fade_in_end_action;      //  フェードインの処理

        public void Show( EncountType type )
        {
            // Set while the sprite is still hidden, so the right text is in place when it is
            // enabled.
            _TypeSprite.spriteName = GetTypeSpriteName( type );

            // Hiding every part first means only the cover fade is visible until the background is
            // switched on under it.
            HideSpriteObject();
            
            /* フェードの実行 */
            Fade( 1, 0.15f, () =>
            {
                _BackGround.gameObject.SetActive( true );

                // The original size is saved before the height is forced to 720; later tweens
                // shrink back to this height and the final step restores it.
                var back_ground_size = _BackGround.localSize;

                /* Sizeの変更 */
                _BackGround.SetDimensions( ( int )_BackGround.localSize.x, 720 );
                
                // These set local positions; the LeanTween.move calls later in the chain target
                // world position.
                _Up.transform.localPosition = new Vector3( 0, 256, 0 );
                _Down.transform.localPosition = new Vector3( 0, -256, 0 );

                // Runs while the cover has reached full alpha and before it fades out.
                if( fade_in_end_action != null ) { fade_in_end_action(); }

                /* フェードの解除 */
                Fade( 0, 0.15f, () =>
                    {
                        _TypeMosaicSprite.gameObject.SetActive( true );
                        
                        // Bars, background alpha (1 to 0.75) and background height (720 back to
                        // the saved height) all run over 0.09 s; only the height tween continues
                        // the chain.
                        LeanTween.move( _Up, Vector3.zero, 0.09f );
                        LeanTween.move( _Down, Vector3.zero, 0.09f );

                        LeanTween.value( this.gameObject, BackGroundAlphaVal,
                            1, 0.75f, 0.09f );

                        LeanTween.value( this.gameObject
                            , BackGroundScaleVal
                            , 720, back_ground_size.y
                            , 0.09f
                        )
                        .setOnComplete( () =>
                            {
                                // Alpha is zeroed before enabling so the text does not show at
                                // full strength before TypeVal raises it.
                                _TypeSprite.alpha = 0;
                                _TypeSprite.gameObject.SetActive( true );

                                // The mosaic copy fades 1 to 0 while the real text fades 0 to 1
                                // over the same 0.15 s, a cross-fade.
                                LeanTween.value(
                                    this.gameObject,
                                    MosaicTypeVal,
                                    1, 0,
                                    0.15f
                                );

                                LeanTween.value( this.gameObject
                                    , TypeVal
                                    , 0, 1
                                    , 0.15f
                                )
                                .setOnComplete( () =>
                                    {
                                        /* Mosaic消去 */
                                        _TypeMosaicSprite.gameObject.SetActive( false );

                                        /* ↑演出 */
                                        /* Mosaic FadeIn */
                                        _Mosaic01.alpha = 0;
                                        // Mosaic00 fades in, then fades out as Mosaic01 fades in,
                                        // then Mosaic01 fades out; each step is 0.15 s, 0.45 s in
                                        // all.
                                        _Mosaic00.gameObject.SetActive( true );

                                        LeanTween.value(
                                            this.gameObject,
                                            Mosaic00Val,
                                            0, 1,
                                            0.15f
                                        )
                                        .setOnComplete( () =>
                                            {
                                                /* Mosaic FadeOut */
                                                LeanTween.value(
                                                    this.gameObject,
                                                    Mosaic00Val,
                                                    1, 0,
                                                    0.15f
                                                );

                                                /* Mosaic FadeIn */
                                                LeanTween.value(
                                                    this.gameObject,
                                                    Mosaic01Val,
                                                    0, 1,
                                                    0.15f
                                                )
                                                .setOnComplete( () =>
                                                    {
                                                        /* Mosaic 消去 */
                                                        _Mosaic00.gameObject.SetActive( false );

                                                        /* Mosaic FadeOut */
                                                        LeanTween.value(
                                                            this.gameObject,
                                                            Mosaic01Val,
                                                            1, 0,
                                                            0.15f
                                                        )
                                                        .setOnComplete( () =>
                                                            {
                                                                // After a 0.25 s hold the bars move to y -92 and 92
                                                                // while the background height falls from its saved
                                                                // value to 6, all over 0.12 s.
                                                                StartCoroutine( Waiter( 0.25f, ()=>
                                                                    {
                                                                        //　↓演出
                                                                        LeanTween.move( _Up,        new Vector3( 0, -92, 0), 0.12f );
                                                                        LeanTween.move( _Down,  new Vector3( 0,  92, 0), 0.12f );

                                                                        LeanTween.value( this.gameObject
                                                                            , BackGroundScaleVal
                                                                            , back_ground_size.y, 6
                                                                            , 0.12f
                                                                        )
                                                                        .setOnComplete( () =>
                                                                            {
                                                                                //　演出終了
                                                                                if( show_end_action_ != null )
                                                                                { show_end_action_(); }

                                                                                // The callback runs while the banner is still
                                                                                // active. The height is restored after deactivation
                                                                                // so the next Show saves the real size rather than
                                                                                // 6.
                                                                                this.gameObject.SetActive( false );

                                                                                _BackGround.SetDimensions( ( int )_BackGround.localSize.x, ( int )back_ground_size.y );
                                                                            }
                                                                        );
                                                                    }
                                                                ));
                                                            }
                                                        );
                                                    }
                                                );
                                            }
                                        );
                                    }
                                );
                            }
                        );
                    }
                );
            });
        }

        /// <summary>
        /// Replaces only the end callback; fade_in_end_action keeps whatever an earlier
        /// three-argument call set.
        /// </summary>
        public void Show( EncountType type, Action end_ev )
        {
            show_end_action_ = end_ev;

            Show( type );
        }

        public void Show( EncountType type, Action fade_in_end_ev, Action end_ev )
        {
            show_end_action_ = end_ev;
            // Both callbacks are stored before Show starts, because they are read only when their
            // tweens complete.
            fade_in_end_action = fade_in_end_ev;

            Show( type );
        }

        /// <summary>
        /// Tweens from the cover's present alpha, so a fade continues from wherever the last run
        /// left it.
        /// </summary>
        private void Fade( float to, float time, Action end )
        {
            LeanTween.value( this.gameObject
                , FadeVal
                , _Fade.alpha
                , to
                , time
            )
            .setOnComplete( () =>
            {
                if( end != null )
                { end(); }
            });
        }

        /* スプライトを消しておく */
        private void HideSpriteObject()
        {
            // Every part is switched off, including both mosaic layers, so the next Show starts
            // from the same hidden state.
            _BackGround.gameObject.SetActive( false );

            _TypeSprite.gameObject.SetActive( false );
            _TypeMosaicSprite.gameObject.SetActive( false );

            _Mosaic00.gameObject.SetActive( false );
            _Mosaic01.gameObject.SetActive( false );
        }

        /* コルーチン */
        //　指定秒待機
        private IEnumerator Waiter( float time, Action end_ev )
        {
            yield return new WaitForSeconds( time );

            // Unlike the clear panels' waiters, this one skips a null callback.
            if( end_ev != null )
            { end_ev(); }
        }

        /* LeanTween更新 */
        //　背景　画像の高さ
        private void BackGroundAlphaVal( float val )
        { _BackGround.alpha = val; }
        /// <summary>
        /// The height is cast to int on every frame, so fractional tween values are truncated
        /// toward zero.
        /// </summary>
        private void BackGroundScaleVal( float val )
        { _BackGround.SetDimensions( ( int )_BackGround.localSize.x, ( int )val ); }

        //　Type部分に使われるモザイク画像アルファ値
        private void MosaicTypeVal( float val ) { _TypeMosaicSprite.alpha = val; }
        //　モザイク値
        private void Mosaic00Val( float val ) { _Mosaic00.alpha = val; }
        private void Mosaic01Val( float val ) { _Mosaic01.alpha = val; }

        //　そのままアルファ値を代入する
        private void TypeVal( float val )
        { _TypeSprite.alpha = val; }

        //　フェード部分のアルファ値
        private void FadeVal( float val )
        { _Fade.alpha = val; }

        //　種類から、スプライト名を取得する
        private string GetTypeSpriteName( EncountType type )
        {
            // Every EncountType value has a case; a cast outside the enum returns string.Empty.
            var name = string.Empty;

            switch( type )
            {
                case EncountType.boss:
                    name = "quest_gatebossencounter";
                    break;
                case EncountType.chance:
                    name = "quest_overdrive";
                    break;
                case EncountType.hichance:
                    name = "quest_hyperoverdrive";
                    break;
                case EncountType.friend:
                    name = "quest_friendrequest";
                    break;
                case EncountType.duel:
                    name = "quest_duelencounter";
                    break;
                case EncountType.raid:
                    name = "quest_raidbossencounter";
                    break;
                case EncountType.exboss:
                    name = "quest_exbossencounter";
                    break;
                case EncountType.challenge:
                    name = "quest_continuous_battle_bonus";
                    break;
            }

            return name;
        } /* GetTypeSpriteName */
    }
}
