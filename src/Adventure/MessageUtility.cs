/*
 * Shared helpers for message display. The two Convert methods put the user's name in place of the
 * player markers from MessageDifinition, and GetShake gives a vertical offset for a shake that
 * shrinks to zero over frame_max frames.
 */
using UnityEngine;

namespace Adventure
{
	/// <summary>
	/// メッセージ表示の共通処理
	/// </summary>
	public static class MessageUtility
	{
		/// <summary>
		/// 揺れの種類
		/// </summary>
		public enum SHAKE_TYPE
		{
			SHAKE_V,		// 縦揺れ
		}

		/// <summary>
		/// 表示する名前(主人公はユーザー名にする)
		/// </summary>
		public static string ConvertDisplayName( string in_name )
		{
			if( in_name == MessageDifinition.MESSAGE_PLAYER_NAME )
			{
				return GameSystem.instance.user_parameter_.user_data_.userName;
			}
			return in_name;
		}

		/// <summary>
		/// 表示するテキスト(主人公の名前の部分をユーザー名にする)
		/// </summary>
		public static string ConvertDisplayText( string in_text )
		{
			return in_text.Replace( MessageDifinition.MESSAGE_PLAYER_TEXT, GameSystem.instance.user_parameter_.user_data_.userName );
		}

		/// <summary>
		/// 揺れの位置(frame_max で減衰して 0 に戻る)
		/// </summary>
		public static Vector3 GetShake( SHAKE_TYPE type, int frame, int frame_max, float size )
		{
			// Example with size 10 and frame_max 4: frames 0 to 3 give offsets 10, -7.5, 5 and
			// -2.5, with the sign flipping every frame.
			float power = size * ( 1.0f - (float)frame / frame_max );
			float sign = ( frame % 2 == 0 ) ? 1.0f : -1.0f;
			return new Vector3( 0.0f, power * sign, 0.0f );
		}
	}
}
