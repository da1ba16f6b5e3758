/*
 * Reads a Common-type resource from local storage through the download manager and passes its
 * UTF-8 text to the callback, or null when no bytes came back.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// ローカルに保存した共通データ(スクリプト等のテキスト)の読み込み
/// </summary>
public class CommonDataLoader : MonoBehaviour
{
	/// <summary>
	/// テキストを読み込んでコールバックに渡す(読めなければ null)
	/// </summary>
	public void Load( string path, Action<string> on_loaded )
	{
		ResourceData data = new ResourceData();
		data.name = path;
		data.type = ResourceType.Common;
		GameSystem.instance.download_manager.Load( data, ( byte[] bytes ) =>
		{
			on_loaded( bytes == null ? null : Encoding.UTF8.GetString( bytes ) );
		} );
	}
}
