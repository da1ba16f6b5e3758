/*
 * Runs the shop scene. It builds three tabs, switches which of the rare stone, item and
 * possession-frame windows is visible, and passes cell clicks from each list to callbacks supplied
 * by the caller. It also opens the age input, age confirmation, age error, approval,
 * purchase-limit and legal popups, and returns to the previous scene. Before most of these popups
 * it resets the Android back-key handler, and the window that opens sets a new one.
 * currentShopType guards every tab switch, so choosing the tab that is already open does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;

public class ShopManager : MonoBehaviour
{
    [SerializeField]
    UIButton backButton;

    [SerializeField]
    Common.MenuUIBase topUI;

    [SerializeField]
    Common.MenuUIBase leftUI;

    [SerializeField]
    GameObject popupPrefab;

    [SerializeField]
    private ShopRMWindow rare_window_ = null;

    [SerializeField]
    private ShopItemWindow item_window_ = null;

    [SerializeField]
    private ShopPossessionWindow possession_window_ = null;

    [SerializeField]
    private TabController tab_ctrl_ = null;

    [SerializeField]
    private ShopPopup shop_popup_ = null;

    [SerializeField]
    private ShopAgeProcessing input_age_window_;

    [SerializeField]
    private InputAgeConfirmation input_confi_window_;

    [SerializeField]
    private WindowBase input_error_window_;

    [SerializeField]
    private ApprovalWindow approval_window_;

    [SerializeField]
    private GameObject alpha_mask_ = null;

    [SerializeField]
    private UISprite back_button_ = null;

    [SerializeField]
    private GameObject event_window_ = null;

    [SerializeField]
    private Transform purchase_limit_mes_ = null;

    /// <summary>
    /// REAR is the rare stone tab, ITEM the item tab and POSSESSION the possession-frame tab. Their
    /// values match the tab indices passed to InitializeOpenTab.
    /// </summary>
    private enum SHOP_TYPE
    {
        REAR        = 0,
        ITEM        = 1,
        POSSESSION  = 2,
    };

    /// <summary>
    /// Starts at ITEM rather than REAR so that the PushRear(true) call in CreateTab passes its
    /// guard and shows the rare window.
    /// </summary>
    private SHOP_TYPE currentShopType = SHOP_TYPE.ITEM;

    /// <summary>
    /// Holds the legal popup while it is open. CreatePopup refuses a second popup until PopupClear
    /// sets this back to null.
    /// </summary>
    private GameObject popup = null;

    /// <summary>
    /// Caller callbacks stored by the Set...List methods and run from the private OnClick relays.
    /// When one is null, a click only plays the cell's sound.
    /// </summary>
    private Action<ShopItemCell, ShopData.Shop_Item_Data>       item_click_ = null;

    private Action<ShopPossessionCell, ShopData.Shop_Possession_Data > possession_click_ = null;

    private Action<ShopRMCell, ShopData.Shop_ReaManadite_Data>  rm_click_ = null;

    public GameObject mask { get { return alpha_mask_; } }

    /// <summary>
    /// False until the first SetRareManaditeList call. After that, rebuilding the rare list keeps
    /// its scroll position.
    /// </summary>
    public bool is_create_rm_list {get; private set;}

    public void OpenShopPopup(string text, bool is_select, Action<bool> callback)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();
        shop_popup_.Open(text, is_select, callback);
    }

    public void SetAlphaMask(bool is_active)
    {
        alpha_mask_.SetActive(is_active);
    }

    /// ホームメニュー以外から来たときだけ「＜戻る」ボタンにする
    public void ButtonChenge()
    {
        // Arriving from the home menu keeps the default sprite. Any other previous scene puts the
        // back-arrow sprite on both the sprite and the button's normal state.
        if (SceneName.HomeMenu == GameSystem.instance.scene_manager.previous) return;

        back_button_.spriteName = "common_button_back";

        back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
    }
    
    /// タブを作る
    public void CreateTab()
    {
        // Tabs are added in this order, so index 0 is rare stones, 1 is items and 2 is possession
        // frames.
        tab_ctrl_.tab_setting_list_.Add(new KeyValuePair<string, Action>("キラストーン", () =>
        {
            PushRear();
        }));
        
        tab_ctrl_.tab_setting_list_.Add(new KeyValuePair<string, Action>("アイテム購入", () => {
            PushItem();
        }));

        tab_ctrl_.tab_setting_list_.Add(new KeyValuePair<string, Action>("所持枠増", () => {
            PushPossessionFrame();
        }));

        // ショップシーンパラメータの取得
        var parameter           = GameSystem.instance.scene_manager.GetParameter<ShopSceneParameter>();
        var open_item_tab       = false;

        // Without a ShopSceneParameter the shop opens on the rare stone tab.
        if(parameter != null)
        {
            open_item_tab           = parameter.is_item_;
        }

        tab_ctrl_.CreateTab(TabController.TabType.Vertical, 10);

        // キラストーンを購入します
        PushRear(true);

        // For example, with is_item_ true the rare window is shown first, then PushItem(true)
        // hides it and shows the item window without sound, with tab 1 selected.
        if(open_item_tab)
        {
            tab_ctrl_.InitializeOpenTab(1);
            PushItem(true);
        }
        else
        {
            tab_ctrl_.InitializeOpenTab(0);
        }
    }

    public void ShowUI()
    {
        topUI.showUI(null);
        leftUI.showUI(null);
    }
    
    /// アイテムリストを作る
    public void SetItemList(List<ShopData.Shop_Item_Data> data, Action<ShopItemCell, ShopData.Shop_Item_Data> item_click)
    {
        item_click_ = item_click;
        // Any entry with a non-zero eventId turns the event window on. This method never turns it
        // off.
        var evenItem = data.Find(x => x.eventId != 0);

        if (evenItem != null)
        {
            event_window_.SetActive(true);
        }
        // Cells receive OnClickItem rather than item_click, so whatever item_click_ holds at click
        // time is what runs.
        item_window_.CreateItem(data, OnClickItem);

        
    }
    
    /// アイテムをクリックした時に呼ばれる
    private void OnClickItem(ShopItemCell cell, ShopData.Shop_Item_Data data)
    {
        if (item_click_ != null) {
            item_click_(cell, data);
        }
    }

    
    /// 課金ウィンドウのリストを作る
    public void SetPossessionList(List<ShopData.Shop_Possession_Data> data, Action<ShopPossessionCell, ShopData.Shop_Possession_Data> item_click)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        possession_click_ = item_click;

        possession_window_.CreateItem(data, OnClickPossessionItem);
    }

    /// 衣装追加課金ウィンドウをクリックした時に呼ばれる
    private void OnClickPossessionItem(ShopPossessionCell cell, ShopData.Shop_Possession_Data data)
    {
        if (possession_click_ != null)
        {
            possession_click_(cell, data);
        }
    }

    /// レアマナダイトを作る
    public void SetRareManaditeList(List<ShopData.Shop_ReaManadite_Data> data, Action<ShopRMCell, ShopData.Shop_ReaManadite_Data> item_click)
    {
        rm_click_ = item_click;

        // On a rebuild, the scroll position is saved and the old cells are deleted before
        // CreateItem, and the position is restored after it.
        if (is_create_rm_list)
        {
            rare_window_.SaveScrollPosition();
            rare_window_.DeleteItem();
        }
        
        rare_window_.CreateItem(data, OnClickRareManaditeItem);

        if (is_create_rm_list)
        {
            rare_window_.LoadScrollPosition();
        }

        is_create_rm_list = true;
    }

    /// レアマナダイトをクリックした時に呼ばれる
    private void OnClickRareManaditeItem(ShopRMCell cell, ShopData.Shop_ReaManadite_Data data)
    {
        if (rm_click_ != null) {
            rm_click_(cell, data);
        }
    }

    /// 年齢入力ウィンドウを開く
    public void OpenInputAge(Action<int, int, int, bool> callback)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        input_age_window_.Open(callback);
    }

    /// 年齢入力確認ウィンドウを開く
    public void OpenInputAgeConfirmation(int year, int month, int day, Action<bool> callback)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        input_confi_window_.SetBirthDay(year, month, day);
        input_confi_window_.Open(callback);
    }

    /// 年齢入力エラーウィンドウを開く
    public void OpenInputError(Action<bool> callback)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        input_error_window_.Open(callback);
    }

    /// 承認ウィンドウを開く
    public void OpenApprovalWindow(Action<bool> callback)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        approval_window_.Open(callback);
    }

    public void OpenLimitError(Action<bool> callback)
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        // The OK button always reports true, and the callback is invoked directly, so it must not
        // be null.
        var button_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> {
            new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                CommonPopUpWindow.ButtonType.OK, () => {
                    callback(true);
                }
            ),
        };

                //コモンポップの呼出場所の指定
        GameSystem.instance.common_popup_window.Open(purchase_limit_mes_, button_list, false);
    }

    /// 資金決済法ウェブビューを開きます
    public void PushFundSettlementMethod()
    {
        CreatePopup(1);
    }

    /// 利用規約ウェブビューを開きます
    public void PushTermsService()
    {
        CreatePopup(0);
    }

    private void CreatePopup(int ID)
    {

        // Only one legal popup can be open at a time. A second press while one is open returns
        // before any sound plays.
        if (popup != null) return;

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        var svg = GameObject.Instantiate(popupPrefab).GetComponent<LegalPopup>();
        svg.transform.SetParent(transform);
        svg.transform.localPosition = Vector3.one;
        svg.transform.localScale = Vector3.one;

        popup = svg.gameObject;

        // PopupClear is passed as the close callback. It restores PushBack on the back key and
        // allows the next popup.
        svg.SetLegal(ID, PopupClear);
    }

    private void PopupClear()
    {
        GameSystem.instance.android_backkey.SetEvent(PushBack);
        popup = null;
    }

    /// 元のシーンに戻る
    public void PushBack()
    {
        //押せないようにする
        GameSystem.instance.android_backkey.Reset();

        // Input, the back key and the back button are all disabled before the scene manager
        // returns to the previous scene.
        GameSystem.instance.input_service.isInputEnable = false;

        backButton.enabled = false;

        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        GameSystem.instance.scene_manager.PopOrNextScene(GameSystem.instance.scene_manager.previous);
    }

    /// ショップシーンの区分を開く
    public void PushRear(bool in_first = false)
    {
        // Does nothing when this tab is already open. in_first skips the sound for the initial
        // selection made in CreateTab.
        if (currentShopType != SHOP_TYPE.REAR)
        {
            if (!in_first) {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            }

            currentShopType = SHOP_TYPE.REAR;
            ButtonReset();
            rare_window_.SetActive(true);
        }
    }
    /// ショップシーンの区分を開く
    public void PushItem(bool in_first = false)
    {
        if (currentShopType != SHOP_TYPE.ITEM)
        {
            if (!in_first) {
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            }

            currentShopType = SHOP_TYPE.ITEM;
            ButtonReset();
            item_window_.SetActive(true);
        }
    }


    /// 所持枠増加の区分を開く
    public void PushPossessionFrame()
    {
        // Unlike the other two tabs, this one has no in_first flag, so switching to it always
        // plays the sound.
        if (currentShopType != SHOP_TYPE.POSSESSION)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            currentShopType = SHOP_TYPE.POSSESSION;
            ButtonReset();
            possession_window_.SetActive(true);
        }
    }

    /// 現在のコンテンツをfalseにする
    private void ButtonReset()
    {
        // Hides all three windows so that only the one enabled next is visible.
        item_window_.SetActive(false);
        rare_window_.SetActive(false);
        possession_window_.SetActive(false);
    }
}
