/*
 * Builds the guild ranking screen from a ranking response. Initialize shows the menus, stores the
 * data and calls ViewSetting. ViewSetting creates one cell per guild, ranked guilds first in
 * ascending order and unranked ones (ranking 0) after them. Each cell gets the top score and a
 * flag for the player's own guild. It then fills the header with the count time, the guild's own
 * rank and the points needed to reach the next rank. isCompleate keeps the back button inert until
 * that work is done.
 */
using UnityEngine;
using WebClient.API;
using WebClient.Struct;
using System.Collections.Generic;
using System.Linq;
using System;
using Common;

public class GuildRankingMainCtrl : MonoBehaviour
{
    [SerializeField]
    private Common.MenuUIBase[] menu_base;
    [SerializeField]
    private UILabel information_label;
    [SerializeField]
    private UILabel current_rank_label;
    [SerializeField]
    private UILabel next_rank_label;
    [SerializeField]
    private UILabel point_label;
    [SerializeField]
    private UIScrollView scroll;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GuildRankingCell cell_prefab;
    [SerializeField]
    private GameObject top_rank_label;
    [SerializeField]
    private GameObject next_rank_title;

    //取得したデータ
    private gvgGuildRankingRespons guild_data;
    private bool isCompleate;

    /// <summary>
    /// もどるボタン
    /// </summary>
    public void OnBackButton()
    {
        // Ignored until ViewSetting has finished; after that it clears the deck selection and
        // returns to DuelTop.
        if (!isCompleate)
            return;
        GameSystem.instance.android_backkey.Reset();
        DuelDataManager.Instance.ResetSelectDeckNumbaer();
        GameSystem.instance.cri_manager.PlaySE(cri_info.se.common_se.ToString(), "cancel");
        GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop, null);
    }

    public void Initialize(gvgGuildRankingRespons in_data)
    {
        foreach (var _menu in menu_base)
        {
            _menu.showUI(null);
        }

        guild_data = in_data;

        ViewSetting();
    }

    private void ViewSetting()
    {
        // Ranking 0 marks guilds without a rank. They are split off so they can be appended after
        // the sorted ranked guilds.
        List<GuildList> rank_zero_datas = guild_data.gvgData.guildList.Where(g => g.ranking == 0).ToList();
        List<GuildList> all_datas = guild_data.gvgData.guildList.Where(g => g.ranking != 0).OrderBy(g => g.ranking).ToList();
        // The top score is the best-ranked guild whose score string is not "0". For ranks 1 "0"
        // and 2 "1500", that gives "1500"; with no such guild it stays "0".
        var top_score_data = all_datas.Where(g => g.score != "0").ToList();
        string top_score = top_score_data.Count > 0 ? top_score_data.First().score : "0";

        foreach(var data in all_datas)
        {
            var myCell = GameObject.Instantiate(cell_prefab);
            myCell.transform.SetParent(grid.transform);
            myCell.transform.localScale = Vector3.one;
            myCell.Initialize(data, top_score, data.guildId == guild_data.gvgData.guildId);
        }
        if(rank_zero_datas != null)
        {
            foreach (var data in rank_zero_datas)
            {
                var myCell = GameObject.Instantiate(cell_prefab);
                myCell.transform.SetParent(grid.transform);
                myCell.transform.localScale = Vector3.one;
                myCell.Initialize(data, top_score, data.guildId == guild_data.gvgData.guildId);
            }
        }
        // The grid is repositioned only after every cell is parented, and the scroll view is reset
        // to match.
        scroll.ResetPosition();
        grid.repositionNow = true;
        grid.Reposition();

        // Everything below requires the player's own guild to be in guildList.
        GuildList my_guild = guild_data.gvgData.guildList.Find(g => g.guildId == guild_data.gvgData.guildId);

        if (string.IsNullOrEmpty(guild_data.countTime))
        {
            information_label.text = "※未集計です。";
        }
        else
        {
            // countTime is parsed with DateTime.Parse under the current culture and reformatted
            // for display.
            DateTime _window_date = System.DateTime.Parse(guild_data.countTime);
            information_label.text = string.Format("※{0}時点の集計", _window_date.ToString("yyyy年MM月dd日 HH:mm"));
        }
        current_rank_label.text = my_guild.ranking + "位";

        // There are three cases. Ranking 0 shows dashes everywhere. Ranking 1 shows the top-rank
        // label instead of a next rank. Any other rank shows the gap to the guild directly above.
        if (my_guild.ranking == 0)
        {
            next_rank_title.SetActive(true);
            next_rank_label.gameObject.SetActive(true);
            top_rank_label.SetActive(false);
            point_label.text = "(あと -P)";
            next_rank_label.text = "-位";
            current_rank_label.text = "-位";
            // イベント参加中はランキングの更新が0であっても正しい
        }
        else if(my_guild.ranking <= 1)
        {
            point_label.text = "(あと -P)";
            next_rank_title.SetActive(false);
            next_rank_label.gameObject.SetActive(false);
            top_rank_label.SetActive(true);
        }
        else
        {
            top_rank_label.SetActive(false);
            next_rank_title.SetActive(true);
            next_rank_label.gameObject.SetActive(true);
            // 繰り上げられているランキングで、且つ自分のランキングより上の物を抽出
            int next_rank = guild_data.gvgData.guildList.Where(g => g.ranking < my_guild.ranking).Max(g => g.ranking);
            // With several guilds sharing that ranking, Find returns the first in list order.
            GuildList next_rank_guild = guild_data.gvgData.guildList.Find(g => g.ranking == next_rank);
            if (next_rank_guild == null)
            {
                Debug.LogError("not find next ranker");
                point_label.text = "(あと -P)";
                next_rank_label.text = "-位";
            }
            else
            {
                next_rank_label.text = next_rank_guild.ranking + "位";
                // Scores are strings parsed as long. For example, 12000 against 9500 shows "(あと
                // 2500P)"; if either value fails to parse, the label shows a dash.
                long next_score = 0, my_score = 0;
                if (long.TryParse(next_rank_guild.score, out next_score))
                {
                    if (long.TryParse(my_guild.score, out my_score))
                    {
                        point_label.text = "(あと " + (next_score - my_score).ToString() + "P)";
                    }
                    else
                    {
                        point_label.text = "(あと -P)";
                        Debug.LogError("not parase current point: " + my_guild.score);
                    }
                }
                else
                {
                    point_label.text = "(あと -P)";
                    Debug.LogError("not parase top point: " + next_rank_guild.score);
                }
            }
            
        }

        // Set last so the back button works only after the whole view is built.
        isCompleate = true;
    }

    private void Awake()
    {
        isCompleate = false;
    }

}
