/*
 * Shows or hides a pair of animated arrow buttons and records which one was last released in
 * DataCount: -1 for the left button (index 0) and 1 for the right (index 1). SetParam must run
 * once before the buttons report anything, and nothing here sets DataCount back to 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CharaDetail
{
	public class ArrowCtrl : MonoBehaviour
	{
		[SerializeField]          private GameObject _ArrowObj;
		[SerializeField]          private List<UIEventTrigger> _ArrowButton;
		[SerializeField]          private List<TweenPosition>  _ArrowMove;

		
		private int _DataCount = 0;
		
		//現在表示中のデータ番号
		public int DataCount
		{
			get{return _DataCount;}
			set{_DataCount = value;}
		}
		
		
		/// <summary>
		/// Arrowの表示状態を切り替える
		/// </summary>
		/// <param name="in_flag">If set to <c>true</c> in_flag.</param>
		public void ArrowEnable( bool in_flag )
		{
			//全体のオブジェクトのON/OFF切り替え
			_ArrowObj.SetActive(in_flag);
			//動く動作の切り替え
			_ArrowMove[0].enabled = in_flag;
			_ArrowMove[1].enabled = in_flag;
			
			// The tweens restart only when the arrows are shown. Hiding just disables them.
			if(in_flag){
				_ArrowMove[0].PlayForward();
				_ArrowMove[1].PlayForward();
			}
		}
		
		/// <summary>
		/// 各自ボタンにパラメータをセットしていく
		/// </summary>
		public void SetParam()
		{
			//左側ボタン
			EventDelegate.Set( _ArrowButton[0].onRelease , ()=>{
				SelectSE();
				
				// The value is a fixed direction, not a running total: pressing left twice still
				// leaves -1.
				_DataCount = -1;
				
				
			});
			
			//右側ボタン
			EventDelegate.Set( _ArrowButton[1].onRelease , ()=>{
				SelectSE();
				
				_DataCount = 1;
				
			});
		}
		
		void SelectSE()
		{
			GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
		}
	}

}
