/*
 * Holds the exchange scene's UI objects and gives the state machine the operations it needs:
 * popups, the input-blocking mask, the item list, point deduction and leaving the scene. The
 * atlases are set by the state machine's loading step. The list window always calls this manager's
 * OnClickItem, which forwards to the latest callback passed to SetItemList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



namespace Trade
{
    public class TradeManager : MonoBehaviour
    {
        [SerializeField]
        private UIButton back_button_;

        [SerializeField]
        private Common.MenuUIBase topUI;

        [SerializeField]
        private Common.MenuUIBase leftUI;

        [SerializeField]
        private GameObject popupPrefab;

        [SerializeField]
        private TradeItemWindow normal_window_;

        [SerializeField]
        private ShopPopup shop_popup_;

        [SerializeField]
        private GameObject alpha_mask_;

        [SerializeField]
        private UISprite back_button_sprite_;

        [SerializeField]
        private MaterialPointWindow material_point_window_;

        [SerializeField]
        private ItemTradeWindow item_trade_window_;

        [SerializeField]
        private TradeListDummyData trade_list_dummy_data_;

        private GameObject popup;

        private Action<TradeItemCell, TradeAPIData.MarketItem> item_click_;


        public GameObject mask { get { return alpha_mask_; } }
        public MaterialPointWindow material_point_window { get { return material_point_window_; } }
        public ItemTradeWindow item_trade_window { get { return item_trade_window_; } }
        public TradeListDummyData trade_list_dummy_data { get { return trade_list_dummy_data_; } }
        public UIAtlasListData treasure_chest_atlas { get; set; }
        public UIAtlasListData trade_material_atlas { get; set; }


        /// <summary>
        /// The back key is cleared first, so whatever handler the current state set does not fire
        /// while the popup is open.
        /// </summary>
        public void OpenShopPopup(
           string text,
            bool is_select,
           Action<bool> callback)
        {
            GameSystem.instance.android_backkey.Reset();
            shop_popup_.Open(text, is_select, callback);
        }

        /// <summary> ポインタ無効用のマスク表示/非表示 </summary>
        /// <param name="is_active"></param>
        public void SetAlphaMask(bool is_active)
        {
            alpha_mask_.SetActive(is_active);
        }


        /// <summary>
        /// Shows the back sprite unless the scene was entered from the home menu, setting both the
        /// sprite and the button's normal sprite. EventDelegate.Set replaces existing handlers, so
        /// calling this again adds no duplicate.
        /// </summary>
        public void ButtonChange()
        {
            // common_button_close  常設
            // common_button_back   センターバーから
            if (GameSystem.instance.scene_manager.previous != SceneName.HomeMenu)
            {
                back_button_sprite_.spriteName = "common_button_back";
                back_button_sprite_.GetComponent<UIButton>().normalSprite = "common_button_back";
            }
            EventDelegate.Set(back_button_.onClick, PushBack);
        }

        public void ShowUI()
        {
            topUI.showUI();
            leftUI.showUI();
        }

        public bool IsCreatedList()
        {
            return normal_window_.is_created;
        }

        /// <summary>
        /// The material atlas is handed over before RecreateItem builds the cells.
        /// </summary>
        public void SetItemList(List<TradeAPIData.MarketItem> data, Action<TradeItemCell, TradeAPIData.MarketItem> item_click)
        {
            item_click_ = item_click;

            normal_window_.trade_material_atlas = trade_material_atlas;
            normal_window_.SetActive(true);
            normal_window_.RecreateItem(data, OnClickItem);
        }

        /// <summary>
        /// Subtracts one unit's costs and floors each amount at 0, logging an error when it would
        /// go negative. Example: 30 held with a cost of 50 gives -20, which is logged and shown as
        /// 0.
        /// </summary>
        public void ConsumePoint(TradeAPIData.MarketItem data)
        {
            int point_a = material_point_window_.pointA - data.baseItemA.cnt;
            if (point_a < 0)
            {
                Debug.LogError("MarketExchange : ポイントAが足りない");
                point_a = 0;
            }

            int point_b = material_point_window_.pointB - data.baseItemB.cnt;
            if (point_b < 0)
            {
                Debug.LogError("MarketExchange : ポイントBが足りない");
                point_b = 0;
            }

            material_point_window_.SetPoint(point_a, point_b);
        }



        /// <summary>
        /// Forwards only when a callback has been set through SetItemList.
        /// </summary>
        private void OnClickItem(TradeItemCell cell, TradeAPIData.MarketItem data)
        {
            Debug.Log("OnClickItem");
            if (null != item_click_)
            {
                item_click_(cell, data);
            }
        }

        private void CreatePopup(int ID)
        {
            if (popup != null) return;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            LegalPopup popupObj = Instantiate(popupPrefab).GetComponent<LegalPopup>();
            popupObj.transform.SetParent(transform);
            popupObj.transform.localPosition = Vector3.one;
            popupObj.transform.localScale = Vector3.one;

            popup = popupObj.gameObject;
            popupObj.SetLegal(ID, PopupClear);
        }

        private void PopupClear()
        {
            GameSystem.instance.android_backkey.SetEvent(PushBack);
            popup = null;
        }

       
        /// <summary>
        /// Input and the back button are disabled first, so further presses are not taken while the
        /// scene changes. The BGM is stopped only when returning to the home menu or the adventure
        /// scene, and PopOrNextScene then goes back to the previous scene.
        /// </summary>
        public void PushBack()
        {
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.input_service.isInputEnable = false;
            back_button_.enabled = false;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            if(GameSystem.instance.scene_manager.previous == SceneName.HomeMenu ||
                GameSystem.instance.scene_manager.previous == SceneName.Adventure)
                GameSystem.instance.cri_manager.StopBGM(500);

            GameSystem.instance.scene_manager.PopOrNextScene(GameSystem.instance.scene_manager.previous);
        }
    }
}
