/*
 * Drives the exchange scene: a market list request fills the normal and rare item lists, the point
 * counts and the asset names, then either hands off to an adventure episode or loads the
 * background and atlases and builds the item grids. States run Initialize, MarketList, CreateList,
 * then StartUI on the first build or Main directly on a rebuild. A click passes through ClickItem
 * to ConfirmExchange and MarketExchange, which returns to MarketList to refresh everything. The
 * nested states share the outer machine's fields, so ClickItem must set select_item_data_ before
 * the confirm and exchange states read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebClient.API;
using WebClient;

namespace Exchange
{

/// <summary>
/// Shows the normal and rare point counts with their icons, and keeps the last values set so
/// callers can read them back without parsing the labels.
/// </summary>
public class MaterialPointWindow : MonoBehaviour {

    [SerializeField]
    private UILabel normal_point_text_;
    [SerializeField]
    private UILabel rare_point_text_;

    [SerializeField]
    private UISprite normal_icon_;
    [SerializeField]
    private UISprite rare_icon_;

    [SerializeField]
    private UISprite bg_;

    /// <summary>
    /// Holds the value last passed to SetNormalPoint; the label only shows a formatted copy of it.
    /// </summary>
    public int normal_point { get; private set; }
    public int rare_point { get; private set; }

    public UISprite normal_icon { get { return normal_icon_; } }
    public UISprite rare_icon { get { return rare_icon_; } }
    public UISprite bg { get { return bg_; } }
    

	public void SetNormalPoint(int point) {
        normal_point = point;
        // The "#,0" format groups thousands and drops decimals, so 12345 shows as 12,345 under a
        // culture that uses commas.
        normal_point_text_.text = point.ToString("#,0");
	}
	
    public void SetRarePoint(int point) {
        rare_point = point;
        rare_point_text_.text = point.ToString("#,0");
    }

    /// <summary>
    /// The sprite's atlas is picked from the atlas list by sprite_name before the name is set, then
    /// MakePixelPerfect resizes the widget to that sprite's native size.
    /// </summary>
    public void SetSprite(UISprite sprite , UIAtlasListData atlas , string sprite_name) {
        sprite.atlas = atlas[sprite_name];
        sprite.spriteName = sprite_name;
        sprite.MakePixelPerfect();
    }
}

/// <summary>
/// Builds one ExchangeItemCell per market item under the grid, giving every cell the same click
/// handler and the trade material atlas for its base icon.
/// </summary>
public class ExchangeItemWindow : ShopBase<ExchangeItemCell , marketListRespons.MarketItem> {

    /// <summary>
    /// CreateItem reads this for every cell's base icon sprite, so assign it before calling
    /// CreateItem.
    /// </summary>
    public UIAtlasListData trade_material_atlas { get; set; }

    public override void CreateItem(List<marketListRespons.MarketItem> shopLists, System.Action<ExchangeItemCell, marketListRespons.MarketItem> on_click)
    {

        //リストの情報を設定
        shopData = shopLists;

        for (int i = 0; i < shopData.Count; i++)
        {
            var masterData = shopData[i];

            var shopCell = ParentSet(grid_, cell_);
            var cell = shopCell.GetComponent<ExchangeItemCell>();
            // Every cell shares on_click, which receives both the clicked cell and that cell's own
            // item data.
            cell.SetData(masterData, on_click);
            cell.SetBaseIconSprite(trade_material_atlas);

        }

        //グリットを並べ直す
        grid_.Reposition();
        //見えなくする
        bar_.alpha = 0.0f;
    }
}


public class StateMachine : StateMachineBase<StateMachine>
{
    [SerializeField]
    private ExchangeManager manager;
    [SerializeField]
    private UITexture bg;

    /// <summary>
    /// Replaced on each list response and used for building the grids; the first entry of each list
    /// also picks the point window icon.
    /// </summary>
    private List<marketListRespons.MarketItem> normal_items_;
    private List<marketListRespons.MarketItem> rare_items_;
    /// <summary>
    /// Asset bundle names from the response, read only when textures are loaded for the first time.
    /// </summary>
    private string bg_name_;
    private string atlas_name_;

    /// <summary>
    /// The item chosen in ClickItem; the confirm text, the exchange request and the point update
    /// all read it.
    /// </summary>
    private marketListRespons.MarketItem select_item_data_;

    /// <summary>
    /// Event id from the scene parameter, sent with both the list and the exchange requests.
    /// </summary>
    private int event_id_;


    // Use this for initialization
    protected override void Start()
    {
        // Clears any back-key handler left from the previous scene; StateMain binds this scene's
        // handler later.
        GameSystem.instance.android_backkey.Reset();
        manager.ButtonChange();
        SceneParameter param = GameSystem.instance.scene_manager.GetParameter<SceneParameter>();
        if (null == param)
        {
            Debug.LogWarning("SceneParameter null error");
            // Without a scene parameter the scene still runs, using one built from a fixed id so
            // the requests have an event id.
            param = new SceneParameter(28);
        }

        event_id_ = param.event_id_;

        SetState<StateInitialize>();
    }

    public class StateInitialize : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateInitialize -- </color>");

            GameSystem.instance.input_service.isInputEnable = false;
            //所持しているマナディア取得
            GameSystem.instance.user_parameter_.setRareManadite(GameSystem.instance.user_parameter_.current_raremanadite);

            state_machine_.SetState<StateMarketList>();
        }
    }


    public class StateMarketList : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateMarketList -- </color>");

            GameSystem.instance.loading_indicator.SetActive(true);
            // Input stays disabled until StateMain or the error path turns it back on.
            GameSystem.instance.input_service.isInputEnable = false;


            var api = new WebClient.API.marketListAPI();
            api.success_handler = Success;
            api.failure_handler = Error;
            api.Request(state_machine_.event_id_);
        }

        private void Success(marketListRespons response)
        {
            // Each list response overwrites the cached lists and asset names, so grids rebuilt
            // after an exchange use fresh data.
            state_machine_.normal_items_ = response.marketItemList.normalMarket;
            state_machine_.rare_items_ = response.marketItemList.rareMarket;
            state_machine_.bg_name_ = response.marketItemList.bg;
            state_machine_.atlas_name_ = response.marketItemList.atlas;

            //所持ポイント
            state_machine_.manager.material_point_window.SetNormalPoint(response.marketItemList.normalBaseItemCnt.cnt);
            state_machine_.manager.material_point_window.SetRarePoint(response.marketItemList.rareBaseItemCnt.cnt);

            //アドベンチャーで遷移
            if (0 < response.marketItemList.advId)
            {
                // Any positive advId leaves for the adventure instead of building lists;
                // PlayEventAdv sets Exchange as the next scene, so this flow runs again afterward.
                state_machine_.PlayEventAdv(response.marketItemList.advId);
                return;
            }
            // The lists are built only once the textures are ready.
            LoadTextures(() =>{
                state_machine_.SetState<StateCreateList>();
            });
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            //アラートを消す
            state_machine_.manager.SetAlphaMask(true);

            // Loading and input are restored before the error window opens so the user can answer
            // it.
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;

            GameSystem.instance.error_window.Open(response, false, false, (cone) =>
            {
                //リトライ
                if (response.code == 9999)
                {
                    // Code 9999 re-enters this state and sends the list request again; any other
                    // code leaves for the home menu.
                    state_machine_.SetState<StateMarketList>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
            });
        }

        /// <summary>
        /// Loading depends only on treasure_chest_atlas: once it is set, later calls go straight to
        /// end_ev, so the background and point icons stay as first loaded even if a later response
        /// names other assets.
        /// </summary>
        private void LoadTextures( System.Action end_ev)
        {
            //用意してあるなら読み込まない
            if (state_machine_.manager.treasure_chest_atlas != null)
            {
                end_ev();
                return;
            }

            state_machine_.StartCoroutine(LoadCoroutine(()=>{
                end_ev();
            }));

        }

        /// <summary>
        /// Loads one after another: the background, the response's atlas (which also supplies the
        /// point window's bar background), then the trade material atlas for the point icons. Each
        /// yield waits for the previous load, and the final frame yield delays end_ev by one frame.
        /// </summary>
        private IEnumerator LoadCoroutine(System.Action end_ev) {
            yield return LoadBG(state_machine_.bg_name_, (asset) =>
            {
                state_machine_.bg.mainTexture = asset;
            });
            yield return LoadAtlas(state_machine_.atlas_name_, (atlas) =>
            {
                state_machine_.manager.treasure_chest_atlas = atlas;
                var material_point = state_machine_.manager.material_point_window;
                material_point.SetSprite(material_point.bg, atlas, "bar_material_01");
            });
            yield return LoadAtlas("atlas_trade_material", (atlas) =>
            {
                state_machine_.manager.trade_material_atlas = atlas;
                var material_point = state_machine_.manager.material_point_window;
                // Icons come from the first item of each list; an empty list leaves that icon as
                // it was.
                if (state_machine_.normal_items_.Count > 0)
                {
                    material_point.SetSprite(material_point.normal_icon, atlas, GetSmallIconName(state_machine_.normal_items_[0]));
                }
                if (state_machine_.rare_items_.Count > 0)
                {
                    material_point.SetSprite(material_point.rare_icon, atlas,GetSmallIconName(state_machine_.rare_items_[0]));
                }
            });
            yield return null;
            end_ev();
        }

        private IEnumerator LoadBG(string bg_name , System.Action<Texture> end_event)
        {
            bool is_finish = false;
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(bg_name, (ab) =>
            {
                string[] assetNames = ab.GetAllAssetNames();
                // The first asset name in the bundle is taken as the background texture.
                Texture asset = ab.LoadAsset<Texture>(assetNames[0]);
                end_event(asset);
                is_finish = true;
            });
            // WaitWhile checks is_finish each frame, turning the callback-based loader into a step
            // the caller can yield on.
            yield return new WaitWhile(() => !is_finish);
        }

        private IEnumerator LoadAtlas(string atlas_name , System.Action<UIAtlasListData> end_event)
        {
            bool is_finish = false;
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(atlas_name, (ab) =>
            {
                string[] assetNames = ab.GetAllAssetNames();
                UIAtlasListData atlas = ab.LoadAsset<UIAtlasListData>(assetNames[0]);
                // If the first asset is not an atlas, end_event is skipped but is_finish is still
                // set, so the sequence goes on with the atlas field unassigned.
                if (null != atlas)
                {
                    end_event(atlas);
                }
                else
                {
                    Debug.LogError("N NotAtlas");
                }
                is_finish = true;
            });

            yield return new WaitWhile(() => !is_finish);

        }

        private string GetSmallIconName(marketListRespons.MarketItem item)
        {
            // Master items are keyed as id, underscore, type: baseItemId 5 with baseItemType 2
            // gives "5_2", and the small icon name is that item's img plus "_s".
            string key = item.baseItemId.ToString() + "_" + item.baseItemType.ToString();
            var item_data = GameSystem.instance.master_data_service.masterItems[key];
            return item_data.img + "_s";
        }

    }


    public class StateCreateList : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateCreateList -- </color>");

            state_machine_.StartCoroutine(CreateList());
        }

        private IEnumerator CreateList()
        {

            // Captured before the lists are set, so it tells whether grids existed on entry: the
            // first build goes through StartUI, and a rebuild after an exchange goes straight to
            // StateMain.
            var is_created = state_machine_.manager.IsCreatedList();

            state_machine_.manager.SetNormalItemList(state_machine_.normal_items_, state_machine_.OnClickNormalItem);
            state_machine_.manager.SetRareItemList(state_machine_.rare_items_, state_machine_.OnClickRareItem, is_created );

            if (!is_created)
            {
                state_machine_.SetState<StateStartUI>();
            }
            else
            {
                state_machine_.SetState<StateMain>();
            }
            // The state is changed before this yield, so all of the work happens on the
            // coroutine's first step.
            yield return null;
        }

    }

    public class StateStartUI : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateStartUI -- </color>");

            //Advから来た場合はサウンド再生
            if (GameSystem.instance.scene_manager.previous == SceneName.Adventure)
            {
                // Only arrivals from Adventure restart this BGM, since PlayEventAdv stops it and
                // unloads its cue sheet before leaving.
                GameSystem.instance.cri_manager.LoadACB("adv_bgm03");
                GameSystem.instance.cri_manager.PlayBGM("adv_bgm03", "adv03", null, 500);
            }

            state_machine_.manager.ShowUI();

            // StartScene is reached only when the lists were not yet created, so it runs once per
            // scene load.
            GameSystem.instance.scene_manager.StartScene(null);
            state_machine_.SetState<StateMain>();
        }
    }

    public class StateMain : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateMain -- </color>");

            state_machine_.manager.SetAlphaMask(false);

            //ローディング非表示
            GameSystem.instance.loading_indicator.SetActive(false);
            //入力を受け付けられるようにする
            GameSystem.instance.input_service.isInputEnable = true;
            // The back key is bound to manager.PushBack only once loading is hidden and input is
            // enabled.
            GameSystem.instance.android_backkey.SetEvent(state_machine_.manager.PushBack);
        }
    }

    public class StateConfirmExchange : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateConfirmExchange -- </color>");
            var str = CreateText();
            state_machine_.manager.SetAlphaMask(true);
            state_machine_.manager.OpenShopPopup(str,true, OnClose);
        }

        /// <summary>
        /// Declining returns to StateMain, which turns back on the input that ClickItem disabled.
        /// </summary>
        private void OnClose(bool ret)
        {
            //変更
            if (ret)
            {
                state_machine_.SetState<StateMarketExchange>();
            }
            else
            {
                state_machine_.SetState<StateMain>();
            }
        }

        /// <summary>
        /// With a base cost of 3 of item A and 2 of target B this gives "Aを3消費して\nB×2を購入します"; a
        /// count of 1 is left out on either side, giving "Aを消費して\nBを購入します".
        /// </summary>
        private string CreateText()
        {

            var key = state_machine_.select_item_data_.baseItemId.ToString() + "_" + state_machine_.select_item_data_.baseItemType.ToString();
            var item_data = GameSystem.instance.master_data_service.masterItems[key];
            //●●を消費して、対象アイテム名を購入します。
            var str = item_data.itemName + "を";

            //必要個数が１以上なら追加
            if (1 < state_machine_.select_item_data_.baseItemCnt)
            {
                str += state_machine_.select_item_data_.baseItemCnt;
            }

            str += "消費して\n";

            var target_itemname = state_machine_.GetTargetItemName(state_machine_.select_item_data_);
            str += target_itemname;


            //取得アイテム数が１以上なら名前を作る
            if (1 < state_machine_.select_item_data_.targetItemCnt)
            {
                str += "×" + state_machine_.select_item_data_.targetItemCnt;
            }

            str +="を購入します";

            return str;
        }
    }

    public class StateMarketExchange : StateBase<StateMachine>
    {
        public override void OnEnter()
        {
            Debug.Log("<color=blue> -- StateMarketExchange -- </color>");

            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.loading_indicator.SetActive(true);

            var api = new WebClient.API.marketExchangeAPI();
            api.success_handler = Success;
            api.failure_handler = Error;
            // The request carries the event id and the selected item's market id.
            api.Request(state_machine_.event_id_ , state_machine_.select_item_data_.marketId);
        }

        private void Success(WebClient.API.marketExchangeRespons response)
        {
            // Points are deducted locally before the list is fetched again.
            UpdatePoint();
            GameSystem.instance.loading_indicator.SetActive(false);
            var name = state_machine_.GetTargetItemName(state_machine_.select_item_data_);
            var str = name + "を購入しました\n上限を超えたアイテムはプレゼントボックスに送られます";
            state_machine_.manager.SetAlphaMask(true);
            state_machine_.manager.OpenShopPopup(str, false, (ret) =>
            {
                // Closing the popup requests the market list again, which refreshes the point
                // counts, exchange counts and both lists.
                state_machine_.SetState<StateMarketList>();
            });
        }

        private void Error(WebClient.API.ErrorClass response)
        {
            //アラートを消す
            state_machine_.manager.SetAlphaMask(true);

            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;

            GameSystem.instance.error_window.Open(response, false, false, (cone) =>
            {
                //リトライ
                if (response.code == 9999)
                {
                    // The retry repeats the exchange request for the same selected item.
                    state_machine_.SetState<StateMarketExchange>();
                }
                else
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
            });
        }

        private void UpdatePoint()
        {
            // Subtracts the selected item's cost from the manager's current point and clamps at
            // zero: 5 held and a cost of 8 logs a warning and stores 0.
            var have_point = state_machine_.manager.GetCurrentPoint();
            have_point -= state_machine_.select_item_data_.baseItemCnt;

            if (have_point < 0)
            {
                Debug.LogWarning("MarketExchange : ポイントが足りない");
                have_point = 0;
            }

            state_machine_.manager.SetCurrentPoint(have_point);
        }
    }



    /// <summary>
    /// Weapons and costumes are looked up by target id in their own master tables; every other type
    /// uses the item table with an id, underscore, type key.
    /// </summary>
    private string GetTargetItemName(marketListRespons.MarketItem in_data)
    {
        string name = string.Empty;

        if (in_data.targetItemType == (int)PrizeType.Weapon)
        {
            var master_weapon = GameSystem.instance.master_data_service.masterCharacterWeapons[in_data.targetItemId];
            name = master_weapon.weaponName;
        }
        else if (in_data.targetItemType == (int)PrizeType.Costume)
        {
            var master_costume = GameSystem.instance.master_data_service.masterCharacterCostumes[in_data.targetItemId];
            name = master_costume.costumeName;
        }
        else
        {
            var master_item = GameSystem.instance.master_data_service.masterItems[in_data.targetItemId.ToString() + "_" + in_data.targetItemType.ToString()];
            name = master_item.itemName;
        }
        return name;
    }

    /// <summary>
    /// Stops the BGM, unloads the adventure cue sheet and hands the episode's script to the
    /// adventure system, with Exchange as the scene to return to. The current scene parameter is
    /// passed along, so the event id survives the round trip.
    /// </summary>
    private void PlayEventAdv(int episode_id) {

        GameSystem.instance.cri_manager.StopBGM(500);
        GameSystem.instance.cri_manager.UnloadACB("adv_bgm03");


        MasterEpisodeEventData data = GameSystem.instance.master_data_service.masterEpisodeEvent[episode_id];


        Adventure.AdventureData advData = new Adventure.AdventureData();
        advData.next_scene_name = SceneName.Exchange;
        advData.script_name = data.script;
        Adventure.AdventureSystem.adventure_data = advData;
        SceneParameter param = GameSystem.instance.scene_manager.GetParameter<SceneParameter>();
        GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, param);
    }



    /// <summary>
    /// Normal and rare clicks both go through ClickItem.
    /// </summary>
    private void OnClickNormalItem(ExchangeItemCell cell , marketListRespons.MarketItem data)
    {
        ClickItem(data);
    }

    private void OnClickRareItem(ExchangeItemCell cell , marketListRespons.MarketItem data) {
        ClickItem(data);
    }

    private void ClickItem(marketListRespons.MarketItem data) {
        //現在のポイントを取得
        var have_point = manager.GetCurrentPoint();

        //購入回数を超えた
        if ( data.limitCount > 0 && data.limitCount <= data.exchangeCount) {
            // A positive limitCount caps exchanges, so a limit of 3 with exchangeCount 3 is
            // blocked; a limitCount of 0 or less means no cap.
            var msg = "交換の上限数に達しました。\nこれ以上交換はできません。";
            manager.SetAlphaMask(true);
            manager.OpenShopPopup(msg, false, (ret) =>
            {
                manager.SetAlphaMask(false);
                SetState<StateMain>();
            });
            return;
        }

        //必要な数足りていない
        if (have_point < data.baseItemCnt) {
            // The manager's current point is compared with baseItemCnt: 2 held against a cost of 5
            // shows this popup, and closing it goes back to StateMain.
            var key = data.baseItemId.ToString() + "_" + data.baseItemType.ToString();
            var item_data = GameSystem.instance.master_data_service.masterItems[key];
            var msg = item_data.itemName + "が足りません";
            manager.SetAlphaMask(true);
            manager.OpenShopPopup(msg, false,(ret)=>
            {
                manager.SetAlphaMask(false);
                SetState<StateMain>();
            });
            return;
        }

        // Stored only after both checks pass, so the confirm and exchange states see an item that
        // is affordable and within its limit.
        select_item_data_ = data;


        // Input stays off through the confirm popup until StateMain or an error handler turns it
        // back on.
        GameSystem.instance.input_service.isInputEnable = false;
        SetState<StateConfirmExchange>();
    }

}

}
