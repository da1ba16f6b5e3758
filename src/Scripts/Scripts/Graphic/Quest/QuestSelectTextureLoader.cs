/*
 * Caches textures by asset-bundle name and merges duplicate requests. LoadTexture either calls
 * back at once from the cache, joins a pending Loader with the same name, or starts a new bundle
 * load. When a load finishes, the bundle's first asset is cached, every queued callback gets it,
 * and the Loader is marked removed and dropped from the list. A Loader can be yielded in a
 * coroutine and waits until it is removed. Dispose stops every pending load without calling
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// クエスト選択用のテクスチャ
/// </summary>
public class QuestSelectTextureLoader {

    /// <summary>
    /// ロードテクスチャ辞書
    /// </summary>
    Dictionary<string, Texture> textures_ = new Dictionary<string, Texture>();

    /// <summary>
    /// ローダー
    /// </summary>
    LinkedList<Loader> loaders_ = new LinkedList<Loader>();

    /// <summary>
    ///ロード中か
    /// </summary>
    public bool loading { get { return loaders_.Count > 0; } }

    /// <summary>
    /// ロード済みテクスチャアクセスインデクサ
    /// </summary>
    public Texture this[string name] { get { return GetTexture(name); } }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Dispose() {
        // Only pending loads are stopped; cached textures stay in the dictionary.
        StopAllAssetLoader();
    }

    /// <summary>
    /// ロード済みテクスチャ取得
    /// </summary>
    public Texture GetTexture(string name) {
        Texture texture;
        // Returns null if the name was never loaded or its load produced no texture.
        textures_.TryGetValue(name, out texture);

        return texture;
    }

    /// <summary>
    /// テクスチャの非同期ロード
    /// </summary>
    public Loader LoadTexture(string name) {
        return LoadTexture(name, null);
    }

    /// <summary>
    /// テクスチャの非同期ロード
    /// </summary>
    public Loader LoadTexture(string name, Action<Texture> callback) {
        Texture texture = null;
        if (textures_.TryGetValue(name, out texture)) {
            if (callback != null) {
                callback(texture);
            }
            // When the texture is cached the result is null, so a caller that yields it waits only
            // one frame.
            return null;
        }

        for (var i = loaders_.First; i != null; i = i.Next) {
            if (i.Value.name_ == name) {
                if (callback != null) {
                    // Callbacks are combined into one multicast delegate, so every caller gets the
                    // same texture.
                    i.Value.callback_ += callback;
                }
                return i.Value;
            }
        }

        var loader = new Loader();
        loader.name_ = name;
        loader.callback_ = callback;
        loaders_.AddLast(loader);

        // If the bundle or texture is null, the callbacks still run with null and nothing is
        // cached, so a later LoadTexture with that name tries again.
        Action<AssetBundle> callback_loader = (AssetBundle a) => {
            Texture t = null;
            if (a != null) {
                var names = a.GetAllAssetNames();
                t = a.LoadAsset<Texture>(names[0]);
                if (t != null) {
                    this.textures_.Add(loader.name_, t);
                }
            }
            if (loader.callback_ != null) {
                loader.callback_(t);
            }
            // Setting removed_ ends keepWaiting for any coroutine yielding this loader.
            loader.removed_ = true;
            loaders_.Remove(loader);
        };

        loader.loader_ = GameSystem.instance.assetbundle_loader.LoadAssetBundle(name, callback_loader);

        return loader;
    }

    /// <summary>
    /// ロード停止
    /// </summary>
    void StopAllAssetLoader() {
        var loader_manager = GameSystem.instance.assetbundle_loader;
        // First is read again on each pass because the current node has just been removed.
        for (var i = loaders_.First; i != null; i = loaders_.First) {
            loader_manager.StopLoad(i.Value.loader_);
            i.Value.removed_ = true;
            loaders_.Remove(i);
        }
    }

    /// <summary>
    /// ローダー
    /// </summary>
    public class Loader : CustomYieldInstruction {
        internal string name_;
        internal AssetBundleLoader.Loader loader_;
        internal Action<Texture> callback_;
        internal bool removed_;

        public override bool keepWaiting { get { return !removed_; } }
        public bool removed { get { return removed_; } }
    }
}
