/*
 * Loads a texture from an asset bundle into a UITexture and shows the body object once the load
 * returns. loadTexture hides the body, cancels any load in progress and starts a coroutine; is_end
 * turns true when that coroutine clears its handle, which BgCtrl polls.
 */
using UnityEngine;
using System.Collections;

namespace Adventure
{
    public class BgObj : MonoBehaviour
    {
        private Coroutine coroutine_;
        private AssetBundleLoader.Loader loader_;
        
        //インスペクタで登録.
        [SerializeField] private GameObject body_;
        [SerializeField] private UITexture texture_;

        //プロパティ.
        public bool is_end { get { return coroutine_ == null; } }
        public bool is_active {
            set { body_.SetActive(value); }
            get { return body_.activeSelf; }
        }
        
        //画像の読み込み.
        private IEnumerator loadTextureCoroutine( string file_path )
        {
            bool is_loaded = false;
            loader_ = GameSystem.instance.assetbundle_loader.LoadAssetBundle( file_path, (AssetBundle ab) => {
                is_loaded = true;
                if( ab != null ) {
                    string[] names = ab.GetAllAssetNames();
                    // Only the first asset name in the bundle is used; if the bundle is null the
                    // texture stays as it was, but the body is still shown below.
                    texture_.mainTexture = ab.LoadAsset<Texture>( names[0] );
                }
            });

            while( !is_loaded ) {
                yield return null;
            }

            {   //背景を表示
                is_active = true;
            }

            coroutine_ = null;
            yield return null;
        }

        //背景を設定する.
        //file_path : ファイルパス.
		public void loadTexture( string file_path )
        {
            is_active = false;
            // Cancelling first means only the newest request can go on to show its texture.
            end();
            coroutine_ = StartCoroutine( loadTextureCoroutine( file_path ) );
        }

        //終了.
        public void end()
        {
            if( loader_ != null ) {
                GameSystem.instance.assetbundle_loader.StopLoad( loader_ );
                loader_ = null;
            }
            if( coroutine_ != null ) {
                StopCoroutine( coroutine_ );
                coroutine_ = null;
            }
        }
    }
}
