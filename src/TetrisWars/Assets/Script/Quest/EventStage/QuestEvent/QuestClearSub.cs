/*
 * Shows the lower panel of the clear screen. The background slides to the origin and one boss icon
 * is built per max_count. The row fades in over 0.3 s, and 0.7 s later the first boss_count icons
 * are crushed one at a time through QuestClearSubBoss.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Quest
{
    public class QuestClearSub : MonoBehaviour
    {
        public Action end_event_;  //  終了時に行う処理

        /* Define ------------------------------------- */
        [SerializeField]
        private GameObject _BackGround; //　背景白
        [SerializeField]
        private QuestClearSubBoss _RemBoss;             //　残ったBoss部分
        /// <summary>
        /// Cached before the fade tween starts, since RemBossAlphaVal writes to it on every frame.
        /// </summary>
        private UIWidget rem_boss_widget_;              //  ボスのウィジェット

        public void Show( int boss_count, int max_count )
        {
            /* 背景 */
            LeanTween.moveLocal( _BackGround, Vector3.zero, 0.5f );

            /* ボス */
            _RemBoss.Initialize( max_count );

            /* ウィジェット取得 */
            rem_boss_widget_ = _RemBoss.GetComponent< UIWidget >();

            /* 出現 */
            LeanTween.value( this.gameObject
                , RemBossAlphaVal
                , 0, 1
                , 0.3f
            )
            .setOnComplete( () =>
            {
                // Crushing begins 1 s after Show: 0.3 s of fade plus this 0.7 s wait.
                StartCoroutine( Waiter( 0.7f, () =>
                    {
                        _RemBoss.BossCrush( boss_count );
                    })
                );
            });
        }

        /* コルーチン */
        //　指定秒待機
        private IEnumerator Waiter( float time, Action end_ev )
        {
            yield return new WaitForSeconds( time );

            end_ev();
        }

        /* 更新 */
        //　ボスのアルファ
        private void RemBossAlphaVal( float val ) {
            rem_boss_widget_.alpha = val;
        }
    }
}
