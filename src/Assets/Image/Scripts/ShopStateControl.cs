/*
 * Runs the shop scene as a state machine. Start loads the background and then enters a chain of
 * server requests: user items, shop items, slot expansions and the paid-currency list. That chain
 * ends in ShopMainState, which is the idle state waiting for taps. Each tap handler stores the
 * chosen entry in a select_ field and switches state. The checks, the purchase request and the
 * completion popup then read that shared selection. Paid purchases go through iap_service, which
 * reports back through EndPurchase. After a completion or a failed purchase, NextRestore either
 * reloads the list or processes the next queued purchase.
 */
using System.Collections;
using System.Collections.Generic;
using Master;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The nested StateBase classes below are the states. Each one reads and writes this outer
/// instance's private fields through state_machine_ and moves on by calling SetState.
/// </summary>
public class ShopStateControl : StateMachineBase<ShopStateControl>
{
    [SerializeField]
    private ShopManager manager;
    [SerializeField]
    private UITexture bg;

    /// <summary>
    /// Birthday entered by the user. ShopInputAgeState sets it, ShopInputConfirmationAgeState shows
    /// it, and ShopConnectAgeState sends it to the server and turns it into an age.
    /// </summary>
    private int year;
    private int month;
    private int day;

    /// <summary>
    /// Slot-expansion entries from ShopGetPossessionListState, passed to the manager in
    /// ShopStartState.
    /// </summary>
    private List<ShopData.Shop_Possession_Data> possession;
    /// <summary>
    /// Shop items from ShopItem, passed to the manager in ShopStartState.
    /// </summary>
    private List<ShopData.Shop_Item_Data> items;
    /// <summary>
    /// Paid-currency products, plus the user's accumulated payments, the age computed into
    /// isBuyable, and the isFirst flag. ShopRearManadite replaces this object each time it runs.
    /// </summary>
    private ShopData.Shop_ReaManadite_Items rearManadite;
    /// <summary>
    /// Value of Time.realtimeSinceStartup at the moment serverTime was received. IsTimeOver uses
    /// the pair to estimate the current server time without another request.
    /// </summary>
    private float shopOverTime;

    /// <summary>
    /// The current selection. The three tap handlers and the purchase states read and write these
    /// fields. select_rm_data_ is also what ShopCompletePurchaseState uses to decide whether to
    /// show the bonus popup.
    /// </summary>
    private ShopItemCell select_item_cell_;
    private ShopData.Shop_Item_Data select_item_data_;
    private ShopData.Shop_Possession_Data select_possession_data_;
    private ShopData.Shop_ReaManadite_Data select_rm_data_;

    /// <summary>
    /// Server time string from the shop item response. CalcAge and IsTimeOver parse it with
    /// DateTime.Parse.
    /// </summary>
    private string serverTime = string.Empty;
    /// <summary>
    /// Message for the completion popup. The success handlers fill it in, and
    /// ShopCompletePurchaseState's OnClose clears it.
    /// </summary>
    private string complete_text_ = string.Empty;

    protected override void Start()
    {
        // The back key is reset here. ShopMainState hooks it up again once loading has finished.
        GameSystem.instance.android_backkey.Reset();

        manager.ButtonChenge();

        StartCoroutine(BGLoad());
    }

    /// <summary>
    /// Starts the bundle load and yields each frame until the callback sets isbgload. Only then
    /// does the state machine start, with ShopInitState.
    /// </summary>
    private IEnumerator BGLoad()
    {
        bool isbgload = false;
        GameSystem.instance.assetbundle_loader.LoadAssetBundle("bg_town",
        (ab =>
        {
            // A null bundle skips the texture but still sets the flag, so the shop opens without a
            // background instead of waiting forever.
            if (ab != null)
            {
                string[] assetnames = ab.GetAllAssetNames();
                // Only the first asset name in the bundle is used as the background texture.
                bg.mainTexture = ab.LoadAsset<Texture>(assetnames[0]);
                bg.MakePixelPerfect();
            }
            isbgload = true;
        }));

        while (!isbgload)
        {
            yield return null;
        }

        SetState<ShopInitState>();
    }

    /// <summary>
    /// Tap on a normal shop item. Clearing select_rm_data_ makes CheckRMBonus return false later,
    /// so no paid-currency bonus popup follows this purchase.
    /// </summary>
    private void OnClickItem(ShopItemCell cell, ShopData.Shop_Item_Data data)
    {
        select_rm_data_ = null;
        select_item_cell_ = cell;
        select_item_data_ = data;
        GameSystem.instance.input_service.isInputEnable = false;
        SetState<ShopCheckItemPurchaseState>();
    }

    /// <summary>
    /// Tap on a slot expansion. select_rm_data_ is cleared for the same bonus reason as the item
    /// tap.
    /// </summary>
    private void OnClickPossession(ShopPossessionCell cell, ShopData.Shop_Possession_Data data)
    {
        select_rm_data_ = null;
        select_possession_data_ = data;
        GameSystem.instance.input_service.isInputEnable = false;
        SetState<ShopCheckPossessionPurchaseState>();
    }

