/*
 * Base coroutine that requests an asset bundle, waits each frame until the bundle callback stores
 * a texture, then hands that texture to the caller's action.
 */
using UnityEngine;
using System.Collections;

public abstract class TextureLoader : MonoBehaviour
{
  private Texture texture_ = null;

  protected IEnumerator loadCoroutine(string in_path, System.Action<Texture> in_action)
  {
    texture_ = null;
    GameSystem.instance.assetbundle_loader.LoadAssetBundle(in_path, _loadAssetCallback);

    // アセットバンドルのDLが終わってテクスチャが来たので、コールバック.
    while (texture_ == null)
    {
      yield return null;
    }

    in_action(texture_);

    yield return null;
  }

  private void _loadAssetCallback(AssetBundle in_assetbundle)
  {
    if (in_assetbundle != null)
    {
      texture_ = (Texture)in_assetbundle.LoadAsset(in_assetbundle.GetAllAssetNames()[0]);
    }
    // A missing bundle or a first asset that is not a texture is replaced by a 1x1 texture, so the
    // waiting loop still ends.
    if (texture_ == null)
    {
      texture_ = new Texture2D(1, 1);
      Debug.LogError("mainAsset wasn't a texture or I didn't have that.");
    }
  }

  private void OnDestory()
  {
    GameObject.Destroy(texture_);
  }
}
