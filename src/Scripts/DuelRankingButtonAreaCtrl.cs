/*
 * Builds one ranking page button per page from a pool, lays them out in a grid, and keeps the left
 * and right scroll arrows in step with the button at the top of the view. The first button starts
 * selected, and SelectButtonSettingChange moves the selection to a 1-based page index. Awake must
 * run first, since it creates the pool and hooks OnTop to TopOnChild.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.API;
using PathologicalGames;
using System;

public class DuelRankingButtonAreaCtrl: MonoBehaviour
{
    private Action<int> button_click;
    private SpawnPool spawn_pool;
    [SerializeField]
    private GameObject right_arrow;
    [SerializeField]
    private GameObject left_arrow;
    [SerializeField]
    private GameObject pool_obj;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private TopOnChild top_on_child;
    private List<DuelRankingButton> button_list = new List<DuelRankingButton>();

    public void Initialize(duelRankingRespons in_data,Action<int> button_click)
    {
        // The callback is stored before spawning because each button receives it in Setting.
        this.button_click = button_click;
        for (int i = 0; i < in_data.maxPageCount; i++)
        {
            Spawn(i + 1, 100);  //1ページの表示件数は100件で固定
        }
        grid.repositionNow = true;
        grid.Reposition();
        // Five or fewer buttons need no arrows; otherwise the view starts at the first page, so
        // only the right arrow shows.
        if (button_list.Count <= 5)
        {
            right_arrow.SetActive(false);
            left_arrow.SetActive(false);
        }
        else
        {
            right_arrow.SetActive(true);
            left_arrow.SetActive(false);
        }
        if (button_list.Count > 0)
            button_list[0].ButtonEnabled(false);
    }
    public void SelectButtonSettingChange(int index)
    {
        // An index past the last button changes nothing. Otherwise only button_list[index - 1] is
        // disabled, e.g. index 3 disables button_list[2].
        if (button_list.Count < index)
            return;
        for(int i = 0; i < button_list.Count; i++)
        {
            button_list[i].ButtonEnabled(i + 1 != index);
        }
    }
    private void Spawn(int index, int Capacity)
    {
        Transform obj = spawn_pool.Spawn(pool_obj.name);
        obj.parent = grid.transform;
        obj.localScale = Vector3.one;
        DuelRankingButton button = obj.GetComponent<DuelRankingButton>();
        button.Setting(index, Capacity, button_click);
        button_list.Add(button);
    }

    private void OnTop(GameObject top)
    {
        DuelRankingButton d_button = top.GetComponent<DuelRankingButton>();
        if (d_button == null)
        {
            return;
        }
        // With 8 buttons: a top index of 1 shows only the right arrow, an index of 4 or more
        // (above 8 - 5) shows only the left arrow, and 2 or 3 show both.
        if (button_list.Count <= 5)
        {
            right_arrow.SetActive(false);
            left_arrow.SetActive(false);
        }
        else if (d_button.index <= 1)
        {
            right_arrow.SetActive(true);
            left_arrow.SetActive(false);
        }
        else if (d_button.index > button_list.Count - 5)
        {
            right_arrow.SetActive(false);
            left_arrow.SetActive(true);
        }
        else
        {
            right_arrow.SetActive(true);
            left_arrow.SetActive(true);
        }
    }
    private void Awake()
    {
        spawn_pool = PoolManager.Pools.Create(pool_obj.name);
        spawn_pool.CreatePrefabPool(new PrefabPool(pool_obj.transform));
        top_on_child.onTop = OnTop;
    }
}
