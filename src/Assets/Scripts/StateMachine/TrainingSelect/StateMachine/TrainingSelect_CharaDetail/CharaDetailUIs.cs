/*
 * Drives a pair of left and right arrow buttons. SetParam binds their release events, and each
 * release plays a sound effect and stores a direction in DataCount: -1 for left, 1 for right.
 * ArrowEnable shows or hides the arrow graphics and starts or stops their position tweens. Callers
 * read DataCount afterwards to learn which arrow was pressed last.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

using TrainingSelect_PowerUp;

namespace TrainingSelect_CharaDetail
{
    /// <summary>
    /// 矢印ボタンを操作
    /// </summary>
    public class ArrowCtrl : MonoBehaviour
    {
        [SerializeField]
        private GameObject _ArrowObj = null;

        [SerializeField]
        private List<UIEventTrigger> _ArrowButton = null;

        [SerializeField]
        private List<TweenPosition> _ArrowMove = null;
		
		private int _DataCount = 0;

        public int DataCount
        {
            get { return _DataCount; }
            set { _DataCount = value; }
        }




        /// <summary>
        /// Always activates this component's own object, even when in_flag is false; only the inner
        /// arrow object and the two tweens follow the flag. Both tween and button lists must hold
        /// at least two entries.
        /// </summary>
        public void ArrowEnable( bool in_flag )
        {
            gameObject.SetActive( true );
            _ArrowObj.SetActive( in_flag );
            _ArrowMove[0].enabled = in_flag;
            _ArrowMove[1].enabled = in_flag;

            if( in_flag )
            {
                _ArrowMove[0].PlayForward();
                _ArrowMove[1].PlayForward();
            }
        }


        /// <summary>
        /// 矢印ボタンのデータを指定
        /// </summary>
        public void SetParam()
        {
            //左ボタン
            EventDelegate.Set( _ArrowButton[0].onRelease, () =>
            {
				SelectSE();
				// The value is assigned, not added, so pressing left twice still leaves -1 rather
				// than -2.
				_DataCount = ( -1 );
            } );

            //右ボタン
            EventDelegate.Set( _ArrowButton[1].onRelease, () =>
            {
				SelectSE();
				_DataCount = ( 1 );
            } );
        }

		private void SelectSE()
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
		}
    }
}
