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
		public LocalStorage.Reader reader_;
		public bool is_loaded_;
		public bool stop_;
		public AssetBundle asset_bundle_;
	}

	private Dictionary<string, AssetBundle> cache_ = new Dictionary<string, AssetBundle>();
	private List<Loader> loaders_ = new List<Loader>();

	/// <summary>
	/// 読み込んだバンドルを破棄する(リソース更新後に呼ぶ)
	/// </summary>
	public void Init()
	{
		foreach( Loader loader in loaders_ )
		{
			StopLoad( loader );
		}
		loaders_.Clear();

		foreach( AssetBundle asset_bundle in cache_.Values )
		{
			if( asset_bundle != null )
			{
				asset_bundle.Unload( false );
			}
		}
		cache_.Clear();
	}

	/// <summary>
	/// アセットバンドルを読み込み、次のフレーム以降にコールバックに渡す(読めなければ null)
	/// </summary>
	public Loader LoadAssetBundle( string name, Action<AssetBundle> callback )
	{
		Loader loader = new Loader();
		loader.name_ = name;
		loader.callback_ = callback;
		loaders_.Add( loader );

		if( cache_.ContainsKey( name ) )
		{
			loader.asset_bundle_ = cache_[name];
			loader.is_loaded_ = true;
			return loader;
		}

		ResourceData data = new ResourceData();
		data.name = name;
		data.type = ResourceType.Assetbundle;
		loader.reader_ = GameSystem.instance.download_manager.Load( data, ( byte[] bytes ) =>
		{
			loader.reader_ = null;
			loader.is_loaded_ = true;
			if( cache_.ContainsKey( name ) )
			{
				loader.asset_bundle_ = cache_[name];
			}
			else if( bytes != null )
			{
				loader.asset_bundle_ = AssetBundle.LoadFromMemory( bytes );
				if( loader.asset_bundle_ != null )
				{
					cache_[name] = loader.asset_bundle_;
				}
			}
		} );
		return loader;
	}

	/// <summary>
	/// 読み込みを止める(コールバックは呼ばれない)
	/// </summary>
	public void StopLoad( Loader loader )
	{
		if( loader == null )
		{
			return;
		}

		loader.stop_ = true;
		if( loader.reader_ != null )
		{
			GameSystem.instance.download_manager.StopLoad( loader.reader_ );
			loader.reader_ = null;
		}
	}

	private void Update()
	{
		for( int i = 0; i < loaders_.Count; )
		{
			Loader loader = loaders_[i];
			if( loader.stop_ )
			{
				loaders_.RemoveAt( i );
				continue;
			}
			if( !loader.is_loaded_ )
			{
				i++;
				continue;
			}

			loaders_.RemoveAt( i );
			if( loader.callback_ != null )
			{
				loader.callback_( loader.asset_bundle_ );
			}
		}
	}
}
