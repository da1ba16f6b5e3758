/*
 * Wraps a back button's UIButton: onPush enables it and makes the given action its click handler,
 * and the other setters feed the appear tween's target and base vectors or place the button
 * directly.
 */
using System;
using UnityEngine;

namespace TrainingSelect_Common
{
	/// <summary>
	/// 修業選択の戻るボタン
	/// </summary>
	public class BackButtonCtrl : MonoBehaviour
	{
		public UIButton GetButtonCtrl
		{
			get { return GetComponent<UIButton>(); }
		}

		/// <summary>
		/// 押したときの処理を登録する(in_emphasis: チュートリアルで案内する戻るボタン。押せるまま)
		/// </summary>
		public void onPush( Action in_env, bool in_emphasis )
		{
			GetButtonCtrl.isEnabled = true;
			// EventDelegate.Set replaces earlier handlers, so calling onPush again does not stack
			// actions.
			EventDelegate.Set( GetButtonCtrl.onClick, () =>
			{
				if( in_env != null ) in_env();
			} );
		}

		/// <summary>
		/// 出現するときの移動先・移動元と、今の位置
		/// </summary>
		public void SetLeanTweenMoveLocalTo( Vector3 to )
		{
			GetComponent<LeanTweenMoveLocal>().to = to;
		}

		public void SetLeanTweenMoveLocalBaseVec( Vector3 base_vec )
		{
			GetComponent<LeanTweenMoveLocal>().base_vec = base_vec;
		}

		public void SetPosition( Vector3 pos )
		{
			transform.localPosition = pos;
		}
	}
}