    /// <summary>
    /// Tap on a paid-currency product. The age and spending checks start from
    /// ShopCheckInputAgeState, which decides whether a birthday must be entered first.
    /// </summary>
    private void OnClickItem(ShopRMCell cell, ShopData.Shop_ReaManadite_Data data)
    {
        select_rm_data_ = data;
        GameSystem.instance.input_service.isInputEnable = false;
        manager.SetAlphaMask(true);
        SetState<ShopCheckInputAgeState>();
    }

    /// <summary>
    /// Returns true when the purchase must be blocked. It adds the product's price to the payments
    /// already recorded and compares the total with the cap for the age stored in isBuyable.
    /// Example: with age 15, payments 4500 and a price of 800, the total is 5300, which is over
    /// 5000, so the result is true. An age of 20 or more always returns false. A product ID not in
    /// the list returns true.
    /// </summary>
    private bool CheckLimitPurchase(string product_id)
    {
        ShopData.Shop_ReaManadite_Data in_data = null;
        for (int i = 0; i < rearManadite.reamanadites.Count; i++)
        {
            if (product_id == rearManadite.reamanadites[i].productId)
            {
                in_data = rearManadite.reamanadites[i];
                break;
            }
        }

        if (in_data == null)
        {
            return true;
        }

        int paymentNum = rearManadite.payments;
        // The store's localized price is used when a Product is attached. Otherwise the server's
        // price is used. ShopInitIapState leaves product null when the store did not return that
        // ID.
        if (in_data.product != null)
        {
            paymentNum += (int)in_data.product.metadata.localizedPrice;
        }
        else
        {
            paymentNum += in_data.price;
        }

        // isBuyable holds the age from CalcAge, not a flag.
        if (rearManadite.isBuyable >= 20)
        {
            return false;
        }
        else if (rearManadite.isBuyable >= 16)
        {
            if (paymentNum > 20000) // 16〜20歳：20,000円
            {
                return true;
            }
        }
        else if (paymentNum > 5000) // 0〜15歳：5,000円
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Age in whole years at server time. Example: a year difference of 20, with the server date at
    /// month 5 day 9 and the birthday at month 5 day 10, hits the not-yet-birthday branch and gives
    /// 19. DateTime.Parse throws if serverTime cannot be parsed.
    /// </summary>
    private int CalcAge(System.DateTime date, string serverTime)
    {
        System.DateTime now = System.DateTime.Parse(serverTime);
        int age = now.Year - date.Year;
        if (now.Month < date.Month || now.Month == date.Month && now.Day < date.Day)
        {
            --age;
        }

        return age;
    }

    /// <summary>
    /// True only when the product's reward list is non-empty, its first reward is of type
    /// KiraStone, and bounusLimit is either positive or -1.
    /// </summary>
    private bool CheckRMBonus(ShopData.Shop_ReaManadite_Data in_data)
    {
        if (in_data == null)
        {
            return false;
        }

        List<MasterRewardData> rewards = GameSystem.instance.master_data_service.masterRewards[in_data.rewardId];
        return rewards != null &&
            rewards.Count > 0 &&
            (in_data.bounusLimit > 0 || in_data.bounusLimit == -1) &&
            rewards[0].type == (int)MasterItemType.KiraStone;
    }

    /// <summary>
    /// Called after a completion or failure popup. When iap_service reports end_purchase, the
    /// paid-currency list is reloaded. Otherwise the screen stays masked and locked while
    /// StartQueuePurchase handles the next pending purchase, whose result comes back through
    /// EndPurchase.
    /// </summary>
    private void NextRestore()
    {
        if (GameSystem.instance.iap_service.end_purchase)
        {
            SetState<ShopRearManadite>();
        }
        else
        {
            manager.SetAlphaMask(true);
            GameSystem.instance.loading_indicator.SetActive(true);
            GameSystem.instance.input_service.isInputEnable = false;

            GameSystem.instance.iap_service.StartQueuePurchase();
        }
    }

    /// <summary>
    /// Purchase callback registered in ShopInitIapState. A non-null product means success. A null
    /// product with is_cancel means the user cancelled. Anything else is treated as a failure.
    /// </summary>
    private void EndPurchase(Product product, bool is_cancel)
    {
        if (product != null)
        {
            ShopData.Shop_ReaManadite_Data in_data = null;
            for (int i = 0; i < rearManadite.reamanadites.Count; i++)
            {
                if (rearManadite.reamanadites[i].productId == product.definition.id)
                {
                    in_data = rearManadite.reamanadites[i];
                    break;
                }
            }

            // A product ID that is not in the list still counts as a success, but it credits 0
            // stones.
            int reamanadites = 0;
            if (in_data != null)
            {
                reamanadites = in_data.count;
            }

            // The payment total grows by the localized price cast to int, which drops any
            // fraction. CheckLimitPurchase reads this total on the next paid purchase in the same
            // visit.
            rearManadite.payments += (int)product.metadata.localizedPrice;
            GameSystem.instance.user_parameter_.setRareManadite(GameSystem.instance.user_parameter_.current_raremanadite + reamanadites);

            complete_text_ = string.Format("キラストーンを{0}個購入しました", reamanadites);

            // The analytics event is sent before the completion popup opens.
            _TransmissionAdjust(reamanadites, product);

            SetState<ShopCompletePurchaseState>();
        }
        else if (is_cancel)
        {
            // 購入キャンセル
            GameSystem.instance.iap_service.EndPurchaseFailed();

            SetState<ShopMainState>();
        }
        else
        {
            // 購入失敗
            manager.SetAlphaMask(true);
            GameSystem.instance.input_service.isInputEnable = false;
            SetState<ShopPurchaseFailedState>();
        }
    }

    /// <summary>
    /// Picks the Adjust event token that matches the credited stone count and tracks a revenue
    /// event with the store's price and ISO currency code. For a count with no matching case, the
    /// token stays string.Empty, a warning is logged, and the event is still built and sent.
    /// </summary>
    private void _TransmissionAdjust(int in_count, Product in_product)
    {
        string event_token = string.Empty;
        switch (in_count)
        {
            case 1:
                event_token = "ADJUST_EVENT_TOKEN_1";
                break;
            case 5:
                event_token = "ADJUST_EVENT_TOKEN_5";
                break;
            case 12:
                event_token = "ADJUST_EVENT_TOKEN_12";
                break;
            case 24:
                event_token = "ADJUST_EVENT_TOKEN_24";
                break;
            case 50:
                event_token = "ADJUST_EVENT_TOKEN_50";
                break;
            case 90:
                event_token = "ADJUST_EVENT_TOKEN_90";
                break;
            case 175:
                event_token = "ADJUST_EVENT_TOKEN_175";
                break;
            default:
                Debug.LogWarning("in_count:" + in_count);
                break;
        }

        com.adjust.sdk.AdjustEvent revenue_event = new com.adjust.sdk.AdjustEvent(event_token);
        revenue_event.setRevenue((double)in_product.metadata.localizedPrice, in_product.metadata.isoCurrencyCode);
        com.adjust.sdk.Adjust.trackEvent(revenue_event);
    }

    /// <summary>
    /// First network step after the user item list. It fetches shop items and captures serverTime
    /// together with the local realtime reference, then moves on to the slot-expansion list.
    /// </summary>
    public class ShopItem : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopItemListAPI api_ = new WebClient.API.ShopItemListAPI();

        public override void OnEnter()
        {
            GameSystem.instance.loading_indicator.SetActive(true);
            api_.success_handler = Success;
            api_.failure_handler = Error;
            api_.Request();
        }

        private void Success(WebClient.API.ShopItemListRespons responce)
        {
            state_machine_.items = responce.items;
            state_machine_.serverTime = responce.serverTime;
            state_machine_.shopOverTime = Time.realtimeSinceStartup;
            state_machine_.SetState<ShopGetPossessionListState>();
        }

        /// <summary>
        /// Failures in the loading chain lead back to the home menu once the error window closes,
        /// rather than back to the shop.
        /// </summary>
        private void Error(WebClient.API.ErrorClass responce)
        {
            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
        }

        private void ErrorState(bool result)
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }
    /// <summary>
    /// Sends the purchase for select_item_data_ by its shopItemId. Success updates the local
    /// balances and item counts so they match without a reload.
    /// </summary>
    public class ShopItemPurchase : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopItemPurchaseAPI shop_Item_Data = new WebClient.API.ShopItemPurchaseAPI();

