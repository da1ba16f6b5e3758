/*
 * Plays the header half of the quest-clear screen as a chain of LeanTween tweens, where each
 * nested setOnComplete starts the next step only after the previous tween ends. Show first slides
 * the background to the origin and rotates the marker sprite back to zero. It then fills in the
 * title picked by the clear type, moves the hexagon pieces, and moves the marker to a spot that
 * depends on the type. After a scale pop and a hexagon flash it hides the marker and calls
 * close_event_. TypeAClose calls close_event_ at once, while TypeBClose plays a short
 * stretch-and-mosaic exit and waits 0.8 s before calling it. The small *Val methods are the
 * per-frame setters that LeanTween.value drives.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Quest
{
    public class QuestClearHead : MonoBehaviour
    {
        /// <summary>
        /// Called at the end of the Show chain, by TypeAClose, and after TypeBClose's wait. The
        /// field is read when each step ends, so the owner can swap it between calls and the value
        /// current at that moment is the one run. Null is skipped.
        /// </summary>
        public Action close_event_;

        /* Difine ------------------------------------- */
        [SerializeField]
        private UISprite _Maker;                    //　メーカーのスプライト
        [SerializeField]
        private GameObject _BackGround;             //  背景
        [SerializeField]
        private GameObject _Up;                     //  上部演出スプライト
        [SerializeField]
        private GameObject _Down;                   //　下部演出スプライト
        [SerializeField]
        private UISprite _Mosaic;                   //  下部演出スプライトモザイク
        [SerializeField]
        private GameObject _HexUp;                  //  六角形演出スプライト上部
        [SerializeField]
        private GameObject _HexCenter;              //  六角形演出スプライト中間(最後に表示させる)
        [SerializeField]
        private GameObject _HexDown;                //  六角形演出スプライト下部

        /// <summary>
        /// Indexed by (int)ClearType, so the list order must match the enum, with Chapter at 0
        /// through HyperOverDrive at 5; a list shorter than the type's index throws when Show or
        /// TypeBClose indexes it.
        /// </summary>
        [SerializeField]
        private List< QuestClearTitle > _TitleList = new List< QuestClearTitle >(); 
                                                    //  表示させる文字


        public void Show( QuestClearProd.ClearType type, int stage_id )
        {
            /* 作成者のスプライトの変化 */
            _Maker.color = new Color( 0x23 / 255f, 0xa9 / 255f, 0xe4 / 255f );

            /* 背景を白くする */
            LeanTween.moveLocal( _BackGround, Vector3.zero, 0.5f );

            // The rest of Show waits for this 0.2 s delay plus the 0.15 s rotation, so titles and
            // hexagons begin about 0.35 s in, while the 0.5 s background slide is still running.
            LeanTween.rotateLocal( _Maker.gameObject, Vector3.zero, 0.15f )
                .setDelay( 0.2f )
                .setOnComplete( () =>
                {
                    /* 文字の初期化処理 */
                    _TitleList[ ( int )type ].TitleInitialize( stage_id );
                    
                    /* 文字表示 */
                    _TitleList[ ( int )type ].FillUpdate(
                        null   
                    );

                    /* 六角形演出 上と下 */
                    LeanTween.moveLocal( _HexUp
                        , new Vector3( -810f, 191f, 0f )
                        , 0.65f
                    );

                    // Both hexagon pieces and the marker move together over 0.65 s; only the
                    // marker's move has a completion callback, so the chain continues from it.
                    LeanTween.moveLocal( _HexDown
                        , new Vector3( 725f, -88f, 0f )
                        , 0.65f
                    );

                    /* メーカー */
                    LeanTween.moveLocal( _Maker.gameObject
                        , GetMakerGoalPos( type )
                        , 0.65f
                    )
                    .setOnComplete( () =>
                    {
                        // The marker grows to 1.15 over 0.23 s before the hexagon flash, giving
                        // the pop before it shrinks away.
                        LeanTween.scale( _Maker.gameObject
                            , new Vector3( 1.15f, 1.15f, 0f )
                            , 0.23f
                        )
                        .setOnComplete( () =>
                        {
                            // _HexCenter is enabled only at this point, so its flash cannot appear
                            // before the marker has arrived.
                            _HexCenter.SetActive( true );

                            LeanTween.scale( _HexCenter
                                , new Vector3( 2f, 2f, 1f )
                                , 0.23f
                            );

                            // Fades the hexagon's UISprite from 1 to 0 over the same 0.23 s as its
                            // scale-up to 2, so it grows and vanishes at the same time.
                            LeanTween.value( _HexCenter
                                , HexCenterAlphaVal
                                , 1f
                                , 0f
                                , 0.23f
                            );

                            // The tilt and the shrink to 0.5 both take 0.1 s; only the scale tween
                            // carries on, stepping to 0.4 before the marker is hidden.
                            LeanTween.rotateLocal( _Maker.gameObject
                                , new Vector3( 4f, 0f, -60f )
                                , 0.1f
                            );

                            LeanTween.scale( _Maker.gameObject
                                , new Vector3( 0.5f, 0.5f, 0f )
                                , 0.1f
                            )
                            .setOnComplete( () =>
                            {
                                LeanTween.scale( _Maker.gameObject
                                    , new Vector3( 0.4f, 0.4f, 0f )
                                    , 0.1f
                                )
                                .setOnComplete( () =>
                                {
                                    // The marker is switched off before the callback runs, so
                                    // whatever close_event_ does happens with the marker already
                                    // gone.
                                    _Maker.gameObject.SetActive( false );

                                    /* 閉じる */
                                    if( close_event_ != null )
                                    { close_event_(); }
                                });
                            });
                        });
                    });
                });
        }

        //　タイプＡ終了処理
        public void TypeAClose()
        {
            /* 閉じる */
            if( close_event_ != null )
            { close_event_(); }
        }

        // タイプＢ終了処理
        public void TypeBClose( QuestClearProd.ClearType type )
        {
            /* 黒を広げる */
            LeanTween.value
            (
                gameObject,
                BgVal,
                1, 3,
                0.15f
            );

            // The background stretches from height 1 to 3, _Up rises to 180 and _Down drops to
            // -260, all over 0.15 s, so the three start and end together.
            LeanTween.value
            (
                gameObject,
                UpVal,
                0, 180,
                0.15f
            );
            LeanTween.value
            (
                gameObject,
                DownVal,
                0, -260,
                0.15f
            );

            // Fades the current title's sprites one after another; the 0.1 s is split evenly, so
            // four sprites fade over 0.025 s each.
            _TitleList[ ( int )type ].AlphaUpdate( 0.1f );

            // The mosaic is enabled before its 0 to 1 alpha tween so the fade is seen;
            // close_event_ follows 0.8 s after that 0.15 s tween, about 0.95 s after TypeBClose
            // starts.
            _Mosaic.gameObject.SetActive( true );
            LeanTween.value
            (
                gameObject,
                MosaicAlphaVal,
                0, 1,
                0.15f
            )
            .setOnComplete( () =>
            {
                StartCoroutine( Waiter( 0.8f
                    , () =>
                    {
                        /* シーンを読み込む前的な */
                        if( close_event_ != null )
                        { close_event_(); }
                    })
                );
            });
        }

        /// <summary>
        /// Each setter receives one value per frame from LeanTween.value. BgVal changes only
        /// height, while UpVal and DownVal change only y, with x fixed at 0 and z at 1.
        /// </summary>
        private void BgVal( float val )
        { _BackGround.transform.localScale = new Vector3( 1, val, 1 ); }
        private void UpVal( float val )
        { _Up.transform.localPosition = new Vector3( 0, val, 1 ); }
        private void DownVal( float val )
        { _Down.transform.localPosition = new Vector3( 0, val, 1 ); }

        private void MosaicAlphaVal( float val ) { _Mosaic.alpha = val; }
        /// <summary>
        /// The UISprite is fetched on every frame of the tween rather than stored.
        /// </summary>
        private void HexCenterAlphaVal( float val ) {
            var sp = _HexCenter.GetComponent< UISprite >();
            sp.alpha = val;
        }

        //  指定秒待機
        private IEnumerator Waiter( float time, Action end_ev )
        {
            // The wait runs as a coroutine on this component, so deactivating the object before it
            // ends stops it and end_ev does not run.
            yield return new WaitForSeconds( time );

            end_ev();
        }

        //　クリア種類の色を取得
        private Color GetMakerColor( QuestClearProd.ClearType type )
        {
            var color = Color.red;

            switch( type )
            {
                case QuestClearProd.ClearType.Chapter:
                case QuestClearProd.ClearType.Stage:
                case QuestClearProd.ClearType.OverDrive:
                case QuestClearProd.ClearType.HyperOverDrive:
                    color = new Color( 0x23 / 255f, 0xa9 / 255f, 0xe4 / 255f, 1.0f );
                    break;
                case QuestClearProd.ClearType.GateBoss:
                case QuestClearProd.ClearType.Duel:
                    color = new Color( 0xe4 / 255f, 0x79 / 255f, 0x76 / 255f, 1.0f );
                    break;
            }

            return color;
        }

        //　クリア種類の移動先を取得
        private Vector3 GetMakerGoalPos( QuestClearProd.ClearType type )
        {
            // Starts at the origin, so a value outside the listed cases moves the marker to local
            // zero. For example, Stage sends it to x 330 and HyperOverDrive to x 587.
            var pos = Vector3.zero;

            switch( type )
            {
                case QuestClearProd.ClearType.Chapter:
                    pos = new Vector3( 334, 0, 0 );
                    break;
                case QuestClearProd.ClearType.Stage:
                    pos = new Vector3( 330, 0, 0 );
                    break;
                case QuestClearProd.ClearType.GateBoss:
                case QuestClearProd.ClearType.Duel:
                    pos = new Vector3( 403, 0, 0 );
                    break;
                case QuestClearProd.ClearType.OverDrive:
                    pos = new Vector3( 458, 0, 0 );
                    break;
                case QuestClearProd.ClearType.HyperOverDrive:
                    pos = new Vector3( 587, 0, 0 );
                    break;
            }

            return pos;
        }
    }
}
