/*
 * Shows a background texture on a UI texture, loading it from an asset bundle the first time a
 * name is requested and from a per-component cache afterwards. loadBg stores the name and callback
 * in fields. It then either applies the cached texture and calls back at once, or passes
 * _loadBgAsset to the shared asset bundle loader, which reads those fields when the bundle
 * arrives. OnDestroy empties the cache and unloads unused assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class BgLoader : MonoBehaviour
{
	[SerializeField]
	private UITexture bg_texture_;

	private Action finish_action_;
	private string bg_filename_ = string.Empty;
	private Dictionary<string, Texture> bg_map_ = new Dictionary<string, Texture>();

	///----------------------------------------------------------
	/// <summary>
	/// 背景をロードする
	/// </summary>
	/// <param name="in_name">背景ファイル名</param>
	/// <param name="in_action">背景ロード後のコールバック</param>
	public void loadBg( string in_name, Action in_action )
	{
		finish_action_ = in_action;
		bg_filename_ = in_name;
		if( bg_map_.ContainsKey( bg_filename_ ) )
		{
			bg_texture_.mainTexture = bg_map_[ bg_filename_ ];
			if( finish_action_ != null ) finish_action_();
		}
		else
		{
			GameSystem.instance.assetbundle_loader.LoadAssetBundle( bg_filename_, _loadBgAsset );
		}
	}

	///----------------------------------------------------------
	/// <summary>
	/// ステージ用アセットバンドル取得
	/// </summary>
	/// <properties>
	/// in_asset : アセットバンドルリソース
	/// </properties>
	private Texture _loadAsset( AssetBundle in_asset )
	{
		if( in_asset == null ) return null;
		Texture tex_load = null;

		// アセットバンドルからファイル名を指定して読み込む
		string[] name_list = in_asset.GetAllAssetNames();
		// Uses the first asset name the bundle reports, so the background texture must be that
		// bundle's first asset.
		tex_load = in_asset.LoadAsset<Texture>( name_list[ 0 ] );
		return tex_load;
	}
	private void _loadBgAsset( AssetBundle in_asset )
	{
		if( in_asset != null )
		{
			// ステージ背景表示
			bg_texture_.mainTexture = _loadAsset( in_asset );
			// Keyed by the name from the latest loadBg call; after this, loadBg for that name
			// completes synchronously without touching the bundle loader.
			bg_map_.Add( bg_filename_, bg_texture_.mainTexture );
		}
		else
		{
			Debug.LogError( " _loadBgAsset in in_asset is null " );
		}

		// コールバック処理
		if( finish_action_ != null ) finish_action_();
	}

	///----------------------------------------------------------
	/// <summary>
	/// レリーズ
	/// </summary>
	private void OnDestroy()
	{
		List<string> key_list = new List<string>( bg_map_.Keys );
		foreach( var item in key_list )
		{
			bg_map_[ item ] = null;
		}
		bg_map_.Clear();

		bg_texture_.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}
}
