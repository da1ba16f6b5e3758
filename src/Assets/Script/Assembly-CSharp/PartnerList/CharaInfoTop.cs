/*
 * Drives the partner list top screen. It fills the info window with character icons and resizes
 * the collider to the icon rows. It shows or hides the window, title and buttons, and raises an
 * end flag that PartnerListState polls to switch to party editing. GotoPartyEdit sets that flag
 * and the shared PartnerParam scene together, and HideUI clears the flag again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PartnerList{
    public class CharaInfoTop : MonoBehaviour
    {
		#region 内部変数
        [SerializeField]
        private GameObject _InfoWindow;

        [SerializeField]
        private GameObject _Title;

        [SerializeField]
        private List<GameObject> ButtonList;

        [SerializeField]
        private BoxCollider _Collider;

        /// <summary>
        /// Set by GotoPartyEdit and read through IsEndCheck; HideUI resets it so the state machine
        /// does not switch again on its next poll.
        /// </summary>
        private bool is_end;
		#endregion

        #region 外部変数
		/// <summary>
		/// Fetches the component on every access.
		/// </summary>
		public InfoWindow GetInfoWindow { get{ return this._InfoWindow.GetComponent<InfoWindow>(); } }
        #endregion
		#region メソッド
		/**
		 * キャラ表示情報のセット
		 */
		public void SetFaceData( List<WebClient.Struct.Character> _data )
		{
			GetInfoWindow.SetFaceData( _data );
            Vector3 size = _Collider.size;
            Vector3 center = _Collider.center;
            // Counts extra rows of five with integer division and extends the collider downward
            // per row. For example, 12 entries give a = 2, size.y = -765 and center.y = -252. The
            // count is of the raw list, including entries that InfoWindow skips.
            int a = _data.Count / 5;
            size.y = (-255) * (a+1);
            center.y = (-126) * a;
            _Collider.size = size;
            _Collider.center = center;
		}
        /**
          * ボタンの表示管理
          */
        public void AllButtonActive( bool flag )
        {
            foreach( GameObject button in ButtonList )
            {
                // Each listed object must carry a UIButton; both its enabled flag and the object's
                // active state follow flag.
                button.GetComponent<UIButton>().isEnabled  = flag;
                button.SetActive( flag );
            }
        }

        public void ShowUI()
        {
			this._InfoWindow.GetComponent<Common.MenuUIBase>().showUI(null);
			this._Title.GetComponent<Common.MenuUIBase>().showUI(null);
			foreach( GameObject button in ButtonList )
			{
                Common.MenuUIBase ui = button.GetComponent<Common.MenuUIBase>();
                ui.showUI(null);
			}
        }

		public void HideUI()
		{
			this._InfoWindow.GetComponent<Common.MenuUIBase>().hideUI(null);
			this._Title.GetComponent<Common.MenuUIBase>().hideUI(null);
			foreach( GameObject button in ButtonList )
			{
				button.GetComponent<Common.MenuUIBase>().hideUI(null);
			}
            // Cleared here so the end flag from GotoPartyEdit does not trigger a second switch
            // after the list is hidden.
            is_end = false;
		}

        //ホームメニューに戻る
        public void BackScene()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
            AllButtonActive(false);
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        }

        //次のシーンへ
        public void  GotoPartyEdit()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
            // PartnerListListDispState sees this flag and goes back to PartnerListInitializeState,
            // which reads the PartyEditTop scene set below and opens the party edit screen.
            is_end = true;
            AllButtonActive(false);
            PartnerParam._PartnerScene = PartnerParam.PartnerScene.PartyEditTop;
        }

        //終了判定用
        public bool IsEndCheck()
        {
            return is_end;
        }
		#endregion

    }
}