        public override void OnEnter()
        {
            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.loading_indicator.SetActive(true);
            shop_Item_Data.success_handler = Success;
            shop_Item_Data.failure_handler = Error;
            shop_Item_Data.Request(state_machine_.select_item_data_.shopItemId);
        }

        private void Success(WebClient.API.ShopItemPurchaseRespons response)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            // Master item data is keyed as "itemId_itemType". The same key form is used in
            // ShopCheckItemPurchaseState.
            string key = state_machine_.select_item_data_.itemId.ToString() + "_" + state_machine_.select_item_data_.itemType.ToString();
            MasterItemData itemInfo = GameSystem.instance.master_data_service.masterItems[key];
            state_machine_.complete_text_ = itemInfo.itemName;
            if (state_machine_.select_item_data_.itemCount > 1)
            {
                state_machine_.complete_text_ += "×" + state_machine_.select_item_data_.itemCount;
            }

            state_machine_.complete_text_ += "を購入しました";
            state_machine_.complete_text_ += "\n\n※上限を超えたアイテムはプレゼントボックスに送られます";

            // eventId 0 means the price is paid in stones. Any other value means it is paid in
            // event points. In both cases the amount is in the reamanadites field.
            if (state_machine_.select_item_data_.eventId == 0)
            {
                GameSystem.instance.user_parameter_.setRareManadite(GameSystem.instance.user_parameter_.current_raremanadite - state_machine_.select_item_data_.reamanadites);
            }
            else
            {
                GameSystem.instance.user_parameter_.setEventPoint(GameSystem.instance.user_parameter_.current_eventpoint - state_machine_.select_item_data_.reamanadites);
            }

