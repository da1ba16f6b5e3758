/*
 * Builds and plays the row of boss icons. Initialize clones the template item max times into the
 * grid, resets every child and enables the grid so it lays them out. BossCrush then crushes
 * children from index 0 upward, one every 0.1 s, until count of them are crushed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Quest
{
    public class QuestClearSubBoss : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _Grid;               //　子の管理をするグリッド部分
        [SerializeField]
        private QuestClearSubBossItem _ItemOrigin;  //　ボスの大元

        /// <summary>
        /// Index of the next child to crush; it only increases, so it also holds how many have been
        /// crushed.
        /// </summary>
        private int counter_;

        /* ボスの初期化 */
        public void Initialize( int max )
        {
            /* 大元をコピー */
            for( int i = 0; i < max; ++i )
            {
                var item = Instantiate( _ItemOrigin.gameObject ).transform;
                _Grid.AddChild( item );
            }
            // Resets every grid child, not just the new clones, to zero position and unit scale
            // before the grid is enabled to place them.
            _Grid.GetChildList().ForEach( c =>
            {
                c.localPosition = Vector3.zero;
                c.localScale = Vector3.one;
                c.gameObject.SetActive( true );
            });
            
            /* 有効 */
            _Grid.enabled = true;
        }

        public void BossCrush( int count )
        {
            StartCoroutine( CrushDilay( count, 0.1f, null ) );
        }


        /* コルーチン */
        //　時間差で置かれるボス
        private IEnumerator CrushDilay( int count, float time, Action end_ev )
        {
            // Crushes only while count exceeds counter_; for example, count 3 crushes children 0,
            // 1 and 2 at 0.1 s intervals, and later passes do nothing.
            if( count > counter_ )
            {
                var item = _Grid.GetChild( counter_ ).GetComponent< QuestClearSubBossItem >();

                item.Crush();

                counter_++;
            }
            else
            {
                yield return null;
            }
            
            yield return new WaitForSeconds( time );

            // Each pass starts a new coroutine rather than looping, so the check repeats every 0.1
            // s for as long as this component runs.
            StartCoroutine( CrushDilay( count, time, end_ev ) );
        }
    }
}
