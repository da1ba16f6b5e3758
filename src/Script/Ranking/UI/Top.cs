/*
 * Builds the ranking reward screen: SetData stores the server reward data and shows its
 * aggregation time, then LoadCoroutine turns each reward category present in that data into a
 * PageData, registers one vertical tab per page, waits for the background texture and wires the
 * back button. ChangePage pushes the chosen page's header into headerInformation and its items
 * into the scrollable grid; a page whose itemData is null shows rankGroupCtrl in place of the
 * list. SetData must run before LoadCoroutine, and InitTab only after it, because ChangePage
 * indexes pageData. The background and the treasure box icons load through one texture cache,
 * which OnDestroy empties.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Master;

namespace Ranking.UI
{
	public class Top : MonoBehaviour
	{
		/// <summary>
		/// Shared by LoadBackground and the upgrade page items, which keep a reference to it;
		/// OnDestroy unloads everything it cached.
		/// </summary>
		private CachedLoader<Texture> textureLoader = new CachedLoader<Texture>();
		/// <summary>
		/// Compared against the server's integer rankingType; LoadCoroutine checks only DAMAGE, and
		/// only on the second ranking entry.
		/// </summary>
		private enum RankingType
		{
			NONE = 0,
			QUEST = 1,
			DAMAGE = 2,
			DUEL = 3,
		};

		//---- Inspector ----
		[SerializeField] private HeaderInformation    headerInformation;
		[SerializeField] private UIScrollableGrid     grid;
		[SerializeField] private GameObject           itemPrefab;
		[SerializeField] private UIButton             backButton;
		[SerializeField] private TabController        tab_ctrl;
		[SerializeField] private Common.MenuUIBase    buttonMove;//ボタンの移動
		[SerializeField] private UITexture            background;
		[SerializeField] private RankGroupControl     rankGroupCtrl; //ランク帯ごと
		[SerializeField] private UILabel              sum_time_; //集計時間

		//---- Inspector ----

		private int                             currentPage = -1;
		private RankingParam rankingParamData;
		private RankingDatas rankingReward;
		/// <summary>
		/// Filled once in LoadCoroutine; a tab's index and its index in this array are the same
		/// number, which TabSetting and ChangePage rely on.
		/// </summary>
		private PageData[] pageData;

		private UIScrollableGridData<ListItem, ListItem.Data> gridData = new UIScrollableGridData<ListItem, ListItem.Data>();

        //ランキング集計対象グループ名リスト
        private string[] group_name_list_ = { "ロイヤル", "ノーブル", "コモン"};

		private const int RANKING_MAX_LONG = 5;

		/// <summary>
		/// 有効、無効を設定する
		/// </summary>
		public void SetEnable( bool in_enabled )
		{
			// Toggles only the rank group control's GameObject, not this screen.
			rankGroupCtrl.gameObject.SetActive(in_enabled);
		}

		/// <summary>
		/// Tabの初期化
		/// </summary>
		public void InitTab()
		{
			// Resetting to -1 stops ChangePage(0) from returning early when page 0 was already
			// current, so the header and grid are rebuilt.
			currentPage = -1;
			tab_ctrl.InitializeOpenTab(0);
			ChangePage(0);
		}

		/// <summary>
		/// Must be called before LoadCoroutine, which reads both fields and uses
		/// rankingParamData.bgName and previousScene.
		/// </summary>
		public void SetData( RankingParam param, RankingDatas rankingRewardData )
		{
			rankingReward = rankingRewardData;
			rankingParamData = param;

			//dataに集計日時がかかれているのでもらう
			DateTime modified = DateTime.Parse(rankingRewardData.modified);
			// DateTime.Parse throws on a null or unparsable string. Month and day are unpadded but
			// hour and minute use D2, so 9:05 on the 3rd of March becomes 3, 3, 09:05 in the text.
			sum_time_.text = "※" +
				modified.Month.ToString() + "月" +
				modified.Day.ToString() + "日" +
				modified.Hour.ToString("D2") + ":" +
				modified.Minute.ToString("D2") + "時点での集計です。";
		}

		public IEnumerator LoadCoroutine()
		{
			// Calling an iterator method runs none of its body, so the texture load starts only
			// when this is yielded below, after the pages and tabs are built.
			IEnumerator load_background = LoadBackground();

			// The order of the Add calls is the tab order: ranking, score, stall score, upgrade,
			// versus, guild, damage ranking, damage score.
			List<PageData> pageDataList = new List<PageData>();

			// ランキング報酬
			if (rankingReward != null && rankingReward.rankingRewards.Count > 0)
			{
				// The ranking page comes only from entry 0; the score page built next also reads
				// entry 0's scoreRewards.
				if( rankingReward.rankingRewards[0] != null ) {
					pageDataList.Add(CreateRankingPageData(rankingReward.rankingRewards[0]));
				}
				// スコア報酬
				if( rankingReward.rankingRewards[0].scoreRewards != null &&
				    rankingReward.rankingRewards[0].scoreRewards.Count > 0 )
				{
					// Passes the whole RankingDatas; that overload reads rankingRewards[0] from
					// both its argument and the rankingReward field.
					pageDataList.Add(CreateScorePageData(rankingReward));
				}
			}

			// スコア報酬(露店)
			if (rankingReward.scoreRewardId != null)
			{
				pageDataList.Add(CreateScorePageData(rankingReward.scoreRewardId));
			}

			// 宝箱アップグレード報酬
			if (rankingReward.treasureRewardId != null)
			{
				pageDataList.Add(CreateUpgradePageData(rankingReward.treasureRewardId));
			}

			// 宝箱バトル 対決報酬
			if(rankingReward.newGvgReward != null )
			{
				// Versus and guild rewards share CreateGuildPageData, so both tabs get the same
				// tab label.
				pageDataList.Add(CreateGuildPageData(rankingReward.newGvgReward));
			}

      // 宝箱バトル ギルド報酬
      if (rankingReward.guildReward != null)
      {
        pageDataList.Add(CreateGuildPageData(rankingReward.guildReward));
      }

			// 最大ダメージ
			if( rankingReward != null && rankingReward.rankingRewards.Count > 1 &&
			   rankingReward.rankingRewards[1] != null &&
			   rankingReward.rankingRewards[1].rankingType == (int)RankingType.DAMAGE )
			{
				if( rankingReward.rankingRewards[ 1 ].rankRewards != null &&
				   rankingReward.rankingRewards[ 1 ].rankRewards.Count > 0 )
				{
					pageDataList.Add(CreateHighestDamageRankingPageData(rankingReward.rankingRewards[1]));
				}

				if( rankingReward.rankingRewards[ 1 ].scoreRewards != null &&
				    rankingReward.rankingRewards[ 1 ].scoreRewards.Count > 0 )
				{
					pageDataList.Add(CreateDamagePageData(rankingReward.rankingRewards[1]));
				}
			}

			// From here the page set is fixed; tab callbacks capture indices into this array.
			pageData = pageDataList.ToArray();
			pageDataList = null;

			gridData.prefab = itemPrefab;

			// The grid holds gridData itself; ChangePage later swaps gridData.data and refreshes
			// rather than calling SetGridData again.
			grid.SetGridData(gridData);

			// Needs pageData filled, since it creates one tab per page.
			TabSetting();

			// Nested coroutine: the rest waits until the background texture load finishes.
			yield return load_background;

			// The back handlers are attached only after loading, so neither the button nor the
			// Android back key can leave while pages are still being built.
			SetBackButton();


			buttonMove.showUI( null );
			yield return null;
		}

		private IEnumerator LoadBackground()
		{
			// A null texture is ignored and leaves the current background in place.
			yield return textureLoader.Load(rankingParamData.bgName, (Texture texture) =>
				{
					if (texture != null)
					{
						background.mainTexture = texture;
					}
				});
		}

		/// <summary>
		/// Builds only the header and leaves itemData unassigned; the list for this page comes from
		/// rankGroupCtrl, which receives the data here as a side effect of building the page.
		/// </summary>
		private PageData CreateRankingPageData(RankingDatas.RankingRewardData data)
		{
			PageData pd = new PageData();

			pd.tabLabel = "ランキング\n報酬";

			// Each placeholder stays unless the matching value is positive (or non-negative for
			// the score and the remaining gap).
			string nextRewardScore = "-";
			string nextRewardRank = "-";
			string nextRewardScoreCalc = "-";
			string currentRank = "ランク外";
			string currentRankScore = "-";

			string label = string.Empty;

			if (data.nextRewardScore > 0)
			{
				nextRewardScore = data.nextRewardScore.ToString();
			}
			if (data.nextRewardRank > 0)
			{
				nextRewardRank = data.nextRewardRank.ToString() + "位";
			}

			// nextRewardScore 5000 and currentScore 3200 give 1800. When there is no next reward
			// (0) and the score is positive, the result is negative and the text stays a dash.
			long scoreValue = data.nextRewardScore - data.currentScore;
			if (scoreValue >= 0)
			{
				nextRewardScoreCalc = scoreValue.ToString();
			}

			// A rank of 0 or less keeps the out-of-rank text.
			if (data.currentRank > 0)
			{
				currentRank = data.currentRank.ToString() + "位";
			}
			if (data.currentScore >= 0)
			{
				currentRankScore = data.currentScore.ToString();
			}

			//APIがGroupが存在していない場合デフォラベルになってしまう
			//デフォルトのラベルだったらスコアとする

			label = data.rankingRewardLabel;
			// An empty label, or the server's default text, is replaced with the local score word.
			if( string.IsNullOrEmpty(label) || string.Equals(label, "Ranking Reward" ) )
			{
				label = "スコア";
			}
              

            // currentGroup 2 with rank 12 shows the second group name, a space, then 12 with the
            // rank suffix; the three names cover groups 1 to 3.
            pd.headerData = new HeaderInformation.Data(
                "現在の順位", (data.currentGroup > 0 ? group_name_list_[data.currentGroup - 1 ] + " " : string.Empty) + currentRank,
                label + "  " + currentRankScore + "P",
                "次の報酬",
                nextRewardRank,
                label + "  " + nextRewardScore + "P",
                "(あと " + nextRewardScoreCalc + "P)");


			// Called while pages are being built, so the rank group items exist before any tab is
			// opened.
			rankGroupCtrl.createItem( data );

			return pd;
		}

        /// <summary>
        /// 期間スコア　イベント報酬ページデータ作成
        /// </summary>
		private PageData CreateScorePageData(RankingDatas data)
		{
			// Event score reward page from entry 0 of the ranking rewards, with one list row per
			// score threshold.
			PageData pd = new PageData();

			pd.tabLabel = "スコア報酬";

			string nextRewardScore = "-";
			string nextRewardScoreCalc = "-";
			string currentRankScore = "-";

			// Takes the first threshold above the current score, so the list is expected in
			// ascending order. Limits 100, 500 and 1000 with score 600 pick 1000 and show 400
			// remaining; when every threshold is reached Find returns null and both fields stay
			// dashes.
			RankingDatas.RewardData nextRewardData = data.rankingRewards[0].scoreRewards.Find(x => x.limitValue > data.rankingRewards[0].currentScore);
			if (nextRewardData != null)
			{
				nextRewardScore = nextRewardData.limitValue.ToString();

				// A negative current score leaves the remaining amount as a dash even when a next
				// threshold exists.
				if( rankingReward.rankingRewards[ 0 ].currentScore >= 0 )
				{
					nextRewardScoreCalc = ( nextRewardData.limitValue - rankingReward.rankingRewards[ 0 ].currentScore ).ToString();
				}
			}

          
               
			if( rankingReward.rankingRewards[ 0 ].currentScore >= 0 )
			{
				currentRankScore = rankingReward.rankingRewards[ 0 ].currentScore.ToString();
			}

			pd.headerData = new HeaderInformation.Data(
				"現在の獲得ポイント", currentRankScore, string.Empty,
				"達成目標", nextRewardScore.ToString(), string.Empty, "(あと " + nextRewardScoreCalc + "P)");

			//スコア報酬獲得情報作成
			//スコア報酬の項目はランキング報酬に依存しているので
			//ランキング報酬が隠された場合に隠れてしまう様になります。
			//ランキング報酬に依存した作りにしないように変更を行い UI/Rankingシーンの
			//スコア報酬を表示指せたい場合は Ranking報酬が非表示の状況でも行われるようにした。
			System.Collections.Generic.List<RankingDatas.RewardData> list_rewards = data.rankingRewards[0].scoreRewards;

			string label = data.rankingRewards[0].scoreRewardLabel;
			// An empty label or the server default falls back to the local score-point label.
			if( string.IsNullOrEmpty(label) || string.Equals(label,"Score Reward" ) )
			{
				//labelが無いときは従来通り 「スコアP」で固定
				label = "スコアP";
			}

			// One row per score reward, kept in the server's list order.
			pd.itemData = new ListItem.Data[list_rewards.Count];
			for (int i = 0; i < list_rewards.Count; i++)
			{
				ListItem.Data item = new ListItem.Data();
				var rewardData = list_rewards[i];
				// Reward contents come from master data by rewardId; CreateRewardItemData returns
				// null if that entry is null.
				List<MasterRewardData> reward_list = GameSystem.instance.master_data_service.masterRewards[rewardData.rewardId];

				item.rewardItems = CreateRewardItemData(reward_list);
				item.label = label + "\n" + rewardData.limitValue.ToString();
				// Reaching the limit exactly counts: score 500 with limit 500 marks the row as
				// obtained.
				if (data.rankingRewards[0].currentScore >= rewardData.limitValue)
				{
					item.nowIconName = "duel_achievement";
					item.get = true;
				}

				pd.itemData[i] = item;
			}

			return pd;
		}

        /// <summary>
        /// 期間スコア　露店報酬ページデータ
        /// </summary>
        private PageData CreateScorePageData(RankingDatas.ScoreRewardId data)
        {
            // Stall variant: thresholds come from master data keyed by masterRewardId, not from
            // the server list, and the score comes from scoreRewardId.userScore.
            PageData pd = new PageData();

            pd.tabLabel = "スコア報酬";

            List<MasterEventScoreRewardData> list_master = GameSystem.instance.master_data_service.masterEventScoreRewards[data.rewardData.masterRewardId];

            string nextRewardScore = "-";
            string nextRewardScoreCalc = "-";


            // Reads rankingReward.scoreRewardId, which is this same data object when called from
            // LoadCoroutine; the list is expected sorted by ascending limitValue.
            MasterEventScoreRewardData nextRewardScoreRewardData = list_master.Find(x => x.limitValue > rankingReward.scoreRewardId.userScore);
            if (nextRewardScoreRewardData != null)
            {
                nextRewardScore = nextRewardScoreRewardData.limitValue.ToString();
                nextRewardScoreCalc = (nextRewardScoreRewardData.limitValue - rankingReward.scoreRewardId.userScore).ToString();
            }

            pd.headerData = new HeaderInformation.Data(
                      "現在の獲得ポイント", rankingReward.scoreRewardId.userScore.ToString() /* 現在のスコア*/, string.Empty,
                      "達成目標", nextRewardScore.ToString() /* 次の報酬までのスコア*/, string.Empty, "(あと " + nextRewardScoreCalc + "P)");


            int masterRewardID = data.rewardData.masterRewardId;
            var masterService = GameSystem.instance.master_data_service;

            // Same master lookup as list_master above; the rows below use it in master order.
            List<MasterEventScoreRewardData> eventScoreRewardIdDataList = masterService.masterEventScoreRewards[masterRewardID];

            //スコア報酬獲得情報作成
            pd.itemData = new ListItem.Data[eventScoreRewardIdDataList.Count];
            for (int i = 0; i < eventScoreRewardIdDataList.Count; i++)
            {
                ListItem.Data item = new ListItem.Data();
                MasterEventScoreRewardData eventScoreRewardData = eventScoreRewardIdDataList[i];
                List<MasterRewardData> reward_list = GameSystem.instance.master_data_service.masterRewards[eventScoreRewardData.rewardId];

                item.rewardItems = CreateRewardItemData(reward_list);

                // Uses the server word as the label with no fallback text.
                item.label = data.word + "\n" + eventScoreRewardData.limitValue.ToString();

                if (data.userScore >= eventScoreRewardData.limitValue)
                {
                    item.nowIconName = "duel_achievement";
                    item.get = true;
                }
                pd.itemData[i] = item;
            }

            return pd;
        }

        /// <summary>
        /// 露店　宝箱報酬ページデータ
        /// </summary>
		private PageData CreateUpgradePageData(RankingDatas.TreasureReward data)
		{
			// Treasure box upgrade page; score here is the collected material count, shown without
			// the P suffix.
			PageData pd = new PageData();

			pd.tabLabel = "アップグレード\n報酬";

			long nextRewardScore = 0;

			string nextRewardScoreStr = "-";
			string nextRewardScoreCalc = "-";

			// nextRewardScore stays 0 when every limit is reached, so both header values stay
			// dashes.
			RankingDatas.RewardData rank = data.rewards.Find(x => x.limitValue > data.score);
			if (rank != null)
			{
				nextRewardScore = rank.limitValue;
			}

			// A limit of 0 is treated the same as having no next threshold.
			if (nextRewardScore > 0)
			{
				nextRewardScoreStr = nextRewardScore.ToString();

				nextRewardScoreCalc = (nextRewardScore - data.score).ToString();
			}

			pd.headerData = new HeaderInformation.Data(
				"現在の資材", data.score.ToString(), string.Empty,
				"必要資材", nextRewardScoreStr.ToString(), string.Empty, "(あと " + nextRewardScoreCalc + ")");


			//報酬況獲得情報作成
			var masterService = GameSystem.instance.master_data_service;

			pd.itemData = new ListItem.Data[data.rewards.Count];
			for (int i = 0; i < data.rewards.Count; i++)
			{
				ListItem.Data item = new ListItem.Data();
				// The upgrade master entry is found by reward id and class rank; the achieved
				// check below uses its limitValue, not the server's limitValue.
				MasterEventUpRewardData upRewardData = masterService.masterEventUpRewards.FindData(data.rewards[i].rewardId, data.rewards[i].classRank);
				List<MasterRewardData> reward_list = masterService.masterRewards[upRewardData.rewardId];

				item.rewardItems = CreateRewardItemData(reward_list);
				// Texture names follow row position: row 0 is treasurebox_01 and row 11 is
				// treasurebox_12.
				item.textureName = "treasurebox_" + (i + 1).ToString("00");
				item.textureLoader = textureLoader;

				// Starts the load at once; the item's LoadTexture callback applies the texture
				// when it arrives.
				textureLoader.Load(item.textureName, item.LoadTexture);

				if (data.score >= upRewardData.limitValue)
				{
					item.nowIconName = "duel_achievement";
					item.get = true;
				}

				pd.itemData[i] = item;
			}

			return pd;
		}

		/// <summary>
		/// Ranks all guilds by score, then shows the user's guild rank and the gap to the closest
		/// guild ranked above it.
		/// </summary>
		private PageData CreateGuildPageData(RankingDatas.GuildReward data)
		{
			PageData pd = new PageData();

			pd.tabLabel = "チーム\n報酬";

			string nextRankingNum = "-";
			string nextRewardScore = "-";

			//指定のギルドID
			RankingDatas.GuildData rank = data.guilds.Find(x => x.id == data.userGuildId);
			long userScore = rank.score;

			//順位ごとに払い出し切り替えがあるので順位付けを行う
			data.guilds.Sort( (x,y) => y.score - x.score );

           
                
			//数字の大きい上からが上位ランカー
			var tmpinum = 0;

			//同率順位
			var ovalueCount = 0;

			// Every branch assigns i + 1, so the number is the sorted position even on ties:
			// scores 900, 800, 800 become 1, 2, 3.
			for( var i = 0;i < data.guilds.Count;i++ )
			{
				// i = 0 の時は全部1位から
				if( i == 0 )
				{
					data.guilds[ i ].rankingNum = i + 1;
					tmpinum = data.guilds[ i ].score;

					continue;
				}

				if( tmpinum > data.guilds[ i ].score )
				{
					data.guilds[ i ].rankingNum = i + 1;
					tmpinum = data.guilds[i].score;

					ovalueCount = 0;
				}
				else
				{
					ovalueCount++;
					//同率順位の際のチーム順位数の数え方
					data.guilds[ i ].rankingNum = i + 1;
				}
			}

			// Read after numbering, because rank refers to the same object that the loop updated.
			string currentRankingNum = rank.rankingNum.ToString();
              
			//自分のギルドより上位ランカーが存在するか
			RankingDatas.GuildData checkData = data.guilds.Find( x => x.score >= userScore );
			if( checkData != null )
			{
				// Walks from the top, overwriting the result at each higher-ranked guild, so the
				// last one written, the closest above, wins. Scores 900, 800 and user 700 end with
				// rank 2 and a gap of 100; a tied guild above gives a gap of 0.
				for( var i = 0;i<data.guilds.Count;i++ )
				{
					//自ギルド順位が上位に来てしまったら終了
					if( data.guilds[i].rankingNum < rank.rankingNum )
					{
						//%Outof表記改善　同じスコアを持つチームが存在したら
						//それはスルーしなければいけない。
						if( data.guilds[i].score >= userScore )
						{
							//スルーしない
							if( data.guilds[ i ].id != rank.id )
							{
								nextRankingNum = data.guilds[ i ].rankingNum.ToString();
								nextRewardScore = ( data.guilds[ i ].score - userScore ).ToString();
							}
						}
						else
						{
							break;
						}
					}
				}
			}

			// When the user's guild is first nothing is recorded, and the next rank shows a dash
			// followed by the rank suffix.
			pd.headerData = new HeaderInformation.Data(
				"現在のチーム順位", currentRankingNum + "位",
				string.Empty,
				"次のチーム順位", nextRankingNum + "位",
				string.Empty, "(あと " + nextRewardScore + "P)" );

			//報酬を先に確保する
			var master_data = GameSystem.instance.master_data_service;
			List< ListItem.Data > tmpItemList = new List< ListItem.Data>();

			var label = data.comment;
			if( string.IsNullOrEmpty( label ) )
			{
				label = "ランク";
			}

			// Rows follow rewards, but each row also reads guilds[i], so there must be at least as
			// many guilds as rewards.
			for( int i = 0;i < data.rewards.Count;i++ )
			{
				ListItem.Data item = new ListItem.Data();
				var rewardData = data.rewards[i];
				List<MasterRewardData> reward_list = master_data.masterRewards[rewardData.rewardId];

				item.rewardItems = CreateRewardItemData( reward_list );
				//order でランクになったのでラベルを直す
				item.label = label + rewardData.classRank.ToString() + "位";

				//対決だとランクが入ってくるので表記を合わせる
				item.label = item.label + "\n\n" + data.guilds[i].name;

				//報酬につけるタグはUI/ranking/TOPにタグが存在しないと表示されません。

				if( data.guilds[ i ].id == rank.id)
				{
					item.nowIconName = "duel_own";
					item.nowLabel = true;
				}

				tmpItemList.Add( item );
			}

			pd.itemData = tmpItemList.ToArray();

			return pd;
		}

        /// <summary>
        /// 最大ダメージ報酬ページデータ
        /// </summary>
		private PageData CreateDamagePageData(RankingDatas.RankingRewardData data)
		{
			// Highest-damage score page; it works like the event score page but takes its
			// thresholds and score from this entry alone.
			PageData pd = new PageData();

			pd.tabLabel = "最大ダメージ報酬";

			string nextRewardScore = "-";
			string nextRewardScoreCalc = "-";

			//次のスコア条件を探す
			RankingDatas.RewardData nextRewardData = data.scoreRewards.Find(x => x.limitValue > data.currentScore);
			if (nextRewardData != null)
			{
				nextRewardScore = nextRewardData.limitValue.ToString();
				nextRewardScoreCalc = (nextRewardData.limitValue - data.currentScore).ToString();
			}


			pd.headerData = new HeaderInformation.Data(
				"現在の最大ダメージ", data.currentScore.ToString(), string.Empty,
				"達成目標", nextRewardScore.ToString(), string.Empty, "(あと " + nextRewardScoreCalc + "P)");

			System.Collections.Generic.List<RankingDatas.RewardData> list_rewards = data.scoreRewards;
			string label = data.scoreRewardLabel;
			// An empty label or the server default falls back to the local highest-damage label.
			if( string.IsNullOrEmpty(label) || string.Equals(label,"Score Reward" ) )
			{
				label = "最大ダメージ";
			}

			pd.itemData = new ListItem.Data[list_rewards.Count];
			for (int i = 0; i < list_rewards.Count; i++)
			{
				ListItem.Data item = new ListItem.Data();
				var rewardData = list_rewards[i];
				List<MasterRewardData> reward_list = GameSystem.instance.master_data_service.masterRewards[rewardData.rewardId];

				item.rewardItems = CreateRewardItemData(reward_list);
				item.label = label + "\n" + rewardData.limitValue.ToString();
				if (data.currentScore >= rewardData.limitValue)
				{
					item.nowIconName = "duel_achievement";
					item.get = true;
				}

				pd.itemData[i] = item;
			}

			return pd;
		}

		/// <summary>
		/// Highest-damage ranking page: the header mirrors CreateRankingPageData, and the rows are
		/// rank brackets from rankRewards[0].
		/// </summary>
		private PageData CreateHighestDamageRankingPageData(RankingDatas.RankingRewardData data)
		{
			PageData pd = new PageData();

			pd.tabLabel = "最大ダメージ\nランキング\n報酬";

			string nextRewardScore = "-";
			string nextRewardRank = "-";
			string nextRewardScoreCalc = "-";
			string currentRank = "ランク外";
			string currentRankScore = "-";

			string label = string.Empty;

			if (data.nextRewardScore > 0)
			{
				nextRewardScore = data.nextRewardScore.ToString();
			}
			if (data.nextRewardRank > 0)
			{
				nextRewardRank = data.nextRewardRank.ToString() + "位";
			}

			long scoreValue = data.nextRewardScore - data.currentScore;
			if (scoreValue >= 0)
			{
				nextRewardScoreCalc = scoreValue.ToString();
			}

			if (data.currentRank > 0)
			{
				currentRank = data.currentRank.ToString() + "位";
			}
			if (data.currentScore >= 0)
			{
				currentRankScore = data.currentScore.ToString();
			}

			label = data.rankingRewardLabel;
			if( string.IsNullOrEmpty(label) || string.Equals(label,"Ranking Reward" ) )
			{
				label = "最大ダメージ";
			}

			pd.headerData = new HeaderInformation.Data(
				"現在の順位", currentRank,
                label + "  " + currentRankScore + "P",
				"次の報酬", nextRewardRank,
                label + "  " +nextRewardScore + "P",
				"(あと " + nextRewardScoreCalc + "P)");


			// Each limitValue is the lowest rank that a bracket covers, so consecutive limits
			// define the brackets.
			pd.itemData = new ListItem.Data[data.rankRewards[0].rewards.Count];
			for (int i = 0; i < data.rankRewards[0].rewards.Count; i++)
			{
				ListItem.Data item = new ListItem.Data();
				//報酬データ
				var rewardData = data.rankRewards[0].rewards[i];
				List<MasterRewardData> reward_list = GameSystem.instance.master_data_service.masterRewards[rewardData.rewardId];

				item.rewardItems = CreateRewardItemData(reward_list);

				//-- ここからランキングの報酬の位置データの作成 
				var rankText = string.Empty;

				//自分の順位をまず取得
				var nowRank = data.currentRank;
				var min = 1;
				if( i != 0 )
				{
					// A bracket starts one rank after the previous one ends. Limits 1, 3, 10 and
					// 10000 give 1, 2 to 3, 4 to 10 and 11 to 10000.
					min = data.rankRewards[0].rewards[ i - 1 ].limitValue + 1;
				}
				var max = rewardData.limitValue;

				//5桁以上の場合は改行を入れる
				if( min.ToString().Length >= 5 || max.ToString().Length >= 5 )
				{
					rankText = "\n";
				}

				//順位計算
				if( min != max )
				{
					item.label = min.ToString() + "～" + rankText + max.ToString() + "位";
				}
				else
				{
					item.label = min.ToString() + "位";
				}

				//自分の順位帯にいます
				if( min <= nowRank &&
				   max >= nowRank )
				{
					item.nowIconName = "duel_own";
					item.nowLabel = true;
				}


				pd.itemData[i] = item;
			}

			return pd;
		}

		/// <summary>
		/// Returns null for a null list; otherwise builds one entry per master reward, in order,
		/// with a display name taken from master data.
		/// </summary>
		private ListItem.Data.RewardItem[] CreateRewardItemData(List<MasterRewardData> rewardList)
		{
			if (rewardList == null)
			{
				return null;
			}

			ListItem.Data.RewardItem[] rewardItemList = new ListItem.Data.RewardItem[rewardList.Count];
			for (int i = 0; i < rewardList.Count; i++)
			{
				var masterData = rewardList[i];

				ListItem.Data.RewardItem rewardItem = new ListItem.Data.RewardItem();
				rewardItem.data = masterData;
				string itemLabel = string.Empty;
				// Type 1 is looked up among weapons and type 2 among costumes; any other type uses
				// the item table.
				if (masterData.type == 1)
				{
					// 武器
					MasterCharacterWeaponsData weaponData = GameSystem.instance.master_data_service.masterCharacterWeapons[masterData.itemId];
					if (weaponData != null)
					{
						itemLabel = weaponData.weaponName;
					}
				}
				else if (masterData.type == 2)
				{
					// コスチューム
					MasterCharacterCostumeData costumeData = GameSystem.instance.master_data_service.masterCharacterCostumes[masterData.itemId];
					if (costumeData != null)
					{
						itemLabel = costumeData.costumeName;
					}
				}
				else
				{
					// The item table key joins item id and type: item 30 of type 5 becomes 30_5.
					MasterItemData itemData = GameSystem.instance.master_data_service.masterItems[masterData.itemId.ToString() + "_" + masterData.type.ToString()];
					if (itemData != null)
					{
						itemLabel = itemData.itemName;
					}
				}

				// The name stays empty when the lookup returns null.
				rewardItem.name = itemLabel;
				rewardItemList[i] = rewardItem;
			}

			return rewardItemList;
		}

		private void TabSetting()
		{
			for (int i = 0; i < pageData.Length; ++i)
			{
				PageData data = pageData[i];

				// A copy per iteration is needed because a C# for-loop variable is shared across
				// iterations, so a closure capturing i would see pageData.Length for every tab.
				int pageIndex = i;

                // Entries are appended to the tab controller's list, so it should not already hold
                // tabs from an earlier call.
                tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string, Action>(data.tabLabel, () =>
                {
                    //同じボタンを複数回押されたときはSEを鳴らさない。
                    if (currentPage != pageIndex)
                    {
                        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                    }
                    ChangePage(pageIndex);
                }));
			}

			tab_ctrl.CreateTab(TabController.TabType.Vertical, 10);
		}

		private void ChangePage(int index)
		{
			// Reselecting the current page does nothing.
			if (currentPage != index)
			{
				currentPage = index;
				PageData data = pageData[index];

				headerInformation.Set(data.headerData);
				grid.scroll_view.ResetPosition();
				// A page with no item rows, like the ranking reward page, shows the rank group
				// control; every other page hides it.
				if( data.itemData == null )
				{
					//ランキング報酬時にチェックが入る
					if( rankGroupCtrl != null )
					{
						rankGroupCtrl.setEnable( true );
					}
				}
				else
				{
					if( rankGroupCtrl != null )
					{
						rankGroupCtrl.setEnable( false );
					}
				}

                // The grid already holds gridData, so replacing its data and refreshing is enough
                // to swap rows.
                gridData.data = data.itemData;

				gridData.Reflesh();

				grid.ResizeDimensions();
				// Reset again after resizing, so the scroll position uses the new content bounds.
				grid.scroll_view.ResetPosition();
			}
		}

		private void SetBackButton ()
		{
			// The button and the Android back key share one handler; Reset clears earlier back key
			// events before this one is set.
			EventDelegate.Set (this.backButton.onClick, BackSceneChenge);
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.android_backkey.SetEvent (BackSceneChenge);
		}

		public void BackSceneChenge()
		{
			// The button's enabled flag is a one-shot guard shared by both inputs, so only the
			// first press changes scene.
			if (backButton.enabled)
			{
				//ボタンを連打するとフリーズすることがあるのでSceneChangeの時点でDisableしてしまう
				backButton.enabled = false;

				GameSystem.instance.cri_manager.PlaySE("common_se", "select");

				// Returns to the scene and parameter saved in the RankingParam given to SetData.
				GameSystem.instance.scene_manager.NextScene(rankingParamData.previousScene, null, rankingParamData.previousSceneParam);
			}
		}

		private void OnDestroy()
		{
			// Releases every texture loaded for the background and the treasure box rows.
			textureLoader.UnloadAllCache();
		}
	}
}