            GameSystem.instance.user_parameter_.AddUserItem(state_machine_.select_item_data_.itemId, state_machine_.select_item_data_.itemType, state_machine_.select_item_data_.itemCount);

            // For limited-sale items the tapped cell's remaining count is lowered locally, in line
            // with the salesCount check in IsCountOver.
            if (state_machine_.select_item_data_.limitedSales == 1)
            {
                state_machine_.select_item_cell_.SubLimitCount();
            }

            state_machine_.SetState<ShopCompletePurchaseState>();
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.error_window.Open(response, false, false, (ret) =>
            {
                state_machine_.SetState<ShopMainState>();
            });
        }
    }

    /// <summary>
    /// Buys a slot expansion. It costs exactly one stone, which matches the IsLack check in
    /// ShopCheckPossessionPurchaseState.
    /// </summary>
    public class ShopPossessionPurchase : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopPossessionPurchaseAPI shop_Purchase_Data = new WebClient.API.ShopPossessionPurchaseAPI();

        public override void OnEnter()
        {
            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.loading_indicator.SetActive(true);
            shop_Purchase_Data.success_handler = Success;
            shop_Purchase_Data.failure_handler = Error;
            shop_Purchase_Data.Request(state_machine_.select_possession_data_.shopItemId);
        }

        private void Success(WebClient.API.ShopPossessionPurchaseRespons responce)
        {
            // extensibleId "1" and "2" choose the completion message. Any other value leaves
            // complete_text_ as it was.
            if (state_machine_.select_possession_data_.extensibleId == "1")
            {
                state_machine_.complete_text_ = "煌式武装所持枠を拡張しました";
            }
            else if (state_machine_.select_possession_data_.extensibleId == "2")
            {
                state_machine_.complete_text_ = "衣装所持枠を拡張しました";
            }

            GameSystem.instance.user_parameter_.setRareManadite(GameSystem.instance.user_parameter_.current_raremanadite - 1);

            GameSystem.instance.loading_indicator.SetActive(false);
            state_machine_.SetState<ShopCompletePurchaseState>();
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.error_window.Open(response, false, false, (ret) =>
            {
                state_machine_.SetState<ShopMainState>();
            });
        }
    }

    /// <summary>
    /// Fetches the paid-currency products, the user's balance, payments and birthday. It rebuilds
    /// rearManadite and then either finishes the first setup through ShopStartState or, once the
    /// manager has built the list, goes straight to ShopInitIapState.
    /// </summary>
    public class ShopRearManadite : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopRareManaditeListAPI api_ = new WebClient.API.ShopRareManaditeListAPI();

        public override void OnEnter()
        {
            api_.success_handler = Success;
            api_.failure_handler = Error;
            api_.Request();
        }

        private void Success(WebClient.API.ShopRareManaditeListRespons responce)
        {
            state_machine_.rearManadite = new ShopData.Shop_ReaManadite_Items();
            state_machine_.rearManadite.reamanadites = responce.reamanadaites;
            state_machine_.rearManadite.userReamanadite = responce.userReamanadaite;
            state_machine_.rearManadite.isFirst = responce.isFirst;
            state_machine_.rearManadite.birthday = responce.birthday;
            // The local stone balance is overwritten with the server's value on every reload.
            GameSystem.instance.user_parameter_.setRareManadite(responce.userReamanadaite);

            // isFirst 0 means a birthday is stored on the server. If that birthday cannot be
            // parsed, isFirst is set to 1 so that the next paid tap asks for the birthday again.
            if (state_machine_.rearManadite.isFirst == 0)
            {
                System.DateTime birthday_date;
                if (System.DateTime.TryParse(state_machine_.rearManadite.birthday, out birthday_date))
                {
                    state_machine_.rearManadite.isBuyable = state_machine_.CalcAge(birthday_date, responce.serverTime);
                }
                else
                {
                    state_machine_.rearManadite.isFirst = 1;
                }
            }
            state_machine_.rearManadite.payments = responce.payments;

            if (!state_machine_.manager.is_create_rm_list)
            {
                state_machine_.SetState<ShopStartState>();
            }
            else
            {
                state_machine_.SetState<ShopInitIapState>();
            }
        }

        private void Error(WebClient.API.ErrorClass responce)
        {
            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
        }

        private void ErrorState(bool result)
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }

    /// <summary>
    /// Adults go straight to the spending check. Younger users must first get approval through the
    /// manager's window, and a false result returns to the main state.
    /// </summary>
    public class ShopCheckAgeState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            if (state_machine_.rearManadite.isBuyable >= 20)
            {
                GoNextState(true);
            }
            else
            {
                state_machine_.manager.OpenApprovalWindow(GoNextState);
            }
        }

        private void GoNextState(bool result)
        {
            if (result)
            {
                state_machine_.SetState<ShopCheckLimitPurchaseState>();
            }
            else
            {
                state_machine_.SetState<ShopMainState>();
            }
        }
    }

    /// <summary>
    /// Routes a paid tap: with no known birthday (isFirst 1) it asks for one, otherwise it checks
    /// the age.
    /// </summary>
    public class ShopCheckInputAgeState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            if (state_machine_.rearManadite.isFirst == 1)
            {
                state_machine_.SetState<ShopInputAgeState>();
            }
            else
            {
                state_machine_.SetState<ShopCheckAgeState>();
            }
        }
    }

    /// <summary>
    /// Runs the checks in order: expiry, sales limit, holding cap, then funds in the matching
    /// currency. The first check that fails shows its message, and closing it returns to the main
    /// state. Only when every check passes does the popup offer confirmation through CheckPurchase.
    /// </summary>
    public class ShopCheckItemPurchaseState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            ShopData.Shop_Item_Data itemData = state_machine_.select_item_data_;
            string message = string.Empty;
            bool is_button = true;
            System.Action<bool> event_ok = GoMainState;

            if (IsTimeOver(itemData, state_machine_.serverTime))
            {
                message = "期限切れです";
            }
            else if (IsCountOver(itemData))
            {
                message = "これ以上購入できません";
            }
            else if (IsItemOver(itemData))
            {
                // 所持数上限
                message = "所持数がいっぱいです";
            }
            else if (itemData.eventId == 0 && IsLack(itemData))
            {
                string rm_word = string.Empty;
                rm_word = "キラストーン";

                message = rm_word + "が足りません";
            }
            else if (itemData.eventId != 0 && IsEventLack(itemData))
            {
                string ep_word = string.Empty;
                ep_word = "イベントポイント";

                message = ep_word + "が足りません";
            }
            else
            {
                is_button = false;
                string purchase_use_name = string.Empty;
                if (itemData.eventId != 0)
                {
                    purchase_use_name = "イベントポイント";
                }
                else
                {
                    purchase_use_name = "キラストーン";
                }

                int purchase_num = itemData.reamanadites;
                string key = itemData.itemId.ToString() + "_" + itemData.itemType.ToString();
                MasterItemData itemInfo = GameSystem.instance.master_data_service.masterItems[key];
                string product_name = itemInfo.itemName + "×" + itemData.itemCount.ToString();
                message = string.Format("{0}を{1}消費して\n{2}を購入します", purchase_use_name, purchase_num, product_name);
                event_ok = CheckPurchase;
            }

            state_machine_.manager.SetAlphaMask(true);
            // The second argument is false for every error message and true for the purchase
            // confirmation.
            state_machine_.manager.OpenShopPopup(message, !is_button, event_ok);
        }

        private void CheckPurchase(bool ret)
        {
            if (ret)
            {
                state_machine_.SetState<ShopItemPurchase>();
            }
            else
            {
                GoMainState(ret);
            }
        }

        private void GoMainState(bool ret)
        {
            state_machine_.SetState<ShopMainState>();
        }

        /// <summary>
        /// Estimates the current server time as serverTime plus the real time elapsed since the
        /// item list arrived. Example: the list arrived at realtime 100 s and it is now 160 s, so
        /// the estimate is serverTime plus 60 s. A limitedDate that cannot be parsed counts as
        /// expired.
        /// </summary>
        private bool IsTimeOver(ShopData.Shop_Item_Data data, string serverTime)
        {
            if (data.limitedTime == 1)
            {
                System.DateTime nowTime = System.DateTime.Parse(state_machine_.serverTime);
                System.DateTime newNow = nowTime.AddSeconds(Time.realtimeSinceStartup - state_machine_.shopOverTime);
                System.DateTime limitTime;
                if (System.DateTime.TryParse(data.limitedDate, out limitTime))
                {
                    if (limitTime < newNow)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A limited-sale item is sold out once salesCount is 0 or below.
        /// </summary>
        private bool IsCountOver(ShopData.Shop_Item_Data data)
        {
            if (data.limitedSales == 1)
            {
                if (!(0 < data.salesCount))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first entry matching both type and id is checked. Example: holding 995 and
        /// buying 5 gives 1000, which is over 999, so the purchase is refused. An item the user
        /// does not hold never counts as over.
        /// </summary>
        private bool IsItemOver(ShopData.Shop_Item_Data data)
        {
            for (int i = 0; i < GameSystem.instance.user_parameter_.user_item_list_.Count; i++)
            {
                if (GameSystem.instance.user_parameter_.user_item_list_[i].type != data.itemType)
                {
                    continue;
                }

                if (GameSystem.instance.user_parameter_.user_item_list_[i].id != data.itemId)
                {
                    continue;
                }

                if (GameSystem.instance.user_parameter_.user_item_list_[i].cnt + data.itemCount > 999)
                {
                    return true;
                }

                break;
            }

            return false;
        }

        private bool IsLack(ShopData.Shop_Item_Data data)
        {
            return GameSystem.instance.user_parameter_.current_raremanadite < data.reamanadites;
        }

        private bool IsEventLack(ShopData.Shop_Item_Data data)
        {
            return GameSystem.instance.user_parameter_.current_eventpoint < data.reamanadites;
        }
    }

    /// <summary>
    /// Blocks a paid purchase once the stone balance is at 9999999 or more. Otherwise it hands over
    /// to ShopPurchaseState.
    /// </summary>
    public class ShopCheckLimitKiraStoneState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            if (9999999 <= GameSystem.instance.user_parameter_.current_raremanadite)
            {
                GameSystem.instance.android_backkey.Reset();

                List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_event_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                button_event_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
                {
                    state_machine_.SetState<ShopMainState>();
                }));

                // Looks up the stone's display name with the item key "0_" plus the KiraStone
                // type. If the lookup gives null, the literal name is used instead.
                string key = "0_" + ((int)MasterItemType.KiraStone).ToString();
                MasterItemData item_info = GameSystem.instance.master_data_service.masterItems[key];
                string item_name = item_info != null ? item_info.itemName : "キラストーン";
                string message = string.Format("これ以上{0}を購入できません。", item_name);
                GameSystem.instance.common_popup_window.Open(message, button_event_list, false);
            }
            else
            {
                // 購入処理へ
                state_machine_.SetState<ShopPurchaseState>();
            }
        }
    }

    /// <summary>
    /// Checks the spending cap locally first. If that passes, it asks the server to check the
    /// product ID. Either refusal opens the same limit window, and closing it returns to the main
    /// state.
    /// </summary>
    public class ShopCheckLimitPurchaseState : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopCheckAPI shopcheckAPI = new WebClient.API.ShopCheckAPI();

        public override void OnEnter()
        {
            bool is_limit = false;
            if (state_machine_.select_rm_data_ != null)
            {
                is_limit = state_machine_.CheckLimitPurchase(state_machine_.select_rm_data_.productId);
            }

            if (is_limit)
            {
                OpenLimitWindow();
            }
            else
            {
                Connect();
            }
        }

        private void Connect()
        {
            GameSystem.instance.loading_indicator.SetActive(true);
            shopcheckAPI.success_handler = Success;
            shopcheckAPI.failure_handler = Error;
            shopcheckAPI.Request(state_machine_.select_rm_data_.productId);
        }

        private void Success(WebClient.API.ShopCheckRespons responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            state_machine_.SetState<ShopCheckLimitKiraStoneState>();
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            GameSystem.instance.loading_indicator.SetActive(false);

            // Error code 1204 from the server is handled like the local limit result. Every other
            // error uses the generic error window.
            if (response.code == 1204)
            {
                OpenLimitWindow();
            }
            else
            {
                GameSystem.instance.error_window.Open(response, false, false, EndError);
            }
        }

        private void OpenLimitWindow()
        {
            state_machine_.manager.OpenLimitError(EndError);
        }

        private void EndError(bool result)
        {
            state_machine_.SetState<ShopMainState>();
        }
    }
    /// <summary>
    /// Same popup pattern as the item check, but the only condition is having at least one stone.
    /// extensibleId chooses the name shown for the product.
    /// </summary>
    public class ShopCheckPossessionPurchaseState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            ShopData.Shop_Possession_Data itemData = state_machine_.select_possession_data_;
            string message = string.Empty;
            bool is_button = true;
            System.Action<bool> event_ok = GoMainState;

            if (IsLack(itemData))
            {
                string rm_word = string.Empty;
                rm_word = "キラストーン";

                message = rm_word + "が足りません";
            }
            else
            {
                is_button = false;
                string purchase_use_name = string.Empty;
                purchase_use_name = "キラストーン";
                string product_name = string.Empty;
                if (itemData.extensibleId == "1")
                {
                    product_name = "煌式武装所持枠";
                }
                else if (itemData.extensibleId == "2")
                {
                    product_name = "衣装所持枠";
                }

                message = string.Format("{0}を消費して\n{1}を購入します", purchase_use_name, product_name);
                event_ok = CheckPurchase;
            }

            state_machine_.manager.SetAlphaMask(true);
            state_machine_.manager.OpenShopPopup(message, !is_button, event_ok);
        }

        private void CheckPurchase(bool ret)
        {
            if (ret)
            {
                state_machine_.SetState<ShopPossessionPurchase>();
            }
            else
            {
                GoMainState(ret);
            }
        }

        private void GoMainState(bool ret)
        {
            state_machine_.SetState<ShopMainState>();
        }

        private bool IsLack(ShopData.Shop_Possession_Data data)
        {
            return GameSystem.instance.user_parameter_.current_raremanadite < 1;
        }
    }

    /// <summary>
    /// Shows complete_text_. After a paid purchase whose product qualifies under CheckRMBonus, a
    /// second popup lists the bonus stone count from the first reward before OnClose runs.
    /// </summary>
    public class ShopCompletePurchaseState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            bool is_rm_bonus = state_machine_.CheckRMBonus(state_machine_.select_rm_data_);
            state_machine_.manager.OpenShopPopup(state_machine_.complete_text_, false, is_rm_bonus ? OnCloseRMBonus : (System.Action<bool>)OnClose);
        }

        /// <summary>
        /// Clears the message before NextRestore so the next purchase starts with empty text.
        /// </summary>
        private void OnClose(bool ret)
        {
            state_machine_.complete_text_ = string.Empty;
            state_machine_.NextRestore();
        }

        private void OnCloseRMBonus(bool ret)
        {
            List<MasterRewardData> rewards = GameSystem.instance.master_data_service.masterRewards[state_machine_.select_rm_data_.rewardId];
            string text = string.Format("おまけとしてキラストーン×{0}が\nプレゼントボックスに送られました。", rewards[0].cnt);
            state_machine_.manager.OpenShopPopup(text, false, OnClose);
        }
    }

    /// <summary>
    /// Sends the confirmed birthday to the server. On success it marks the birthday as known
    /// (isFirst 0) and stores the age from the server time, then checks the age again. On failure
    /// it goes back to birthday input.
    /// </summary>
    public class ShopConnectAgeState : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopBirthdayAPI shop_Birthday_Data = new WebClient.API.ShopBirthdayAPI();

        public override void OnEnter()
        {
            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.loading_indicator.SetActive(true);
            shop_Birthday_Data.success_handler = Success;
            shop_Birthday_Data.failure_handler = Error;
            shop_Birthday_Data.Request(state_machine_.year, state_machine_.month, state_machine_.day);
        }

        private void Success(WebClient.API.ShopBirthdayRespons response)
        {
            state_machine_.rearManadite.isFirst = 0;

            System.DateTime birthdayDate = new System.DateTime(state_machine_.year, state_machine_.month, state_machine_.day);
            state_machine_.rearManadite.isBuyable = state_machine_.CalcAge(birthdayDate, response.serverTime);

            GameSystem.instance.loading_indicator.SetActive(false);
            state_machine_.SetState<ShopCheckAgeState>();
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(response, false, false, (ret) =>
            {
                state_machine_.SetState<ShopInputAgeState>();
            });
        }
    }

    /// <summary>
    /// Third step of the loading chain. It stores the slot-expansion list and then loads the
    /// paid-currency list.
    /// </summary>
    public class ShopGetPossessionListState : StateBase<ShopStateControl>
    {
        private WebClient.API.ShopPossessionListAPI shop_Possession_Data = new WebClient.API.ShopPossessionListAPI();

        public override void OnEnter()
        {
            GameSystem.instance.loading_indicator.SetActive(true);
            GameSystem.instance.input_service.isInputEnable = false;
            shop_Possession_Data.success_handler = Success;
            shop_Possession_Data.failure_handler = Error;
            shop_Possession_Data.Request();
        }

        private void Success(WebClient.API.ShopPossessionListRespons response)
        {
            state_machine_.possession = response.items;
            state_machine_.SetState<ShopRearManadite>();
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(response, false, false, EndError);
        }
        private void EndError(bool result)
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }
    /// <summary>
    /// Passes every paid product ID to iap_service, along with the mask and the EndPurchase
    /// callback, and starts the store. When setup finishes, the store's Product objects are
    /// attached to the matching entries.
    /// </summary>
    public class ShopInitIapState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            List<string> data = new List<string>();
            for (int i = 0; i < state_machine_.rearManadite.reamanadites.Count; i++)
            {
                data.Add(state_machine_.rearManadite.reamanadites[i].productId);
            }

            GameSystem.instance.iap_service.SetAlphaMask(state_machine_.manager.mask);
            GameSystem.instance.iap_service.SetPurchaseCallback(state_machine_.EndPurchase);
            GameSystem.instance.iap_service.StartService(data, OnEndInit);
        }

        private void OnEndInit(List<Product> product_list, bool is_restore)
        {
            string productId = string.Empty;
            for (int i = state_machine_.rearManadite.reamanadites.Count - 1; i >= 0; i--)
            {
                productId = state_machine_.rearManadite.reamanadites[i].productId;
                // List.Find returns null when the store has no product with this ID, so that entry
                // keeps a null product.
                Product product_data = product_list.Find(a => a.definition.id == productId);
                state_machine_.rearManadite.reamanadites[i].product = product_data;
            }

            state_machine_.manager.SetRareManaditeList(state_machine_.rearManadite.reamanadites, state_machine_.OnClickItem);

            // During a restore the state does not change here. In the normal case the shop becomes
            // idle.
            if (!is_restore)
            {
                state_machine_.SetState<ShopMainState>();
            }
        }
    }
    /// <summary>
    /// Entry state once the background is ready. It locks input for the whole loading chain, which
    /// ShopMainState unlocks.
    /// </summary>
    public class ShopInitState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            GameSystem.instance.input_service.isInputEnable = false;
            state_machine_.SetState<ShopGetUserItem>();
        }
    }
    public class ShopInputAgeErrorState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            state_machine_.manager.OpenInputError(OnEnd);
        }

        private void OnEnd(bool ret)
        {
            state_machine_.SetState<ShopInputAgeState>();
        }
    }
    public class ShopInputAgeState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            state_machine_.manager.OpenInputAge(EndInput);
        }

        /// <summary>
        /// Builds "y-m-d" and relies on TryParse to reject impossible dates such as day 30 of month
        /// 2. Dates are accepted from 1901-01-01 up to the device's current time; anything else
        /// goes to the error popup. Cancelling returns to the main state.
        /// </summary>
        private void EndInput(int year, int month, int day, bool is_ok)
        {
            if (is_ok)
            {
                string dateStr = string.Format("{0}-{1}-{2}", year, month, day);
                System.DateTime date;
                if (System.DateTime.TryParse(dateStr, out date))
                {
                    System.DateTime now = System.DateTime.Now;
                    System.DateTime min = new System.DateTime(1901, 1, 1);
                    if (min <= date && date <= now)
                    {
                        state_machine_.year = year;
                        state_machine_.month = month;
                        state_machine_.day = day;
                        state_machine_.SetState<ShopInputConfirmationAgeState>();
                    }
                    else
                    {
                        state_machine_.SetState<ShopInputAgeErrorState>();
                    }
                }
                else
                {
                    state_machine_.SetState<ShopInputAgeErrorState>();
                }
            }
            else
            {
                state_machine_.SetState<ShopMainState>();
            }
        }
    }
    /// <summary>
    /// Shows the entered date for confirmation. Yes sends it to the server and no returns to input.
    /// </summary>
    public class ShopInputConfirmationAgeState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            state_machine_.manager.OpenInputAgeConfirmation(state_machine_.year, state_machine_.month, state_machine_.day, (ret) =>
            {
                if (ret)
                {
                    state_machine_.SetState<ShopConnectAgeState>();
                }
                else
                {
                    state_machine_.SetState<ShopInputAgeState>();
                }
            });
        }
    }
    /// <summary>
    /// Idle state that every flow returns to. It removes the mask and loading indicator, enables
    /// input and hooks the back key to the manager.
    /// </summary>
    public class ShopMainState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            state_machine_.manager.SetAlphaMask(false);
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.android_backkey.SetEvent(state_machine_.manager.PushBack);
        }
    }

    public class ShopPurchaseFailedState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> button_event_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            button_event_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                GameSystem.instance.iap_service.EndPurchaseFailed();
                state_machine_.NextRestore();
            }));

            // OK clears the failed purchase in iap_service and then continues with NextRestore,
            // just as a completion does.
            GameSystem.instance.common_popup_window.Open(GetPurchaseFailureMessage(), button_event_list);
        }

        private string GetPurchaseFailureMessage()
        {
            PurchaseFailureReason fail_reason = GameSystem.instance.iap_service.GetPurchaseFailureReason();
            Debug.Log("GetPurchaseFailureMessage : " + fail_reason);

            // Only PurchasingUnavailable has its own message. Every other reason shows the generic
            // failure text.
            switch (fail_reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    return "端末の設定によって、購入できませんでした。";
                default:
                    break;
            }

            return "購入に失敗しました。";
        }
    }

    public class ShopPurchaseState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            // 購入を受け付けた場合、終了まで戻るボタンを無効
            GameSystem.instance.android_backkey.Reset();

            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.input_service.isInputEnable = false;
            // Select returning false sends the flow to the failure state. Otherwise the flow waits
            // here until iap_service calls EndPurchase.
            if (!GameSystem.instance.iap_service.Select(state_machine_.select_rm_data_.product))
            {
                Debug.Log("初期化失敗のため購入不可");
                state_machine_.manager.SetAlphaMask(true);
                GameSystem.instance.input_service.isInputEnable = false;
                state_machine_.SetState<ShopPurchaseFailedState>();
            }
        }
    }

    /// <summary>
    /// Runs only on the first pass of the chain. It starts the BGM, builds the UI, both item lists
    /// and the tabs, and starts the scene before the store is set up.
    /// </summary>
    public class ShopStartState : StateBase<ShopStateControl>
    {
        public override void OnEnter()
        {
            GameSystem.instance.cri_manager.LoadACB("main_bgm");
            GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home");
            state_machine_.manager.ShowUI();
            state_machine_.manager.SetItemList(state_machine_.items, state_machine_.OnClickItem);
            state_machine_.manager.SetPossessionList(state_machine_.possession, state_machine_.OnClickPossession);
            state_machine_.manager.CreateTab();
            GameSystem.instance.scene_manager.StartScene();

            state_machine_.SetState<ShopInitIapState>();
        }
    }

    /// <summary>
    /// Second step of the chain. It loads the user's item holdings, which IsItemOver checks later,
    /// and then fetches the shop items.
    /// </summary>
    public class ShopGetUserItem : StateBase<ShopStateControl>
    {
        private WebClient.API.itemListAPI api_ = new WebClient.API.itemListAPI();

        public override void OnEnter()
        {
            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.loading_indicator.SetActive(true);
            api_.success_handler = Success;
            api_.failure_handler = Error;
            api_.Request();
        }

        private void Success(WebClient.API.itemListRespons response)
        {
            GameSystem.instance.user_parameter_.SetUserItemData(response.responce.items);

            state_machine_.SetState<ShopItem>();
        }

        private void Error(WebClient.API.ErrorClass responce)
        {
            state_machine_.manager.SetAlphaMask(true);
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
        }

        private void ErrorState(bool result)
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }
}
