/*
 * Groups the upper and lower halves of a character status window and exposes them through
 * read-only properties. Callers set level and experience through UpperUI, and names, stats and
 * skills through BottomUI.
 */
using UnityEngine;
using WebClient.Struct;
using TrainingSelect_Common.StatusWindow.UpperUI;
using TrainingSelect_Common.StatusWindow.BottomUI;

namespace TrainingSelect_Common.StatusWindow
{
    //------------
    //キャラの表ステ画面制御
	//------------
    public class StatusWindowCtrl : MonoBehaviour
    {
		/// <summary>
		/// 上部UIのコントロール
		/// </summary>
		[SerializeField]
		private UpperUICtrl _UpperUI = null;

		/// <summary>
		/// 下部UIのコントロール
		/// </summary>
		[SerializeField]
		private BottomUICtrl _BottomUI = null;


		// ------- 以下、パブリックメソッド -------
		public UpperUICtrl UpperUI
		{
			get { return _UpperUI; }
		}

		public BottomUICtrl BottomUI
		{
			get { return _BottomUI; }
		}

	}
}
