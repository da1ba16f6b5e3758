/*
 * Static helpers for culture-independent number parsing, ASCII alphanumeric checks, reassigning
 * shaders by name, and a screen-height scale for 3D objects placed under the UI.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 汎用の処理
/// </summary>
public static class Utility
{
	/// <summary>
	/// 文字列を float に変換(変換できなければ 0)
	/// </summary>
	public static float floatParse( string text )
	{
		float value;
		// TryParse leaves value at 0 on failure, and that is what is returned; InvariantCulture
		// makes "1.5" parse the same on every locale.
		float.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out value );
		return value;
	}

	/// <summary>
	/// 文字列を int に変換(変換できなければ 0)
	/// </summary>
	public static int intParse( string text )
	{
		int value;
		int.TryParse( text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value );
		return value;
	}

	/// <summary>
	/// 英数字だけの文字列か
	/// </summary>
	public static bool IsAlphabetAndNumber( string text )
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return false;
		}
		foreach( char c in text )
		{
			// Only ASCII ranges count, so full-width or accented letters fail.
			if( !( ( 'a' <= c && c <= 'z' ) || ( 'A' <= c && c <= 'Z' ) || ( '0' <= c && c <= '9' ) ) )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// アセットバンドルから読んだモデルのマテリアルにシェーダーを設定し直す
	/// </summary>
	public static void FindSetShader( Transform root )
	{
		foreach( Renderer renderer in root.GetComponentsInChildren<Renderer>( true ) )
		{
			foreach( Material material in renderer.sharedMaterials )
			{
				if( material != null && material.shader != null )
				{
					// Replaces each shader with the one of the same name found in the running app.
					material.shader = Shader.Find( material.shader.name );
				}
			}
		}
	}

	/// <summary>
	/// UI の下に置く 3D の物を画面の大きさに合わせるスケール(UI の基準の高さと画面の高さの比)に add を足したもの
	/// </summary>
	public static Vector3 GetUIScreenScale( Vector3 add )
	{
		// A 1440-pixel-tall screen gives 0.5 on each axis before add.
		float scale = 720.0f / Screen.height;
		return new Vector3( scale, scale, scale ) + add;
	}
}
