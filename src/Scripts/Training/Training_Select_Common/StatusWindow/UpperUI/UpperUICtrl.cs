/*
 * Coordinates the upper half of the status window: a level label, a next-experience label, a
 * remaining-experience label and an experience slider. SetParam shows the level in black with no
 * upper level, shows the next-experience label and hides the remaining-experience one.
 * SetRemainingExp swaps which of the two experience labels is visible. The other methods forward
 * their arguments to the level and slider controls unchanged.
 */
using UnityEngine;

namespace TrainingSelect_Common.StatusWindow.UpperUI
{
    /// <summary>
    /// 上部UIを操作
    /// </summary>
    public class UpperUICtrl : MonoBehaviour
    {
        [SerializeField]
        private LevelCtrl _Level = null;

        [SerializeField]
        private ExpCtrl _Exp = null;

        [SerializeField]
        private RemainingExpCtrl _RemainingExp = null;

		[SerializeField]
		private SliderParamCtrl _SliderCtrl = null;


		// ------- 以下、パブリックメソッド -------
		/// <summary>
		/// 転生までの経験値セット
		/// </summary>
		public void SetParam( int in_level, int in_nextExp )
		{
			//レベルのセット
			_Level.SetParam(in_level, Color.black, -1);

			//次の経験値をセット
			_Exp.SetEnable(true);
			_Exp.SetParam(in_nextExp);

			//余剰経験値セット
			_RemainingExp.SetEnable(false);
		}


		/// <summary>
		/// 余剰経験値セット
		/// </summary>
		public void SetRemainingExp( int in_exp )
		{
			// After either SetParam or this call, exactly one of the two experience labels is
			// visible; the level display is not touched here.
			_Exp.SetEnable(false);
			_RemainingExp.SetEnable(true);
			_RemainingExp.SetParam(in_exp);
		}


		/// <summary>
		/// ゲージのパラメータセット
		/// </summary>
		public void SetExpBarParam( int in_nowExp, int in_afterExp  )
		{
			_SliderCtrl.SetParam( in_nowExp, in_afterExp );
		}


		/// <summary>
		/// レベルのパラメータセット
		/// </summary>
		/// <param name="in_level"></param>
		public void SetLevelParam( string in_level, Color in_color )
		{
			_Level.SetParam( in_level, in_color );
		}

		/// <summary>
		/// レベルのパラメータセット
		/// </summary>
		/// <param name="in_level"></param>
		/// <param name="in_upperLevel"></param>
		public void SetLevelParam( int in_level, Color in_color, int in_upperLevel = -1 )
		{
			_Level.SetParam( in_level, in_color, in_upperLevel );
		}
    }
}
