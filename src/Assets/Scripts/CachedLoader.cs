/*
 * Caches one loaded asset per asset bundle name. The first Load or Preload of a name asks
 * GameSystem's asset bundle loader for the bundle and stores a CacheData entry under that name;
 * later calls reuse that entry. When the bundle arrives, CacheData.LoadCallback keeps its first
 * asset, marks the entry finished and fires every chained callback. Load either calls back at once
 * for a finished entry or returns a handle that can be yielded until the result is delivered. The
 * unload methods stop pending loads and finish them with a null asset before dropping entries.
 */
using System;
using System.Collections.Generic;

public class CachedLoader<T> where T : UnityEngine.Object
{
	private class CacheData
	{
		/// <summary>
		/// Kept so the unload methods can pass it to StopLoad while the bundle is still pending.
		/// </summary>
		public AssetBundleLoader.Loader loader_;
		/// <summary>
		/// Set once LoadCallback has run, even when no asset was found; from then on Load answers
		/// synchronously and IsLoading ignores the entry.
		/// </summary>
		public bool load_callbacked_;
		public T asset_;
		/// <summary>
		/// Each waiting DisposableCallback adds its handler here and removes it again when it is
		/// disposed.
		/// </summary>
		public Action<T> callback_;

		/// <summary>
		/// A null bundle, which the unload methods pass, leaves asset_ as it was, so waiters
		/// receive null. Only the first name from GetAllAssetNames is loaded, so a bundle holding
		/// several assets yields just that one.
		/// </summary>
		public void LoadCallback( UnityEngine.AssetBundle asset_bundle )
		{
			load_callbacked_ = true;
			if (asset_bundle != null)
			{
				string[] array = asset_bundle.GetAllAssetNames();
				if (array.Length > 0)
					asset_ = asset_bundle.LoadAsset<T>( array[0] );
			}
			if (callback_ != null)
			{
				// Handlers unhook themselves during this call, but the delegate invoked is the one
				// read here, so each registered handler still runs once.
				callback_( asset_ );
			}
		}
	}

	/// <summary>
	/// Returned by Load for a pending entry; it delivers the single result to the caller's callback
	/// and then unhooks itself.
	/// </summary>
	private class DisposableCallback : CachedLoaderHandle
	{
		private CacheData cache_data_;
		private Action<T> callback_;

		public DisposableCallback( CacheData cache_data, Action<T> callback )
		{
			cache_data_ = cache_data;
			callback_ = callback;

			cache_data_.callback_ += Callback;
		}

		public override bool keepWaiting
		{
			// A coroutine yielding this handle resumes once Callback has run or Dispose was
			// called, since both clear cache_data_.
			get { return cache_data_ != null; }
		}

		public override void Dispose()
		{
			// Calls after the first do nothing because cache_data_ has already been cleared.
			if (cache_data_ != null)
			{
				cache_data_.callback_ -= Callback;
				cache_data_ = null;
			}
		}

		private void Callback( T value )
		{
			if (callback_ != null)
			{
				callback_( value );
			}

			Dispose();
		}
	}

	private Dictionary<string, CacheData> cache_ = new Dictionary<string, CacheData>();


	/// <summary>
	/// Example: two Load calls for one name before it arrives start one bundle load and return two
	/// handles, and both callbacks run on arrival. A later call runs its callback immediately and
	/// returns the shared empty handle.
	/// </summary>
	public CachedLoaderHandle Load( string name, Action<T> callback )
	{
		CacheData cache_data;

		if (!cache_.TryGetValue( name, out cache_data ))
		{
			cache_data			= new CacheData();
			cache_data.loader_	= GameSystem.instance.assetbundle_loader.LoadAssetBundle( name, cache_data.LoadCallback );

			cache_.Add( name, cache_data );
		}

		CachedLoaderHandle handle;
		if (cache_data.load_callbacked_)
		{
			if (callback != null)
				callback( cache_data.asset_ );

			handle = CachedLoaderHandle.empty;
		}
		else
			handle = new DisposableCallback( cache_data, callback );

		return handle;
	}

	/// <summary>
	/// Starts the load without a callback; a later Load for the same name joins this entry.
	/// </summary>
	public void Preload( string name )
	{
		if (!cache_.ContainsKey( name ))
		{
			CacheData cache_data	= new CacheData();
			cache_data.loader_		= GameSystem.instance.assetbundle_loader.LoadAssetBundle( name, cache_data.LoadCallback );

			cache_.Add( name, cache_data );
		}
	}

	public void UnloadCache( string name )
	{
		CacheData cache_data;
		if (cache_.TryGetValue( name, out cache_data ))
		{
			// Finishing a pending entry with null releases any coroutines still yielding on its
			// handles.
			if (!cache_data.load_callbacked_)
			{
				GameSystem.instance.assetbundle_loader.StopLoad( cache_data.loader_ );
				cache_data.LoadCallback( null );
			}

			cache_.Remove( name );
		}
	}

	public void UnloadAllCache()
	{
		foreach (var cache_data in cache_.Values)
		{
			if (!cache_data.load_callbacked_)
			{
				GameSystem.instance.assetbundle_loader.StopLoad( cache_data.loader_ );
				cache_data.LoadCallback( null );
			}
		}

		cache_.Clear();
	}

	/// <summary>
	/// An empty cache gives false.
	/// </summary>
	public bool IsLoading()
	{
		foreach(var cache_data in cache_.Values)
		{
			if (!cache_data.load_callbacked_)
				return true;
		}

		return false;
	}
}

// CachedLoader<GameObject> とかで使うの想定なので
// 内容は空だけど IDisposable を継承させておく
public class CachedLoaderHandle : UnityEngine.CustomYieldInstruction, IDisposable
{
	/// <summary>
	/// Protected, so outside code only gets handles from empty or from Load.
	/// </summary>
	protected CachedLoaderHandle()
	{ }

	public override bool keepWaiting
	{
		// The base handle never waits, so yielding it resumes on the next frame.
		get { return false; }
	}

	public virtual void Dispose()
	{}

	static private CachedLoaderHandle empty_;
	static CachedLoaderHandle()
	{
		empty_ = new CachedLoaderHandle();
	}

	public static CachedLoaderHandle empty
	{
		get { return empty_; }
	}
}
