/*
 * Displays a level in a main label and, when one is assigned, an upper label. The int SetParam
 * writes the number and colour. When in_upperLevel is not -1 it also shows the upper label in the
 * same colour, and otherwise it hides that label.
 */
using UnityEngine;

namespace TrainingSelect_Common.StatusWindow.UpperUI
{
    /// <summary>
    /// キャラクターのレベルを操作
    /// </summary>
    public class LevelCtrl : MonoBehaviour
    {
		[SerializeField]
		private UILabel _LevelLabel = null;

		[SerializeField]
		private UILabel _UpperLevelLabel = null;

		/// <summary>
		/// The string overload never shows or hides the upper label; it only recolours it through
		/// SetColor.
		/// </summary>
		public void SetParam( string in_level, Color in_color )
		{
			SetText( in_level );
			SetColor( in_color );
		}


		/// <summary>
		/// レベル文字列セット
		/// 色指定可能
		/// バフ前のレベルで、バフが掛かっていたら現在のレベルを上に表示させる
		/// </summary>
		public void SetParam( int in_level, Color in_color,int in_upperLevel = -1 )
		{
			_LevelLabel.text = in_level.ToString();
			_LevelLabel.color = in_color;

			// The upper label is optional, so without it only the main label changes and
			// in_upperLevel is ignored.
			if( _UpperLevelLabel == null )
			{
				return;
			}

			//バフ前のレベルが入っていた場合
			if( in_upperLevel != -1 )
			{
				_UpperLevelLabel.gameObject.SetActive( true );
				_UpperLevelLabel.color = in_color;

				// For example, an upper level of 12 shows "(12▲)".
				_UpperLevelLabel.text = "(" + in_upperLevel + "▲)";
			}
			else
			{
				_UpperLevelLabel.gameObject.SetActive( false );
			}
		}


		/// <summary>
		/// ラベルセットのみ
		/// </summary>
		public void SetText( string in_level )
		{
			_LevelLabel.text = in_level;
		}


		/// <summary>
		/// 色セットのみ
		/// </summary>
		public void SetColor( Color in_color )
		{
			_LevelLabel.color = in_color;

			if( _UpperLevelLabel == null )
			{
				return;
			}

			_UpperLevelLabel.color = in_color;
		}
		
    }
}
