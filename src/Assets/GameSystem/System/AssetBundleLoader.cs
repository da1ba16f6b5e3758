/*
 * Queues asset bundle load requests and serves them on the next Update. Each request that was not
 * stopped is resolved from a name-keyed cache, or loaded from the local storage path, and then
 * passed to its callback. Bundles stay cached until Init unloads them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ローカルに保存したアセットバンドルの読み込み
/// 読み込んだバンドルは名前ごとに使い回す
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	/// <summary>
	/// 読み込み要求
	/// </summary>
	public class Loader
	{
		public string name_;
		public Action<AssetBundle> callback_;
		public bool stop_;
	}

	private Dictionary<string, AssetBundle> cache_ = new Dictionary<string, AssetBundle>();
	private List<Loader> loaders_ = new List<Loader>();

	/// <summary>
	/// 読み込んだバンドルを破棄する(リソース更新後に呼ぶ)
	/// </summary>
	public void Init()
	{
		loaders_.Clear();
		foreach( AssetBundle asset_bundle in cache_.Values )
		{
			if( asset_bundle != null )
			{
				// Unload(false) frees the bundle but keeps assets already loaded from it alive.
				asset_bundle.Unload( false );
			}
		}
		cache_.Clear();
	}

	/// <summary>
	/// アセットバンドルを読み込み、次のフレームでコールバックに渡す(読めなければ null)
	/// </summary>
	public Loader LoadAssetBundle( string name, Action<AssetBundle> callback )
	{
		Loader loader = new Loader();
		loader.name_ = name;
		loader.callback_ = callback;
		loaders_.Add( loader );
		return loader;
	}

	/// <summary>
	/// 読み込みを止める(コールバックは呼ばれない)
	/// </summary>
	public void StopLoad( Loader loader )
	{
		if( loader != null )
		{
			loader.stop_ = true;
		}
	}

	private void Update()
	{
		List<Loader> loaders = loaders_;
		// Swapping in a fresh list before the loop lets callbacks queue new loads without changing
		// the list being walked; those new loads run next frame.
		loaders_ = new List<Loader>();
		foreach( Loader loader in loaders )
		{
			if( loader.stop_ )
			{
				continue;
			}
			AssetBundle asset_bundle = GetAssetBundle( loader.name_ );
			if( loader.callback_ != null )
			{
				loader.callback_( asset_bundle );
			}
		}
	}

	private AssetBundle GetAssetBundle( string name )
	{
		AssetBundle asset_bundle;
		// A cached null from a failed load is retried on the next request rather than served.
		if( !cache_.TryGetValue( name, out asset_bundle ) || asset_bundle == null )
		{
			ResourceData data = new ResourceData();
			data.name = name;
			data.type = ResourceType.Assetbundle;
			asset_bundle = AssetBundle.LoadFromFile( LocalStorage.kStoragePath + "/" + GameSystem.instance.download_manager.CreatePath( data ) );
			cache_[name] = asset_bundle;
		}
		return asset_bundle;
	}
}
