/*
 * Runs the whole quest-clear screen. A fade sprite snaps to full alpha, then after 0.25 s fades
 * back out over 0.2 s. Meanwhile the header, and for Chapter, Stage and GateBoss also the sub
 * panel, start after a 0.15 s wait. Show also builds close_action_, which the caller invokes later
 * to dismiss the screen. For Duel, OverDrive and HyperOverDrive that action first plays the
 * header's TypeBClose exit and fades the widget afterwards; for the other types it fades the
 * widget at once.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Quest
{
    public class QuestClearProd : MonoBehaviour
    {
        public enum ClearType
        {
            Chapter,            //  チャプタークリア
            Stage,              //　ステージクリア
            GateBoss,           //　ゲートボスクリア
            Duel,               //　デュエルクリア
            OverDrive,          //　オーバードライブクリア
            HyperOverDrive      //　ハイパーオーバードライブクリア
        }

        /// <summary>
        /// Assigned at the end of each Show, so it is null until Show has run; invoking it starts
        /// the dismissal.
        /// </summary>
        public Action close_action_;

        /* Define ------------------------------------ */
        [SerializeField]
        private QuestClearHead _HeadBG;     //　ヘッド部分
        [SerializeField]
        private QuestClearSub _SubBG;       //  サブ部分
        [SerializeField]
        private UISprite _FadeSprite;       //　フェード用スプライト
        /// <summary>
        /// Fetched just before the closing fade, because WidgetAlphaVal writes to it on every frame
        /// of that tween.
        /// </summary>
        private UIWidget widget_;           //  ウィジェット

        public void Show( ClearType type, int total_boss = 0, int curush_boss = 0, int stage_id = 0, Action end_ev = null )
        {
            /* フェード OUT */
            Fade( 1, 0,
                () =>
                {
                    // Fade to 1 in 0 s makes the cover appear instantly; this fade back to 0 over
                    // 0.2 s begins 0.25 s later, overlapping the panels' own 0.15 s start delay.
                    StartCoroutine( Delay( 0.25f
                    , () => { Fade( 0,  0.2f, null ); }));

                    /* シングル演出かどうか */
                    if( IsSingle( type ) )
                    {
                        _HeadBG.gameObject.SetActive( true );
                        _SubBG.gameObject.SetActive( true );
                        // The header receives end_ev as its close callback, so end_ev first runs
                        // when the header's Show chain finishes.
                        _HeadBG.close_event_ = end_ev;

                        StartCoroutine( Delay( 0.15f
                            , () => { _HeadBG.Show( type, stage_id ); }));

                        // Both panels wait the same 0.15 s, so header and sub animate side by
                        // side.
                        StartCoroutine( Delay( 0.15f
                            , () => { _SubBG.Show( curush_boss, total_boss ); }));
                    }
                    /* ダブル演出かどうか */
                    else
                    {
                        // Duel, OverDrive and HyperOverDrive run only the header; the sub panel is
                        // not activated here.
                        _HeadBG.close_event_ = end_ev;
                        _HeadBG.gameObject.SetActive( true );

                        StartCoroutine( Delay( 0.15f
                            , () => { _HeadBG.Show( type, stage_id ); }));
                    }
                }
            );

            // These three types are exactly the ones IsSingle returns false for, so they get the
            // TypeBClose exit.
            if( type == ClearType.Duel || type == ClearType.OverDrive || type == ClearType.HyperOverDrive )
            {
                // TypeBClose is called before close_event_ is replaced, which still works because
                // TypeBClose reads the field only when its 0.8 s wait ends; the widget fade then
                // runs in place of end_ev.
                close_action_ = () =>
                {
                    _HeadBG.TypeBClose( type );

                    _HeadBG.close_event_ = () =>
                    {
                        /* ウィジェット有効名 */
                        widget_ = GetComponent< UIWidget >();

                        /* フェード OUT */
                        LeanTween.value( this.gameObject
                            , WidgetAlphaVal
                            , 1, 0
                            , 0.25f
                        )
                        .setOnComplete( () => { } );
                    };
                };
            }
            else
            {
                close_action_ = () =>
                {
                    /* ウィジェット有効名 */
                    widget_ = GetComponent< UIWidget >();

                    /* フェード OUT */
                    LeanTween.value( this.gameObject
                        , WidgetAlphaVal
                        , 1, 0
                        , 0.25f
                    )
                    .setOnComplete( () => { } );
                };
            }
        }

        /// <summary>
        /// Tweens from the sprite's present alpha, so a fade started mid-way continues from
        /// wherever the last one left it.
        /// </summary>
        private void Fade( float to, float time, Action end )
        {
            LeanTween.value( this.gameObject
                , FadeVal
                , _FadeSprite.alpha
                , to
                , time
            )
            .setOnComplete( () =>
            {
                if( end != null )
                { end(); }
            });
        }

        //　指定秒待機
        private IEnumerator Delay( float time, Action end_ev )
        {
            yield return new WaitForSeconds( time );

            end_ev();
        }


        private void FadeVal( float val )
        { _FadeSprite.alpha = val; }

        private void WidgetAlphaVal( float val )
        { widget_.alpha = val; }


        /// <summary>
        /// Defaults to false, so a value outside the listed cases takes the header-only path.
        /// </summary>
        private bool IsSingle( ClearType type )
        {
            var ret = false;

            switch( type )
            {
                case ClearType.Chapter:
                case ClearType.Stage:
                case ClearType.GateBoss:
                    ret = true;
                    break;

                case ClearType.Duel:
                case ClearType.OverDrive:
                case ClearType.HyperOverDrive:
                    ret = false;
                    break;
            }
            
            return ret;
        }
    }
}
