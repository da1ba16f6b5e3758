/*
 * Runs the exchange scene as a chain of nested states that share this machine's fields. Start
 * leads to StateInitialize, then StateMarketList loads the market list, background and atlases.
 * StateCreateList then builds the item list, passing through StateStartUI only when no list
 * existed before, and StateMain waits for input. Clicking an item runs ClickItem, which either
 * shows a refusal popup and returns to StateMain, or stores the item and maximum count and moves
 * to StateConfirmTrade or StateItemTradeWindow. Both of those lead to StateMarketExchange, which
 * deducts points, shows a result popup and reloads through StateMarketList.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Master;


namespace Trade
{
    public class StateMachine : StateMachineBase<StateMachine>
    {
        [SerializeField]
        private TradeManager manager;

        [SerializeField]
        private UITexture bg;

        /// <summary>
        /// The market entries and the player's held amounts of both materials from the last loaded
        /// list; the held amounts choose the material icons when the atlases load.
        /// </summary>
        private List<TradeAPIData.MarketItem> market_items_;

        private TradeAPIData.BaseItemCnt userBaseItemCntA_;
        private TradeAPIData.BaseItemCnt userBaseItemCntB_;
        private string bg_name_;

        /// <summary>
        /// Item chosen in ClickItem, read by the confirm, trade window and exchange states.
        /// </summary>
        private TradeAPIData.MarketItem select_item_data_;

        private string atlas_name_ = "atlas_treasurechest";

        /// <summary>
        /// Count chosen in the trade window; it is written only when that window returns a positive
        /// count.
        /// </summary>
        private int select_count_ = 1;

        /// <summary>
        /// Largest number of units the player can exchange for select_item_data_, as computed by
        /// GetMaxCount.
        /// </summary>
        private int max_count_ = 1;

        /// <summary>
        /// Back key handling is cleared and the back button wired before the first state starts.
        /// </summary>
        protected override void Start()
        {
            GameSystem.instance.android_backkey.Reset();
            manager.ButtonChange();

            SceneParameter parameters = GameSystem.instance.scene_manager.GetParameter<SceneParameter>();
            if (parameters == null)
            {
                Debug.LogWarning("SceneParameter null error");
                parameters = new SceneParameter();
            }

            SetState<StateInitialize>();
        }

        /// <summary>
        /// Leaves for the adventure scene to play the event script for episode_id, with
        /// SceneName.Exchange as the scene to go to afterwards. The BGM is stopped and the
        /// adv_bgm03 ACB unloaded first; StateStartUI loads and plays it again when the previous
        /// scene was the adventure.
        /// </summary>
        private void PlayEventAdv(int episode_id)
        {
            GameSystem.instance.cri_manager.StopBGM(500);
            GameSystem.instance.cri_manager.UnloadACB("adv_bgm03");

            MasterEpisodeEventData adv_event = GameSystem.instance.master_data_service.masterEpisodeEvent[episode_id];

            Adventure.AdventureData adventure_data = new Adventure.AdventureData();
            adventure_data.next_scene_name = SceneName.Exchange;
            adventure_data.script_name = adv_event.script;

            Adventure.AdventureSystem.adventure_data = adventure_data;

            SceneParameter next_param = 
                GameSystem.instance.scene_manager.GetParameter<SceneParameter>();
            GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, next_param);
        }

        /// <summary>
        /// Stores the list and shows the held material amounts; ClickItem and GetMaxCount later
        /// read these point window values.
        /// </summary>
        private void SetMarketItemList(TradeAPIData.MarketItemList marketItemList)
        {
            market_items_ = marketItemList.marketData;
            bg_name_ = marketItemList.bg;
            userBaseItemCntA_ = marketItemList.userBaseItemCntA;
            userBaseItemCntB_ = marketItemList.userBaseItemCntB;

            manager.material_point_window.SetPoint(marketItemList.userBaseItemCntA.cnt, marketItemList.userBaseItemCntB.cnt);
        }

        private void OnClickItem(TradeItemCell cell, TradeAPIData.MarketItem data)
        {
            ClickItem(data);
        }

        /// <summary>
        /// Checks run in order: exchange limit reached, then material A short (naming B too when it
        /// is also short), then B short. Each failing check shows a popup and returns to StateMain.
        /// Otherwise input is disabled and the flow goes to StateConfirmTrade when max_count_ is
        /// exactly 1, or to StateItemTradeWindow when it is not.
        /// </summary>
        private void ClickItem(TradeAPIData.MarketItem data)
        {
            int pointA = manager.material_point_window.pointA;
            int pointB = manager.material_point_window.pointB;

            string itemAName = TradeUtility.GetItemName(data.baseItemA, true);
            string itemBName = TradeUtility.GetItemName(data.baseItemB, true);

            // A limitCount of 0 means no limit, so this check applies only when the limit is
            // positive.
            if (data.limitCount > 0 && data.limitCount <= data.exchangeCount)
            {
                string text = "交換の上限数に達しました。\nこれ以上交換はできません。";
                manager.SetAlphaMask(true);
                manager.OpenShopPopup(text, false, (bool ret) =>
                {
                    manager.SetAlphaMask(false);
                    SetState<StateMain>();
                });
            }
            else if (pointA < data.baseItemA.cnt)
            {
                string text = itemAName;
                if (pointB < data.baseItemB.cnt)
                {
                    text += "と" + itemBName;
                }
                text += "が足りません";

                manager.SetAlphaMask(true);
                manager.OpenShopPopup(text, false, (bool ret) =>
                {
                    manager.SetAlphaMask(false);
                    SetState<StateMain>();
                });
            }
            else if (pointB < data.baseItemB.cnt)
            {
                string text = itemBName + "が足りません";

                manager.SetAlphaMask(true);
                manager.OpenShopPopup(text, false, (bool ret) =>
                {
                    manager.SetAlphaMask(false);
                    SetState<StateMain>();
                });
            }
            else
            {
                max_count_ = GetMaxCount(data);
                select_item_data_ = data;
                // Input stays off until StateMain turns it back on.
                GameSystem.instance.input_service.isInputEnable = false;
                if (max_count_ == 1)
                {
                    SetState<StateConfirmTrade>();
                }
                else
                {
                    SetState<StateItemTradeWindow>();
                }
            }
        }

        /// <summary>
        /// Units affordable per material are integer quotients, with 0 for a material that costs
        /// nothing. Example: holding 100 A and 30 B with costs 20 and 10 gives 5 and 3. The
        /// expression takes maxPointA only when B does not limit it, so the result is 3. With a
        /// limit of 5 and 3 already exchanged, 2 remain and the result becomes 2.
        /// </summary>
        private int GetMaxCount(TradeAPIData.MarketItem data)
        {
            int pointA = manager.material_point_window.pointA;
            int pointB = manager.material_point_window.pointB;

            int maxPointA = 0;
            if (data.baseItemA.cnt > 0)
            {
                maxPointA = pointA / data.baseItemA.cnt;
            }

            int maxPointB = 0;
            if (data.baseItemB.cnt > 0)
            {
                maxPointB = pointB / data.baseItemB.cnt;
            }

            // A material costing nothing yields 0 and is ignored: a B cost of 0 makes maxPointB 0,
            // so maxPointA is used.
            int maxCount = (maxPointA > 0 && (maxPointB <= 0 || maxPointB >= maxPointA)) ? maxPointA : maxPointB;

            if (data.limitCount > 0 && (data.limitCount - data.exchangeCount) < maxCount)
            {
                maxCount = data.limitCount - data.exchangeCount;
            }

            return maxCount;
        }

        /// <summary>
        /// Asks yes or no before a single-unit trade; yes moves to StateMarketExchange and no
        /// returns to StateMain.
        /// </summary>
        public class StateConfirmTrade : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateConfirmTrade -- </color>");

                string text = CreateText();

                state_machine_.manager.SetAlphaMask(true);
                state_machine_.manager.OpenShopPopup(text, true, OnClose);
            }

            private void OnClose(bool ret)
            {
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
            /// Names each base material whose cost is above 0, adding its count only when it is
            /// above 1, and joins the two with a connective when both are used. It then names the
            /// target, with a ×count suffix only when its count is above 1. For costs 1 and 3 and a
            /// target count of 2: A's name, the connective, B's name with 3, then the target's name
            /// ×2.
            /// </summary>
            private string CreateText()
            {
                string text = string.Empty;

                TradeAPIData.BaseItemCnt baseItemA = state_machine_.select_item_data_.baseItemA;
                TradeAPIData.BaseItemCnt baseItemB = state_machine_.select_item_data_.baseItemB;
                TradeAPIData.BaseItemCnt targetItem = state_machine_.select_item_data_.targetItem;

                if (baseItemA.cnt > 0)
                {
                    text = TradeUtility.GetItemName(state_machine_.select_item_data_.baseItemA, true);
                    if (baseItemA.cnt > 1)
                    { text += "を" + baseItemA.cnt; }
                }
                if (baseItemB.cnt > 0)
                {
                    if (baseItemA.cnt > 0)
                    { text += "と"; }
                    text += TradeUtility.GetItemName(state_machine_.select_item_data_.baseItemB, true);
                    if (baseItemB.cnt > 1)
                    { text += "を" + baseItemB.cnt; }
                }
                text += "消費して\n";
                string targetItemName = TradeUtility.GetItemName(state_machine_.select_item_data_.targetItem, true);
                text += targetItemName;
                if (targetItem.cnt > 1)
                { text += "×" + targetItem.cnt; }
                text += "を購入します";
                return text;
            }

        }

        /// <summary>
        /// IsCreatedList is read before SetItemList rebuilds the list, so it tells whether a list
        /// existed beforehand. If not, StateStartUI shows the scene UI first; on later refreshes
        /// the flow goes straight to StateMain.
        /// </summary>
        public class StateCreateList : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateCreateList -- </color>");

                state_machine_.StartCoroutine(CreateList());
            }

            private IEnumerator CreateList()
            {
                bool is_created = state_machine_.manager.IsCreatedList();
                state_machine_.manager.SetItemList(state_machine_.market_items_, state_machine_.OnClickItem);

                if (!is_created)
                {
                    state_machine_.SetState<StateStartUI>();
                }
                else
                {
                    state_machine_.SetState<StateMain>();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Disables input for the loading states that follow; StateMain re-enables it.
        /// </summary>
        public class StateInitialize : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateInitialize -- </color>");

                GameSystem.instance.input_service.isInputEnable = false;
                GameSystem.instance.user_parameter_.setRareManadite(GameSystem.instance.user_parameter_.current_raremanadite);

                state_machine_.SetState<StateMarketList>();
            }
        }

        /// <summary>
        /// Opens the count window with the stored item and maximum. A positive count from the
        /// window is stored and exchanged, while the 0 from Cancel returns to StateMain.
        /// </summary>
        public class StateItemTradeWindow : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Item Trade Window");

                state_machine_.manager.item_trade_window.Open(
                    state_machine_.select_item_data_,
                    state_machine_.max_count_,
                    _onCloseWindow);
            }

            public override void OnExit()
            {
                GameSystem.instance.android_backkey.Reset();
            }

            private void _onCloseWindow(int in_count)
            {
                if (in_count > 0)
                {
                    state_machine_.select_count_ = in_count;
                    state_machine_.SetState<StateMarketExchange>();
                }
                else
                {
                    state_machine_.SetState<StateMain>();
                }
            }
        }

        /// <summary>
        /// Clears the mask and loading indicator, re-enables input and points the back key at
        /// PushBack. OnExit clears the back key so later states do not inherit it.
        /// </summary>
        public class StateMain : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateMain -- </color>");
                state_machine_.manager.SetAlphaMask(false);
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.android_backkey.SetEvent(state_machine_.manager.PushBack);
            }

            public override void OnExit()
            {
                GameSystem.instance.android_backkey.Reset();
            }
        }

        /// <summary>
        /// Deducts the item's material costs from the displayed amounts, then shows the result
        /// popup; closing the popup reloads the list through StateMarketList.
        /// </summary>
        public class StateMarketExchange : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateMarketExchange -- </color>");

                GameSystem.instance.input_service.isInputEnable = false;
                Debug.Log("select_count=" + state_machine_.select_count_);
                Success(null);
            }

            private void Success(WebClient.API.marketExchangeRespons response)
            {
                UpdatePoint();
                GameSystem.instance.loading_indicator.SetActive(false);

                string itemName = TradeUtility.GetItemName(state_machine_.select_item_data_.targetItem, true);
                string text = itemName + "を購入しました\n上限を超えたアイテムはプレゼントボックスに送られます";

                state_machine_.manager.SetAlphaMask(true);
                state_machine_.manager.OpenShopPopup(
                    text,
                    false,
                    (bool ret) =>
                    {
                        state_machine_.SetState<StateMarketList>();
                    });
            }

            private void Error(WebClient.API.ErrorClass response)
            {
                state_machine_.manager.SetAlphaMask(true);
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(response, false, false,
                  (bool cone) =>
                  {
                      if (response.code == 9999)
                          state_machine_.SetState<StateMarketExchange>();
                      else
                          GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);

                  });
            }

            private void UpdatePoint()
            {
                state_machine_.manager.ConsumePoint(state_machine_.select_item_data_);
            }
        }

        /// <summary>
        /// Shows the loading indicator and disables input, then takes the list from
        /// trade_list_dummy_data, loads textures when needed and moves to StateCreateList.
        /// </summary>
        public class StateMarketList : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateMarketList -- </color>");

                GameSystem.instance.loading_indicator.SetActive(true);
                GameSystem.instance.input_service.isInputEnable = false;

                SetDummyData();
            }

            private void Success(WebClient.API.tradeListRespons response)
            {
                state_machine_.SetMarketItemList(response.marketItemList);

                if (response.marketItemList.advId > 0)
                {
                    state_machine_.PlayEventAdv(response.marketItemList.advId);
                    return;
                }

                LoadTextures(() =>
                {
                    state_machine_.SetState<StateCreateList>();
                });
            }

            private void Error(WebClient.API.ErrorClass response)
            {
                state_machine_.manager.SetAlphaMask(true);
                GameSystem.instance.loading_indicator.SetActive(false);
                GameSystem.instance.input_service.isInputEnable = true;
                GameSystem.instance.error_window.Open(response, false, false,
                  (bool cone) =>
                  {
                      if (response.code == 9999)
                          state_machine_.SetState<StateMarketList>();
                      else
                          GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);

                  });
            }

            private void SetDummyData()
            {
                state_machine_.SetMarketItemList(state_machine_.manager.trade_list_dummy_data.marketItemList);
               
                LoadTextures(() =>
                {
                    state_machine_.SetState<StateCreateList>();
                });
            }

            /// <summary>
            /// Loading happens only while treasure_chest_atlas is unset, so once the atlases are in
            /// place a reload just rebuilds the list.
            /// </summary>
            private void LoadTextures(Action end_ev)
            {
                if (state_machine_.manager.treasure_chest_atlas != null)
                {
                    end_ev();
                    return;
                }
                state_machine_.StartCoroutine(LoadCoroutine(() => { end_ev(); }));
            }

            /// <summary>
            /// Loads in sequence, each step waiting for the one before: background, then the
            /// treasure chest atlas (which also sets the point bar background), then the trade
            /// material atlas. The material atlas must be in place before StateCreateList, since
            /// SetItemList hands it to the list window. The icons come from the held material
            /// entries, so SetMarketItemList must run first.
            /// </summary>
            private IEnumerator LoadCoroutine(Action end_ev)
            {
                // BG 読み込み
                yield return LoadBG(
                    state_machine_.bg_name_,
                    (Texture asset) =>
                    {
                        state_machine_.bg.mainTexture = asset;
                    });

                // アトラス読み込み
                yield return LoadAtlas(
                    state_machine_.atlas_name_,
                    (UIAtlasListData atlas) =>
                    {
                        state_machine_.manager.treasure_chest_atlas = atlas;
                        MaterialPointWindow material_point_window = state_machine_.manager.material_point_window;
                        material_point_window.SetSprite(material_point_window.bg, atlas, "bar_material_01");
                    });

                yield return LoadAtlas(
                    "atlas_trade_material",
                    (UIAtlasListData atlas) =>
                    {
                        state_machine_.manager.trade_material_atlas = atlas;

                        MaterialPointWindow material_point_window = state_machine_.manager.material_point_window;
                        string iconA = GetIconName(state_machine_.userBaseItemCntA_);
                        string iconB = GetIconName(state_machine_.userBaseItemCntB_);
                        // The main point window uses the _s sprite variants, while the count
                        // window's point window uses the plain names.
                        material_point_window.SetSprite(material_point_window.iconA, atlas, iconA + "_s");
                        material_point_window.SetSprite(material_point_window.iconB, atlas, iconB + "_s");
                        material_point_window = state_machine_.manager.item_trade_window.material_point_window;
                        material_point_window.SetSprite(material_point_window.iconA, atlas, iconA);
                        material_point_window.SetSprite(material_point_window.iconB, atlas, iconB);
                    });

                yield return null;
                end_ev();
            }

            /// <summary>
            /// Waits on a flag set inside the loader callback, and takes the first asset in the
            /// bundle as the texture.
            /// </summary>
            private IEnumerator LoadBG(string bg_name, Action<Texture> end_event)
            {
                bool is_finish = false;
                GameSystem.instance.assetbundle_loader.LoadAssetBundle(
                    bg_name,
                    (AssetBundle ab) =>
                    {
                        string[] assets = ab.GetAllAssetNames();
                        Texture tex = ab.LoadAsset<Texture>(assets[0]);
                        end_event(tex);
                        is_finish = true;
                    });
                yield return new WaitWhile(() => { return !is_finish; });
            }

            /// <summary>
            /// A bundle without an atlas logs an error but still sets the flag, so loading
            /// continues with that atlas left unset.
            /// </summary>
            private IEnumerator LoadAtlas(string atlas_name, Action<UIAtlasListData> end_event)
            {
                bool is_finish = false;
                GameSystem.instance.assetbundle_loader.LoadAssetBundle(
                    atlas_name,
                    (AssetBundle ab) =>
                    {
                        UIAtlasListData atlas = ab.LoadAsset<UIAtlasListData>(ab.GetAllAssetNames()[0]);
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
                yield return new WaitWhile(() => { return !is_finish; });
            }

            /// <summary>
            /// Master items are keyed as itemId_itemType, so itemId 12 and itemType 3 give 12_3;
            /// the entry's img is used as the sprite name.
            /// </summary>
            private string GetIconName(TradeAPIData.BaseItemCnt item)
            {
                string item_key = item.itemId.ToString() + "_" + item.itemType.ToString();
                MasterItemData material_item = GameSystem.instance.master_data_service.masterItems[item_key];
                return material_item.img;
            }
        }

        /// <summary>
        /// When coming back from the adventure, the adv_bgm03 ACB that PlayEventAdv unloaded is
        /// loaded and played again. The menus are then shown and scene_manager.StartScene is called
        /// before moving to StateMain.
        /// </summary>
        public class StateStartUI : StateBase<StateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("<color=blue> -- StateStartUI -- </color>");

                if (GameSystem.instance.scene_manager.previous == SceneName.Adventure)
                {
                    GameSystem.instance.cri_manager.LoadACB("adv_bgm03");
                    GameSystem.instance.cri_manager.PlayBGM("adv_bgm03", "adv03", null, 500);
                }

                state_machine_.manager.ShowUI();
                GameSystem.instance.scene_manager.StartScene();

                state_machine_.SetState<StateMain>();
            }
        }
    }
}
