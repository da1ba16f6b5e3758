/*
 * Loads banner textures from asset bundles by name and caches them as name–texture pairs,
 * reporting completion through IsFinish for callers to poll. A name already cached finishes at
 * once. Otherwise a coroutine waits for the asset bundle loader's callback, keeps the bundle's
 * first asset as the texture, and then sets IsFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestSelectBannerLoader : TextureLoader
{
    public List<KeyValuePair<string, Texture>> banner_texture_list_ = new List<KeyValuePair<string, Texture>>();

    public bool IsFinish { get; set; }

    public void LoadTexture(string f_name)
    {
        IsFinish = false;

        // Only finished loads are in the list, so two calls for one name before the first finishes
        // both load and both add an entry.
        if(banner_texture_list_.Exists(c => c.Key == f_name) == true)
        {
            IsFinish = true;
            return;
        }

        Debug.Log(f_name + " を読み込みます。");
        StartCoroutine(LoadTextureCoroutine(f_name, () =>
        {
            IsFinish = true;
        }));
    }

    private IEnumerator LoadTextureCoroutine(string f_name,Action end_ev)
    {
        bool is_finish = false;

        GameSystem.instance.assetbundle_loader.LoadAssetBundle(f_name, (ab) =>
        {
            // A null bundle caches nothing but still finishes, so a failure shows only as a
            // missing entry.
            if (ab != null)
            {
                var names = ab.GetAllAssetNames();
                var texture = ab.LoadAsset<Texture>(names[0]);

                banner_texture_list_.Add(new KeyValuePair<string, Texture>(f_name, texture));
            }
            is_finish = true;
        });

        yield return new WaitWhile(() => is_finish == false);

        end_ev();
    }
}
