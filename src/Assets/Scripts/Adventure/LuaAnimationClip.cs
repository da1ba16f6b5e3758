/*
 * A Lua handle that loads an AnimationClip from an asset bundle. loading stays true while a
 * request is pending, and clip holds the result once it arrives. A new Load cancels any pending
 * request and drops the old clip.
 */
using UnityEngine;

[UniLuaBinder.Class("Adventure.AnimationClip")]
public class AdventureLuaAnimationClip
{
    private AnimationClip clip_;

    private AssetBundleLoader.Loader loader_;

    public bool loading { get { return loader_ != null; } }

    [UniLuaBinder.NotBind]
    public AnimationClip clip { get { return clip_; } }

    public void Load(string name)
    {
        if (loader_ != null)
        {
            GameSystem.instance.assetbundle_loader.StopLoad(loader_);
            loader_ = null;
        }
        clip_ = null;

        loader_ = GameSystem.instance.assetbundle_loader.LoadAssetBundle(name, LoadCallback);
    }

    private void LoadCallback(AssetBundle asset_bundle)
    {
        if (asset_bundle != null)
        {
            string[] asset_names = asset_bundle.GetAllAssetNames();
            // Only the first asset in the bundle is taken. A null bundle leaves clip null but
            // still ends loading.
            clip_ = asset_bundle.LoadAsset<AnimationClip>(asset_names[0]);
        }
        loader_ = null;
    }
}
