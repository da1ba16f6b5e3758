using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop, the gacha and the event scenes of the treasure map, exchange and trade, each through AppSceneManager as
	/// their callers open them, against the server stand-in.</summary>
	public class ShopTests
	{
		/// <summary>Boots to Title, takes the master data and the user as the title's game start does, then opens the scene.</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null)
		{
			boot.TakeMasterData();
			boot.TakeHome();
			boot.Open(scene, param);
		}

		static string Text(GameBoot boot, string path)
		{
			return boot.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>The body of the common popup, once one with a body has opened and can be touched.</summary>
		static string PopupText(GameBoot boot)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			UILabel body = ((System.Collections.Generic.List<UILabel>)GameBoot.Value(popup, "_TextList"))[1];
			Assert.True(boot.StepUntil(() => popup.IsOpen && body.text != "" && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			return body.text;
		}

		/// <summary>Presses a button of the open common popup.</summary>
		static void PopupPress(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			Assert.True(boot.StepUntil(() => popup.IsOpen && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			UILabel body = ((System.Collections.Generic.List<UILabel>)GameBoot.Value(popup, "_TextList"))[1];
			string text = body.text;
			((System.Collections.Generic.List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
			Assert.True(boot.StepUntil(() => body.text != text || !popup.IsOpen));
		}

		static void Tap(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			Assert.True(go != null, path);
			Press(boot, go);
		}

		/// <summary>A touch, once the game takes input again.</summary>
		static void Press(GameBoot boot, GameObject go)
		{
			Assert.True(boot.StepUntil(() => (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		static bool InState(GameBoot boot, string root, string state)
		{
			GameObject go = boot.Find(root);
			return go != null && GameBoot.Get(go, state) != null;
		}

		/// <summary>The shop lists items; buying one with kira stones asks first, buys it and says so; a box expansion the same.
		/// The list after that finds no stones left: an item or a box expansion is refused, and nothing is bought.</summary>
		[Fact]
		public void ItemAndBoxExpansionPurchase()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Shop);
				Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));
				Assert.Equal(30, GameSystem.instance.user_parameter_.current_raremanadite);
				Assert.Null(boot.Find("ShopStateControl/manager/purchase_limit_mes_"));

				Tap(boot, "ShopStateControl/manager/tab_ctrl_/grid_/Tab1");
				ShopItemCell[] items = boot.Find("ShopStateControl/manager/item_window_/grid_").GetComponentsInChildren<ShopItemCell>();
				Assert.Equal(3, items.Length);
				Assert.Equal("スタミナドリンク", items[0].transform.Find("item_text_").GetComponent<UILabel>().text);
				Press(boot, items[0].transform.Find("button_").gameObject);
				Assert.Equal("キラストーンを5消費して\nスタミナドリンク×1を購入します", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.StartsWith("スタミナドリンクを購入しました", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/shop/item/buy/1");
				Assert.Equal(25, GameSystem.instance.user_parameter_.current_raremanadite);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));

				Tap(boot, "ShopStateControl/manager/tab_ctrl_/grid_/Tab2");
				ShopPossessionCell[] boxes = boot.Find("ShopStateControl/manager/possession_window_/grid_").GetComponentsInChildren<ShopPossessionCell>();
				Assert.Equal(2, boxes.Length);
				Press(boot, boxes[1].transform.Find("button_").gameObject);
				Assert.Equal("キラストーンを消費して\n衣装所持枠を購入します", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("衣装所持枠を拡張しました", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/shop/expandPossession/buy/12");
				Assert.Equal(29, GameSystem.instance.user_parameter_.current_raremanadite);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));

				Assert.Equal(0, GameSystem.instance.user_parameter_.current_raremanadite);
				Press(boot, boxes[1].transform.Find("button_").gameObject);
				Assert.Equal("キラストーンが足りません", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Tap(boot, "ShopStateControl/manager/tab_ctrl_/grid_/Tab1");
				Press(boot, items[0].transform.Find("button_").gameObject);
				Assert.Equal("キラストーンが足りません", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));
				Assert.Equal(2, boot.Server.Requests.Count(r => r.Path.StartsWith("api/shop/item/buy") || r.Path.StartsWith("api/shop/expandPossession/buy")));
				Assert.Empty(boot.Errors);
			}
		}

		const string kAge = "ShopStateControl/manager/input_age_window_";

		/// <summary>Taps a kira-stone pack and gives a birthday in the age window, confirms it, and agrees in the approval window.</summary>
		static void BuyKiraStoneAsMinor(GameBoot boot, int pack)
		{
			Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));
			ShopRMCell[] packs = boot.Find("ShopStateControl/manager/rare_window_/grid_").GetComponentsInChildren<ShopRMCell>();
			Assert.Equal(3, packs.Length);
			Press(boot, packs[pack].transform.Find("button_").gameObject);
			Assert.True(boot.StepUntil(() => boot.Find(kAge + "/content_/ok_button") != null && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			foreach (string[] field in new[] { new[] { "year", "2004" }, new[] { "month", "5" }, new[] { "day", "1" } })
			{
				Tap(boot, kAge + "/content_/" + field[0] + "_button");
				boot.Find(kAge + "/keyboard_").SendMessage("OnKeyboardResult", field[1]);
			}
			Tap(boot, kAge + "/content_/ok_button");
			Assert.True(boot.StepUntil(() => boot.Find("ShopStateControl/manager/input_confi_window_/content_/ok_button") != null && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			Assert.Equal("2004年5月1日", Text(boot, "ShopStateControl/manager/input_confi_window_/content_/label_"));
			Tap(boot, "ShopStateControl/manager/input_confi_window_/content_/ok_button");
			Assert.True(boot.StepUntil(() => boot.Find("ShopStateControl/manager/approval_window_/content_/ok_button") != null && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			Assert.Contains(boot.Server.Requests, r => r.Path == "api/shop/registBirthday/2004/5/1");
			Tap(boot, "ShopStateControl/manager/approval_window_/content_/ok_button");
		}

		/// <summary>A minor buys a kira-stone pack: birthday, parental approval, the server's check, the store's purchase
		/// (the test's own store; the billing stand-in answers unpaid otherwise), the receipt sent to raremanadite/buy, the stones credited.</summary>
		[Fact]
		public void KiraStonePurchaseWithAgeGate()
		{
			UnityPurchasing.SetTestStore(true);
			try
			{
				using (GameBoot boot = new GameBoot())
				{
					Open(boot, SceneName.Shop);
					BuyKiraStoneAsMinor(boot, 1);
					Assert.Equal("キラストーンを5個購入しました", PopupText(boot));
					Assert.Contains(boot.Server.Requests, r => r.Path == "api/shop/raremanadite/check/kirastone_5/1");
					GameServer.Request buy = boot.Server.Requests.Single(r => r.Path == "api/shop/raremanadite/buy/1");
					Assert.Equal("POST", buy.Method);
					Assert.Contains("TestStore", Uri.UnescapeDataString(buy.Body));
					Assert.Equal(35, GameSystem.instance.user_parameter_.current_raremanadite);
					PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
					Assert.Equal("おまけとしてキラストーン×50が\nプレゼントボックスに送られました。", PopupText(boot));
					PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
					Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));
					Assert.Empty(boot.Errors);
				}
			}
			finally
			{
				UnityPurchasing.SetTestStore(false);
			}
		}

		/// <summary>With the billing stand-in as it is, the store is unavailable: the purchase ends with the game's own message, nothing is
		/// sent to raremanadite/buy and no stones are credited.</summary>
		[Fact]
		public void KiraStonePurchaseEndsUnpaidWithoutAStore()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Shop);
				BuyKiraStoneAsMinor(boot, 0);
				Assert.Equal("端末の設定によって、購入できませんでした。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/shop/raremanadite/check/kirastone_1/1");
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/shop/raremanadite/buy"));
				Assert.Equal(30, GameSystem.instance.user_parameter_.current_raremanadite);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The monthly limit for minors: a 13-year-old's ¥9,800 pack is over the ¥5,000 limit; the limit message shows and
		/// the server's check is not asked.</summary>
		[Fact]
		public void MinorsMonthlyLimitStopsThePurchase()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Shop);
				BuyKiraStoneAsMinor(boot, 2);
				CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
				Assert.True(boot.StepUntil(() => popup.IsOpen && popup.GetComponentsInChildren<UILabel>().Any(l => l.text == "今月の購入上限を超えるため購入できません。")));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ShopStateControl", "ShopMainState")));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/shop/raremanadite/check") || r.Path.StartsWith("api/shop/raremanadite/buy"));
				Assert.Empty(boot.Errors);
			}
		}

		const string kExchange = "ExchangeStateMachine/manager";

		static Exchange.ExchangeItemCell[] ExchangeCells(GameBoot boot)
		{
			return boot.Find(kExchange + "/normal_window_/grid_").GetComponentsInChildren<Exchange.ExchangeItemCell>();
		}

		/// <summary>The event's market lists its normal and rare items with the points held; exchanging one asks first, sends
		/// market/exchange, takes its points and says so.</summary>
		[Fact]
		public void EventItemExchange()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Exchange, new Exchange.SceneParameter(1));
				Assert.True(boot.StepUntil(() => InState(boot, "ExchangeStateMachine", "StateMain")));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/market/list/1");
				Assert.Equal("25", Text(boot, kExchange + "/material_point_window_/normal_point_text_"));
				Assert.Equal("2", Text(boot, kExchange + "/material_point_window_/rare_point_text_"));
				Exchange.ExchangeItemCell[] cells = ExchangeCells(boot);
				Assert.Equal(5, cells.Length);
				Assert.Equal("細剣", cells[0].transform.Find("item_text_").GetComponent<UILabel>().text);
				Assert.Equal("スタミナドリンク×3", cells[2].transform.Find("item_text_").GetComponent<UILabel>().text);

				Press(boot, cells[0].transform.Find("button_").gameObject);
				Assert.Equal("覚醒の結晶を10消費して\n細剣を購入します", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("細剣を購入しました\n上限を超えたアイテムはプレゼントボックスに送られます", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/market/exchange/1/1");
				Assert.Equal("15", Text(boot, kExchange + "/material_point_window_/normal_point_text_"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ExchangeStateMachine", "StateMain")));
				Assert.Equal(2, boot.Server.Requests.Count(r => r.Path == "api/market/list/1"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>An item exchanged as often as its limit, or one that costs more points than held, is refused with its message;
		/// nothing is sent.</summary>
		[Fact]
		public void ExchangeRefusesOverTheLimitOrShortOfPoints()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Exchange, new Exchange.SceneParameter(1));
				Assert.True(boot.StepUntil(() => InState(boot, "ExchangeStateMachine", "StateMain")));
				Exchange.ExchangeItemCell[] cells = ExchangeCells(boot);

				Press(boot, cells[2].transform.Find("button_").gameObject);
				Assert.Equal("交換の上限数に達しました。\nこれ以上交換はできません。", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ExchangeStateMachine", "StateMain")));

				Press(boot, cells[3].transform.Find("button_").gameObject);
				Assert.Equal("上級覚醒の結晶が足りません", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "ExchangeStateMachine", "StateMain")));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/market/exchange"));
				Assert.Empty(boot.Errors);
			}
		}

		const string kTrade = "TradeStateMachine/manager";

		static Trade.TradeItemCell[] TradeCells(GameBoot boot)
		{
			return boot.Find(kTrade + "/normal_window_/grid_").GetComponentsInChildren<Trade.TradeItemCell>();
		}

		/// <summary>The trade lists its dummy data; an item that can be had more than once opens the count window, plus
		/// raises the count and its cost, OK trades; the points are taken locally and no server is asked.</summary>
		[Fact]
		public void TradeFromDummyDataWithCount()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Trade, new Trade.SceneParameter());
				Assert.True(boot.StepUntil(() => InState(boot, "TradeStateMachine", "StateMain")));
				Assert.Equal("30", Text(boot, kTrade + "/material_point_window_/pointA_text_"));
				Trade.TradeItemCell[] cells = TradeCells(boot);
				Assert.Equal(4, cells.Length);

				Transform window = (Transform)GameBoot.Value(boot.Find(kTrade + "/item_trade_window_").GetComponent<Trade.ItemTradeWindow>(), "window_root_");
				Press(boot, cells[0].transform.Find("button_").gameObject);
				Assert.True(boot.StepUntil(() => window.gameObject.activeInHierarchy && GameSystem.instance.common_popup_window.IsOpen && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
				Assert.Equal("『紅焔の細剣』を交換しますか？", window.Find("title_label_").GetComponent<UILabel>().text);
				Press(boot, window.Find("plus_button_").gameObject);
				Assert.True(boot.StepUntil(() => window.Find("sell_count_label_").GetComponent<UILabel>().text == "2"));
				Assert.Equal("20", window.Find("material_point_window_/pointA_text_").GetComponent<UILabel>().text);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("『紅焔の細剣』を購入しました\n上限を超えたアイテムはプレゼントボックスに送られます", PopupText(boot));
				Assert.Equal("20", Text(boot, kTrade + "/material_point_window_/pointA_text_"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "TradeStateMachine", "StateMain")));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/market"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A trade that costs more of a material than held, or one traded as often as its limit, is refused with its message.</summary>
		[Fact]
		public void TradeRefusesShortageOrLimit()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Trade, new Trade.SceneParameter());
				Assert.True(boot.StepUntil(() => InState(boot, "TradeStateMachine", "StateMain")));
				Trade.TradeItemCell[] cells = TradeCells(boot);

				Press(boot, cells[2].transform.Find("button_").gameObject);
				Assert.Equal("『覚醒の結晶』が足りません", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				Press(boot, cells[3].transform.Find("button_").gameObject);
				Assert.Equal("交換の上限数に達しました。\nこれ以上交換はできません。", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "TradeStateMachine", "StateMain")));
				Assert.Equal("30", Text(boot, kTrade + "/material_point_window_/pointA_text_"));
				Assert.Empty(boot.Errors);
			}
		}

		const string kMap = "TreasureChestStateMachine";

		/// <summary>The treasure map of the event shows its areas with their keys; an area opens its quest list; back closes it;
		/// the exchange button goes to the event's exchange.</summary>
		[Fact]
		public void TreasureMapAreasQuestsAndExchange()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TreasureChest, new TreasureChest.SceneParameter(1));
				Assert.True(boot.StepUntil(() => InState(boot, kMap, "StateMain")));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/map/treasure/1/0");
				TreasureChest.AreaIcon[] areas = boot.Find(kMap + "/area_pool_").GetComponentsInChildren<TreasureChest.AreaIcon>();
				Assert.Equal(new[] { "図書館", "時計塔" }, areas.Select(a => a.transform.Find("area_name_").GetComponent<UILabel>().text));
				Assert.Equal(new[] { "2/5", "5/5" }, areas.Select(a => a.transform.Find("key_number_").GetComponent<UILabel>().text));

				Press(boot, areas[1].transform.Find("button_").gameObject);
				Assert.True(boot.StepUntil(() => InState(boot, kMap, "StateQuestList") && boot.Find(kMap + "/select_label_") != null));
				Assert.True(boot.StepUntil(() => boot.Find(kMap + "/quest_list_/scroll_view_/_Grid").GetComponentsInChildren<QuestCommon.QuestItemOther>().Length == 1));
				Assert.Equal("時計塔の探索", boot.Find(kMap + "/quest_list_/scroll_view_/_Grid").GetComponentInChildren<QuestCommon.QuestItemOther>().transform.Find("_OtherCenter").GetComponent<UILabel>().text);
				Tap(boot, kMap + "/quest_list_/back_button_");
				Assert.True(boot.StepUntil(() => InState(boot, kMap, "StateMain")));

				Tap(boot, kMap + "/exchange_info_/button_");
				Assert.True(boot.StepUntil(() => InState(boot, "ExchangeStateMachine", "StateMain")));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/market/list/1");
				Assert.Empty(boot.Errors);
			}
		}

		const string kOpen = "TreasureChestOpenStateMachine/treasure_chest_prod_";

		/// <summary>Opens the treasure-box scene as the map does for a box found in a quest.</summary>
		static void OpenTreasureBox(GameBoot boot)
		{
			TreasureChestOpen.SceneParameter param = new TreasureChestOpen.SceneParameter();
			param.event_id_ = 1;
			param.treasure_box_ = new WebClient.Struct.TreasureBox();
			param.treasure_box_.hashCode = "box1";
			param.treasure_box_.needKirastoneCount = 5;
			param.treasure_box_.userKirastoneCount = 150;
			Open(boot, SceneName.TreasureChestOpen, param);
			Assert.True(boot.StepUntil(() => InState(boot, "TreasureChestOpenStateMachine", "StateTreasureChestSelect") && boot.Find(kOpen + "/Chest3/ChestButton(Clone)") != null));
			Assert.Contains(boot.Server.Requests, r => r.Path == "api/users/detail");
			Assert.Equal(150, GameSystem.instance.user_parameter_.current_raremanadite);
		}

		/// <summary>A chest is picked with a key and opened: openTreasureBox with its number, what it held shows, then what the
		/// others held; OK goes back to the event's map.</summary>
		[Fact]
		public void TreasureBoxOpenedWithAKey()
		{
			using (GameBoot boot = new GameBoot())
			{
				OpenTreasureBox(boot);
				Assert.False(boot.Find(kOpen + "/ok_button_").GetComponent<UIButton>().isEnabled);
				Tap(boot, kOpen + "/Chest2/ChestButton(Clone)/button_");
				Assert.True(boot.Find(kOpen + "/ok_button_").GetComponent<UIButton>().isEnabled);
				Tap(boot, kOpen + "/ok_button_");

				Assert.True(boot.StepUntil(() => boot.Find(kOpen + "/get_item_window_/ok_") != null && InState(boot, "TreasureChestOpenStateMachine", "StateTreasureChestProd")));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/openTreasureBox/box1/2/0");
				Assert.Equal("スタミナドリンク", Text(boot, kOpen + "/get_item_window_/name_"));
				Assert.Equal("2個", Text(boot, kOpen + "/get_item_window_/count_"));
				Tap(boot, kOpen + "/get_item_window_/ok_");
				Assert.True(boot.StepUntil(() => boot.Find(kOpen + "/center_ok_button_") != null));
				Assert.Equal(2, boot.Find(kOpen).GetComponentsInChildren<TreasureChestOpen.TreasureItemIcon>().Length);
				Tap(boot, kOpen + "/center_ok_button_");
				Assert.True(boot.StepUntil(() => InState(boot, kMap, "StateMain")));
				Assert.Equal(SceneName.TreasureChest, GameSystem.instance.scene_manager.current);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Opening every chest with kira stones asks first with the cost; the request says stones (no chest number) and the
		/// stones held go down by the cost.</summary>
		[Fact]
		public void TreasureBoxesOpenedWithKiraStones()
		{
			using (GameBoot boot = new GameBoot())
			{
				OpenTreasureBox(boot);
				Tap(boot, kOpen + "/full_open_button_");
				TreasureChestOpen.TreasurePopUpWindow popup = boot.Find(kOpen + "/treasure_popup_window_").GetComponent<TreasureChestOpen.TreasurePopUpWindow>();
				Assert.True(boot.StepUntil(() => popup.IsOpen && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
				Assert.Equal("キラストーンを5個使ってすべての宝箱を開けますか？", ((System.Collections.Generic.List<UILabel>)GameBoot.Value(popup, "_TextList"))[1].text);
				((System.Collections.Generic.List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == "OK").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "TreasureChestOpenStateMachine", "StateTreasureChestProd")));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/openTreasureBox/box1/0/1");
				Assert.Equal(145, GameSystem.instance.user_parameter_.current_raremanadite);
				Assert.Empty(boot.Errors);
			}
		}

		const string kGacha = "Gacha2/uiRoot";

		static Gacha2.UI.ContentItem[] GachaPages(GameBoot boot)
		{
			return boot.Find(kGacha + "/mainContents/scrollView/contentRoot").GetComponentsInChildren<Gacha2.UI.ContentItem>();
		}

		/// <summary>The page the arrow turns to, once it stands at the centre and the game takes input again.</summary>
		static Gacha2.UI.ContentItem TurnPage(GameBoot boot, string arrow)
		{
			Gacha2.UI.MainContents contents = boot.Find(kGacha + "/mainContents").GetComponent<Gacha2.UI.MainContents>();
			GameObject before = contents.GetCenterObject();
			Tap(boot, kGacha + "/" + arrow);
			Assert.True(boot.StepUntil(() => contents.GetCenterObject() != before && boot.Find(kGacha + "/commerceButton").GetComponent<UIButton>().isEnabled));
			return contents.GetCenterObject().GetComponent<Gacha2.UI.ContentItem>();
		}

		/// <summary>The gasha list shows a page a gasha group; drawing the centred one (the box) asks first with its cost, sends
		/// the draw, plays the production and shows what came (next), then lists again with the points left, its page dots laid out afresh.</summary>
		[Fact]
		public void GachaDraw()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Gacha2);
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/gasha/list");
				Gacha2.UI.ContentItem[] pages = GachaPages(boot);
				Assert.Equal(3, pages.Length);
				Assert.Equal("「フェスコイン」100枚で1回引く(所持数12000)", pages[0].transform.Find("label").GetComponent<UILabel>().text);
				Assert.Equal("「フェスコイン」1000枚で引く(所持数12000)", pages[1].transform.Find("label").GetComponent<UILabel>().text);
				Assert.Equal("「キラストーン」300個で引く(所持数150)", pages[2].transform.Find("label").GetComponent<UILabel>().text);

				Press(boot, pages[0].transform.Find("banner").gameObject);
				Assert.Equal("『フェスコイン』100枚でガシャを引きます。\nよろしいですか？", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/drawResult/characterNameObject") != null));
				Assert.Contains(boot.Server.Requests, r => r.Path.StartsWith("api/gasha/3/1/"));
				Assert.Equal("紅焔の細剣", boot.Find(kGacha + "/drawResult").GetComponentInChildren<TrainingSelect_Common.DiscriptionWindow>().transform.Find("_Name").GetComponent<UILabel>().text);
				Tap(boot, kGacha + "/drawResult/nextButton");
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState") && boot.Find(kGacha + "/drawResult") == null));
				Assert.Equal(2, boot.Server.Requests.Count(r => r.Path == "api/gasha/list"));
				Assert.Equal(Vector3.zero, boot.Find(kGacha + "/mainContents/indicator/grid").transform.GetChild(0).localPosition);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The right arrow turns to the weapon gasha, which draws 10; skip ends the one-by-one view, the popup
		/// names all ten and the continuous result lists their icons; close lists the gashas again, at that page.</summary>
		[Fact]
		public void GachaTenDraw()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Gacha2);
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));
				Press(boot, TurnPage(boot, "rightArrow").transform.Find("banner").gameObject);
				Assert.Equal("『フェスコイン』1000枚でガシャを引きます。\nよろしいですか？", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/drawResult/characterNameObject") != null));
				Assert.Contains(boot.Server.Requests, r => r.Path.StartsWith("api/gasha/2/10/"));
				Tap(boot, kGacha + "/drawResult/skipButton");
				string drawn = PopupText(boot);
				Assert.StartsWith("ユリス:細剣\n紗夜:ハンドガン\n", drawn);
				Assert.Equal(10, drawn.Trim().Split('\n').Length);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal(10, boot.Find(kGacha + "/drawResult/continuousDrawResult/grid").transform.childCount);
				Tap(boot, kGacha + "/drawResult/continuousDrawResult/closeButton");
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState") && boot.Find(kGacha + "/drawResult") == null));
				Assert.Equal(2, boot.Server.Requests.Count(r => r.Path == "api/gasha/list"));
				// the list again at the page drawn from
				Assert.Equal(1, boot.Find(kGacha + "/mainContents").GetComponent<Gacha2.UI.MainContents>().GetCenterObject().transform.GetSiblingIndex());
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The left arrow turns from the first page round to the last, the kira-stone gasha, which costs more than held: it says
		/// what is short and draws nothing. The right arrow turns round to the box, which has no probability button, and on to a gasha
		/// with a lineup, which shows it; its table names the gasha; closing it comes back; the legal button shows its notice.</summary>
		[Fact]
		public void GachaShortageProbabilityTableAndLegal()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Gacha2);
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));
				Gacha2.UI.ContentItem stone = TurnPage(boot, "leftArrow");
				Assert.Same(GachaPages(boot)[2], stone);
				Press(boot, stone.transform.Find("banner").gameObject);
				Assert.Equal("キラストーンが不足しています", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/gasha/1/"));

				Assert.Same(GachaPages(boot)[0], TurnPage(boot, "rightArrow"));
				Assert.Null(boot.Find(kGacha + "/probabilityButton"));
				TurnPage(boot, "rightArrow");
				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/probabilityButton") != null && boot.Find(kGacha + "/probabilityButton").GetComponent<UIButton>().isEnabled));
				Tap(boot, kGacha + "/probabilityButton");
				string table = kGacha + "/popup/probabilityTableBody/probabilityTable";
				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/popup/closeProbabilityTableButton") != null));
				Assert.Equal("武器ガシャ", Text(boot, table + "/gachaNameLabel"));
				Assert.Contains("紅焔の細剣", boot.Find(table).GetComponentsInChildren<UILabel>().Select(l => l.text).Aggregate((a, b) => a + b));
				Tap(boot, kGacha + "/popup/closeProbabilityTableButton");
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState") && boot.Find(table) == null));

				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/commerceButton").GetComponent<UIButton>().isEnabled));
				Tap(boot, kGacha + "/commerceButton");
				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/popup/LegalPopup(Clone)") != null));
				Assert.StartsWith("資金決済法に基づく表示", Text(boot, kGacha + "/popup/LegalPopup(Clone)/legallabel"));
				Tap(boot, kGacha + "/popup/LegalPopup(Clone)/close_button_");
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState") && boot.Find(kGacha + "/popup/LegalPopup(Clone)") == null));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A box gasha's contents button asks for its lineup and shows what is left in the box; its reset button asks first,
		/// resets it, lists again and says so.</summary>
		[Fact]
		public void BoxGachaLineupAndReset()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Gacha2);
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));
				Gacha2.UI.ContentItem box = GachaPages(boot)[0];
				Press(boot, box.transform.Find("contentsButton").gameObject);
				string table = kGacha + "/popup/probabilityTableBody/probabilityTable";
				Assert.True(boot.StepUntil(() => boot.Find(kGacha + "/popup/closeProbabilityTableButton") != null));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/gasha/lineup/3");
				Assert.Equal("ボックスガシャ", Text(boot, table + "/gachaNameLabel"));
				Assert.Equal("5/10", Text(boot, table + "/boxCountLabel"));
				Tap(boot, kGacha + "/popup/closeProbabilityTableButton");
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));

				Press(boot, GachaPages(boot)[0].transform.Find("resetButton").gameObject);
				Assert.Equal("本当にリセットしますか？", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("リセットしました！", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/gasha/reset/3");
				Assert.Equal(2, boot.Server.Requests.Count(r => r.Path == "api/gasha/list"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, "Gacha2", "MainState")));
				Assert.Empty(boot.Errors);
			}
		}
	}
}
