/*
 * Groups cached texture and atlas-list loaders so callers can check if either is still loading and
 * unload both together.
 */
using UnityEngine;


namespace Gacha
{
	public class AssetLoader
	{
		public CachedLoader<Texture> texture = new CachedLoader<Texture>();
		public CachedLoader<UIAtlasListData> atlasList = new CachedLoader<UIAtlasListData>();


		public bool IsLoading()
		{
			return this.texture.IsLoading() || this.atlasList.IsLoading();
		}

		public void Unload()
		{
			this.texture.UnloadAllCache();
			this.atlasList.UnloadAllCache();
		}
	}
}
