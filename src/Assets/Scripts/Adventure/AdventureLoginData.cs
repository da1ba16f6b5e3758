/*
 * Builds one page of a login bonus card. For each day on the page it creates a LoginItem cell,
 * lays it out from the bonus data, adds an item icon picked by the reward type, and keeps the cell
 * for the current login day so StanpAction can animate its stamp. A page holds at most 14 days,
 * and a following sheet offsets every index by 14. In total-login mode the page holds one cell for
 * the entry whose day equals loginDay.
 */
using System.Collections.Generic;
using Master;
using UnityEngine;
using static WebClient.API.titleHomeRespons.Loginbonus;

public class AdventureLoginData : MonoBehaviour {

    /// <summary>
    /// Days per sheet. With maxEventDay 20 and isNextSheet true, the loop runs 6 times, reads
    /// _data[14..19] and labels the cells days 15 to 20.
    /// </summary>
    private const int MAXDAY = 14;

    [SerializeField]
    private GameObject loginItemList;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private GameObject itemIconPrefab;

    [SerializeField]
    private GameObject loginPrefab;

    /// <summary>
    /// StanpAction animates this cell. It is only set when a cell matches loginDay or when total
    /// mode is on, so StanpAction needs one of these to have happened.
    /// </summary>
    private LoginItem todayLoginItem;

    public void SetLoginTitle(string title)
    {
        titleLabel.text = title;
    }

    public void SheetSet(int loginDay, int maxEventDay, bool isNextSheet, bool isTotalLoginBonus, List<LoginBonusData> _data)
    {
        int itemIndex = 0;
        if (isNextSheet){
            maxEventDay -= MAXDAY;
            itemIndex = MAXDAY;
        }
        Vector3 itemScale = new Vector3(0.7f, 0.7f, 0.7f);

        if (isTotalLoginBonus) {
            maxEventDay = 1;
        }

        LoginBonusData data = null;

        if (isTotalLoginBonus) {
            // Find returns null when no entry has day == loginDay, so in total mode _data must
            // hold an entry for loginDay before the reward lookup below.
            data = _data.Find(x => x.day == loginDay);
        }
        for (int i = 0; i < maxEventDay; ++i)
        {
            List<MasterRewardData> item = new List<MasterRewardData>();

            if (isTotalLoginBonus) {
                item = GameSystem.instance.master_data_service.masterRewards[data.rewardId];
            } else {
                item = GameSystem.instance.master_data_service.masterRewards[_data[i + itemIndex].rewardId];
            }
            
            GameObject SetPrefab = GameObject.Instantiate(loginPrefab);
            SetPrefab.transform.SetParent(loginItemList.transform);
            int day = i + itemIndex + 1;

            if (isTotalLoginBonus) {
                day = loginDay;
            }

            // A cell shows as already stamped when i + 1 < loginDay. With loginDay 3, the cells at
            // i 0 and 1 are stamped. Pick-up, scale and position always come from _data[i +
            // itemIndex], in total mode too, where i is 0.
            SetPrefab.GetComponent<LoginItem>().SetData(day, item[0].cnt, _data[i + itemIndex].pickUp, (i + 1 < loginDay), isTotalLoginBonus);

            SetPrefab.transform.localScale = new Vector3((float)_data[i + itemIndex].scale, (float)_data[i + itemIndex].scale);
            SetPrefab.transform.localPosition = new Vector3((float)_data[i + itemIndex].posX, (float)_data[i + itemIndex].posY, 0);

            if (i + 1 == loginDay)
            {
                todayLoginItem = SetPrefab.GetComponent<LoginItem>();
            }

            // In total mode the single cell becomes today's cell even when loginDay is not 1.
            if (todayLoginItem == null) {
                if (isTotalLoginBonus) {
                    todayLoginItem = SetPrefab.GetComponent<LoginItem>();
                }
            }
            
            GameObject prefab = GameObject.Instantiate(itemIconPrefab);
            prefab.transform.SetParent(SetPrefab.transform);
            // The icon sits 24 units below the cell's centre at 0.7 scale, and its shadow is
            // switched off.
            prefab.transform.localPosition = new Vector3(0, -24, 0);
            prefab.transform.localScale = itemScale;
            Common.ItemIcon icon = prefab.GetComponent<Common.ItemIcon>();
            icon.setShadow(false);

            // Sprite change
            SetItemIconImage(icon, item[0].type, item[0].itemId);
        }
    }

    /// <summary>
    /// Type 1 (weapon) and type 2 (costume) read the owning character and rarity from master data.
    /// Any other type id is cast straight to ItemCategory, so those ids must match the enum values.
    /// </summary>
    private void SetItemIconImage(Common.ItemIcon icon, int typeID, int itemId)
    {
        if (typeID == 1)
        {
            // 武器
            var data = GameSystem.instance.master_data_service.masterCharacterWeapons[itemId];
            icon.chanageIcon(
                Common.ItemIcon.ItemCategory.Weapon,
                itemId,
                0,
                0,
                data.characterId,
                data.rarity);
        }
        else if (typeID == 2)
        {
            // 衣装
            var data = GameSystem.instance.master_data_service.masterCharacterCostumes[itemId];
            icon.chanageIcon(
                Common.ItemIcon.ItemCategory.Costume,
                itemId,
                0,
                0,
                data.characterId,
                data.rarity);
        }
        else
        {
            icon.chanageIcon((Common.ItemIcon.ItemCategory)typeID, itemId);
        }
    }

    /// <summary>
    /// Forwards to today's cell, which SheetSet must have set.
    /// </summary>
    public void StanpAction(int LoginDay, float time, System.Action endMove, bool isTotal)
    {
        todayLoginItem.StanpAction(LoginDay, time, endMove, isTotal);
    }
}
