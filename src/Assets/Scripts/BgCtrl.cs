/*
 * Creates background objects under bg_root_ from a prefab and keeps them in a list. Each load runs
 * as a coroutine that waits for the new BgObj to finish fetching its texture before adding it to
 * the list, and end destroys them all. is_end reports whether the latest load or clear has
 * finished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Adventure
{
    public class BgCtrl : MonoBehaviour
    {
        [SerializeField] private GameObject prefab_bg_;       //生成プレハブ.
        [SerializeField] private Transform bg_root_;          //生成座標.

		private bool is_end_;
		private List<BgObj> bg_list_ = new List<BgObj>();

        //プロパティ.
		public bool is_end { get { return is_end_; } }
        public List<BgObj> bg_list{ get { return bg_list_; } }

        //背景画像の読み込み
        private System.Collections.IEnumerator loadCoroutine( string file_path )
        {
            // Stays false from the start of a load until the new object is in the list.
            is_end_ = false;

            //生成
            GameObject obj = Instantiate( prefab_bg_ );
            obj.transform.parent = bg_root_;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale    = Vector3.one;

            //コンポーネント.
            var bg_obj = obj.GetComponent<BgObj>();

            //画像の読み込み
            bg_obj.loadTexture( file_path );

            //終了待ち
            while( !bg_obj.is_end ) {
                yield return null;
            }

            //リストに格納
            bg_list_.Add( bg_obj );

            is_end_ = true;
            yield return null;
        }

        //読み込み
        public void loadBg( string file_path )
        {
            StartCoroutine( loadCoroutine( file_path ) );
        }

        //終了.
        public void end()
        {
            is_end_ = false;

            foreach( var obj in bg_list_ ) {
                // Unity's null check skips objects that were already destroyed elsewhere.
                if( obj ) {
                    obj.end();
                    Destroy (obj.gameObject);
                }
            }
            bg_list_.Clear();
            is_end_ = true;
        }
    }
}
