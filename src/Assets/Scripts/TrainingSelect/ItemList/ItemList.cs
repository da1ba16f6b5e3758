/*
 * Small NGUI helpers for the training select item lists. Two components set a label, and the
 * filter button also wires a click callback. ItemListLoad places list items into a grid and spawns
 * a description window on long press.
 */
using UnityEngine;

namespace TrainingSelect_ItemList
{
    /// <summary>
    /// 説明スクリプト
    /// </summary>
    public class DescriptionCtrl : MonoBehaviour {

        //シリアライズオブジェクト
        [SerializeField]
        UILabel                     _Label;

        /// <summary>
        /// 名前格納
        /// </summary>
        /// <param name="str"></param>
        public void SetParam(string str) {

            _Label.text         = str;
        }
    }

    /// <summary>
    /// フィルターボタンスクリプト
    /// </summary>
    public class FilterButtonCtrl : MonoBehaviour {

        //シリアライズオブジェクト
        [SerializeField]
        UILabel                     _Label;

        /// <summary>
        /// ボタンのコンポーネントを貰う
        /// </summary>
        public UIButton GetButtonCtrl {

            get {

                // Looks up the UIButton on every access, so it returns null if the object has
                // none.
                return this.gameObject.GetComponent<UIButton>();
            }
        }

        /// <summary>
        /// プッシュ時のイベント
        /// </summary>
        /// <param name="env"></param>
        public void onPush(System.Action env = null) {

            // Each call activates and enables the button. EventDelegate.Set replaces any earlier
            // click handlers, so only the latest env runs, and a null env still plays the cancel
            // sound.
            gameObject.SetActive(true);
            
            GetComponent<UIButton>().isEnabled      = true;

            EventDelegate.Set(GetComponent<UIButton>().onClick, delegate() {
                
                if (env != null) {
                    
                    env();
                }

				// 音
				GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
            });
        }

        /// <summary>
        /// 名前格納
        /// </summary>
        /// <param name="str"></param>
        public void SetParam(string str) {

            _Label.text         = str;
        }
    }

    /// <summary>
    /// リスト読み込み制御クラス
    /// </summary>
    public class ItemListLoad {

        //比較グリッドのトランスフォーム
        private Transform       l_trans;

        //親のUIグリッド
        private UIGrid          l_grid;

        //親のスクロールビュー
        private UIScrollView    l_scrollView;

        //ウィンドウウィンドウのオブジェクト
        private GameObject      _Window;

        //ディスクリプションのウィンドウ
        private GameObject      l_discriptionWindow;

        //ルートオブジェクト
        private Transform       l_root;

        //-----------------------------------------------------------
		//! @brief		情報を初期化する関数
		//!
		//! @param[in]	in_grid	                UIグリッド
		//!             in_scrollView	        UIスクロールビュー
		//!             in_discriptionWindow    ディスクリプションウィンドウ
		//!             in_root                 ウィンドウに設定するルートオブジェクト
		//! @param[out]	なし
		//!
		//! @retval		なし
		//!
		//-----------------------------------------------------------
        public void Initialize(UIGrid in_grid, UIScrollView in_scrollView, GameObject in_discriptionWindow, Transform in_root) {

            // Only stores references. SetTransformData and OnHoldPress use them, so this must be
            // called first.
            l_grid                  = in_grid;
            l_scrollView            = in_scrollView;
            l_discriptionWindow     = in_discriptionWindow;
            l_root                  = in_root;
        }

        //-----------------------------------------------------------
		//! @brief		トランスフォームをグリッドに設定する関数
		//!
		//! @param[in]	in_trans	        設定するトランスフォーム
		//! @param[out]	なし
		//!
		//! @retval		設定したトランスフォーム
		//!
		//-----------------------------------------------------------
        public Transform SetTransformData(Transform in_trans) {

            l_trans                 = in_trans;
            
            // The item must carry a UIDragScrollView and a child named BondsBase. The
            // UIDragScrollView is pointed at the stored scroll view so dragging the item scrolls
            // the list, and BondsBase is hidden.
            UIDragScrollView temp_dragScrollview    =   l_trans.GetComponent<UIDragScrollView>();

            l_trans.SetParent (l_grid.gameObject.transform);
            temp_dragScrollview.scrollView          = l_scrollView;
            l_trans.FindChild ("BondsBase").gameObject.SetActive(false);

            // SetParent without a second argument keeps the world transform, so scale and position
            // are reset here to the grid's local space.
            l_trans.localScale                      = Vector3.one;
            l_trans.localPosition                   = Vector3.zero;

            return  l_trans;
        }

        //-----------------------------------------------------------
		//! @brief		長押し時に説明ウィンドウを生成する
		//!
		//! @param[in]	なし
		//! @param[out]	なし
		//!
		//! @retval		生成したウィンドウ
		//!
		//-----------------------------------------------------------
        public GameObject OnHoldPress() {

            // Raises the scroll view's panel depth to 2, then clones the description window under
            // the stored root at its origin. The caller receives the clone, and _Window keeps only
            // the latest one.
            l_scrollView.GetComponent<UIPanel>().depth  = 2;

            _Window                                     = GameObject.Instantiate(l_discriptionWindow);
            _Window.transform.SetParent(l_root);
            _Window.transform.localPosition             = Vector3.zero;
            _Window.transform.localScale                = Vector3.one;

            return  _Window;
        }
    }
}
