/*
 * Loads a texture from an asset bundle path into a UITexture and resizes the widget to the
 * texture's pixel size; isReady reports whether a texture is set.
 */
using UnityEngine;

public class AssetBundleImage : TextureLoader
{
  [SerializeField]
  protected UITexture ui_texture_;

  public bool isReady
  {
    get { return ui_texture_.mainTexture != null; }
  }

  public void loadTexture(string in_path)
  {
    StartCoroutine( loadCoroutine(in_path, this.loadCallback ) );
  }

  protected virtual void loadCallback(Texture in_texture)
  {
    ui_texture_.mainTexture = in_texture;
    ui_texture_.SetDimensions( ui_texture_.mainTexture.width, ui_texture_.mainTexture.height );
  }
}
