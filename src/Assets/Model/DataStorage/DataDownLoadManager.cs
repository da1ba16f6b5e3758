/*
 * Moves resources into local storage and reads them back, each under a path built from its name.
 * Bundled resources are written when the version record says they are newer, and downloads are
 * fetched from the resource server by URL. Either path records the version only after a successful
 * write, so a failed write is retried next time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソースのダウンロードとローカルからの読み込み
/// WebConfig.RESOURCE_PATH から取得して LocalStorage に保存する
/// </summary>
public class DataDownLoadManager : MonoBehaviour
{
	// アプリ内に持っているリソース
	[SerializeField]
	private List<InnerResourceData> inner_data_list_ = new List<InnerResourceData>();

	/// <summary>
	/// ローカルに保存するパス(LocalStorage からの相対)
	/// </summary>
	public string CreatePath( ResourceData data )
	{
		// Only the name is used, so two resources with the same name share one file.
		return LocalStorage.kResourceDirectory + "/" + data.name;
	}

	/// <summary>
	/// アプリ内に持っているリソースをローカルに書き出す
	/// </summary>
	public void DownloadInnerData()
	{
		foreach( InnerResourceData inner in inner_data_list_ )
		{
			ResourceData data = inner.resource_data_;
			// Skips entries whose recorded version is already equal or newer; for example, stored
			// 3 against bundled 3 is skipped.
			if( !GameSystem.instance.resource_version.IsUpdateVersion( data.id, data.version ) )
			{
				continue;
			}
			if( GameSystem.instance.local_storage.WriteImmediate( CreatePath( data ), inner.data_.bytes, false ) )
			{
				GameSystem.instance.resource_version.SetVersion( data );
			}
		}
	}

	/// <summary>
	/// リソースをダウンロードしてローカルに保存する
	/// 終了時にエラーメッセージ(成功時は null)を返す
	/// </summary>
	public void Download( ResourceData data, Action<string> on_end )
	{
		StartCoroutine( DownloadCoroutine( data, on_end ) );
	}

	/// <summary>
	/// ダウンロードしたリソースを全て消す
	/// </summary>
	public void CleanCache( Action on_complete )
	{
		GameSystem.instance.resource_version.Clear();
		// An emptied version record makes every resource count as out of date afterwards.
		GameSystem.instance.local_storage.DeleteResource( null, on_complete );
	}

	/// <summary>
	/// ローカルのリソースを読み込む
	/// </summary>
	public LocalStorage.Reader Load( ResourceData data, Action<byte[]> callback )
	{
		return GameSystem.instance.local_storage.Read( CreatePath( data ), false, callback );
	}

	/// <summary>
	/// 読み込みを止める
	/// </summary>
	public void StopLoad( LocalStorage.Reader reader )
	{
		GameSystem.instance.local_storage.StopRead( reader );
	}

	/// <summary>
	/// ローカルのリソースをすぐに読み込む
	/// </summary>
	public byte[] LoadImmediate( ResourceData data )
	{
		return GameSystem.instance.local_storage.ReadImmediate( CreatePath( data ), false );
	}

	private IEnumerator DownloadCoroutine( ResourceData data, Action<string> on_end )
	{
		WWW www = new WWW( WebClient.WebConfig.RESOURCE_PATH + data.url );
		yield return www;

		// On a network error, the file and the version record are left as they were.
		if( !string.IsNullOrEmpty( www.error ) )
		{
			on_end( www.error );
			yield break;
		}

		GameSystem.instance.local_storage.Write( CreatePath( data ), www.bytes, false, ( bool result ) =>
		{
			if( result )
			{
				GameSystem.instance.resource_version.SetVersion( data );
				on_end( null );
			}
			else
			{
				// A failed write reports this message and leaves the version unrecorded.
				on_end( "リソースの保存に失敗しました。" );
			}
		} );
	}
}
