/*
 * Keeps a string-keyed set of LeanTweenMoveLocal tweens built from two parallel inspector lists,
 * and plays them all forward to show the UI or in reverse to hide it. Init must run before ShowUI,
 * HideUI or GetDictionary hold anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace CharaDetail
{
	public class UIProduce : MonoBehaviour {

		#region 非公開変数

		[SerializeField]
		private List<LeanTweenMoveLocal> _Values;

		[SerializeField]
		private List<string>	_KeyNames;

		#endregion

		#region 公開変数
		private Dictionary<string, LeanTweenMoveLocal> _TweenMoveLocal = new Dictionary<string, LeanTweenMoveLocal >();
		#endregion

		#region メソッド
		/**
		  * 初期化
		  */
		public virtual void Init ()
		{
			// Pairs each tween with the key at the same index, so _KeyNames needs at least as many
			// entries as _Values; a repeated key, or a second Init call, makes Dictionary.Add
			// throw.
			string[] keys = _KeyNames.ToArray();
			int i = 0;
			foreach( var data in _Values)
			{
				_TweenMoveLocal.Add( keys[i] , data );
				++i;
			}
		}

		/**
		  * ディクショナリーの取得
		  */
		public virtual Dictionary<string, LeanTweenMoveLocal > GetDictionary()
		{
			return _TweenMoveLocal;
		}

		/**
		 * UI表示
		 */
		public virtual void ShowUI(System.Action on_complete = null)
		{
			foreach( var data in _TweenMoveLocal.Values)
			{
				data.play( on_complete );
			}
		}

		/**
		 * UI非表示
		 */
		public virtual void HideUI(System.Action on_complete = null)
		{
			foreach( var data in _TweenMoveLocal.Values)
			{
				if( on_complete != null )
				{
					data.reversePlay( on_complete );
				}
				else
				{
					// With no callback, each reversed tween clears the dictionary when it
					// finishes, so Init must run again before ShowUI has tweens to play.
					data.reversePlay( ()=> { _TweenMoveLocal.Clear(); } );
				}

			}
		}
		#endregion
	}
}
