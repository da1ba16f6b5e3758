/*
 * Reads and writes the adventure option values in PlayerPrefs by item number. The index picks both
 * the key and the default from two parallel arrays, so GetParameter returns the default until
 * InitializeParameter, or other code using the same key, stores a value.
 */
using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// アドベンチャーのオプション(ボイス再生・文字送り・ボイス停止)の保存値
	/// 項目の番号は MessageOptionConstant.OPTION_ITEM_* 、値は PlayerPrefs に保存する
	/// </summary>
	public static class MessageOptionUtility
	{
		/// <summary>
		/// keys_ and defaults_ are indexed together and hold three entries each, so an index
		/// outside 0 to 2 throws IndexOutOfRangeException.
		/// </summary>
		private static readonly string[] keys_ =
		{
			MessageOptionConstant.OPTION_KEY_VOICE,
			MessageOptionConstant.OPTION_KEY_MESSAGE_SPEED,
			MessageOptionConstant.OPTION_KEY_VOICE_STOP,
		};

		private static readonly int[] defaults_ =
		{
			MessageOptionConstant.OPTION_DEFAULT_VOICE,
			MessageOptionConstant.OPTION_DEFAULT_MESSAGE_SPEED,
			MessageOptionConstant.OPTION_DEFAULT_VOICE_STOP,
		};

		/// <summary>
		/// 項目の値(保存されていなければデフォルト値)
		/// </summary>
		public static int GetParameter( int index )
		{
			return PlayerPrefs.GetInt( keys_[index], defaults_[index] );
		}

		/// <summary>
		/// 項目の値が保存されているか
		/// </summary>
		public static bool HasParameter( int index )
		{
			return PlayerPrefs.HasKey( keys_[index] );
		}

		/// <summary>
		/// 項目にデフォルト値を設定する(is_save なら PlayerPrefs を保存する)
		/// </summary>
		public static void InitializeParameter( int index, bool is_save )
		{
			// SetInt alone leaves the value unwritten to disk until PlayerPrefs.Save runs, either
			// here or later.
			PlayerPrefs.SetInt( keys_[index], defaults_[index] );
			if( is_save )
			{
				PlayerPrefs.Save();
			}
		}
	}
}
