/*
 * Returns an ID kept in PlayerPrefs; the first call creates a 32-hex-digit GUID and saves it, so
 * later calls return the same value.
 */
using UnityEngine;

/// <summary>
/// 端末の引継ぎ用ID
/// 端末に一度だけ作って保存しておく
/// </summary>
public static class BackupID
{
	private const string kKey = "BackupID";

	/// <summary>
	/// 端末のIDを取得
	/// </summary>
	public static string Get()
	{
		if( !PlayerPrefs.HasKey( kKey ) )
		{
			PlayerPrefs.SetString( kKey, System.Guid.NewGuid().ToString( "N" ) );
			PlayerPrefs.Save();
		}
		return PlayerPrefs.GetString( kKey );
	}
}
