/*
 * Popup that compares the player with a chosen opponent before a duel. OnOpen stores both
 * OpponentInfo values and a callback, resets the buttons and fills in stats and weapon icons. For
 * each of the player's weapons, it counts how many opponent weapons that weapon beats or loses to.
 * OK, Cancel and the Android back key record the choice, disable both buttons and close.
 * CloseComplete then hides the popup and reports the enemy id and the choice to the callback.
 */
using System;
using UnityEngine;
using Common;
using WebClient.Struct;

public class OpponentConfirmationPopup : ConfirmationPopup
{
    const int quintette_grid_widht = 100;
    const int double_grid_widht = 200;

    private OpponentInfo enemy;
    private OpponentInfo my;

    private enum AdvantageType
    {
        None,
        Advantage,
        Disadvantage,
    }

    private bool is_select_flg;

    /// <summary>
    /// Called from CloseComplete and cleared right after, so one OnOpen produces one report.
    /// </summary>
    private Action<int, bool> on_end;
    [SerializeField]
    private UIButton ok_button;
    [SerializeField]
    private UIButton cancel_button;
    [SerializeField]
    private UILabel enemy_attack;
    [SerializeField]
    private UILabel enemy_defence;
    [SerializeField]
    private DuelCharaIconAreaCtrl enemy_icon_area;
    [SerializeField]
    private UILabel my_attack;
    [SerializeField]
    private UILabel my_defence;
    [SerializeField]
    private DuelCharaIconAreaCtrl my_icon_area;
    [SerializeField]
    private UILabel[] advantage_label;    // 0:剣/有利 1:魔法/有利 2:体術/有利
    [SerializeField]
    private UILabel[] disadvantage_label; // 0:剣/不利 1:魔法/不利 2:体術/不利

    public void OnOpen(OpponentInfo my_player, OpponentInfo enemy, Action<int, bool> on_end)
    {
        my = my_player;
        this.enemy = enemy;
        this.on_end = on_end;
        gameObject.SetActive(true);
        InitSetting();
        ViewSetting();
        Open();
    }

    protected override void OpenComplete()
    {
        // The back key is bound only once the open animation has completed, and it acts as Cancel.
        GameSystem.instance.android_backkey.SetEvent(OnCancelButton);
    }

    protected override void CloseComplete()
    {
        base.CloseComplete();
        gameObject.SetActive(false);
        if (on_end != null)
            on_end(enemy.id, is_select_flg);
        on_end = null;
    }

    public void OnCancelButton()
    {
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.cri_manager.PlaySE(cri_info.se.common_se.ToString(), "select");
        // Both buttons are disabled so only the first choice reaches Close.
        cancel_button.isEnabled = false;
        ok_button.isEnabled = false;
        is_select_flg = false;
        Close();
    }

    public void OnOkButton()
    {
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.cri_manager.PlaySE(cri_info.se.common_se.ToString(), "select");
        cancel_button.isEnabled = false;
        ok_button.isEnabled = false;
        is_select_flg = true;
        Close();
    }

    /// <summary>
    /// The choice is reset to false so a close without OK reports a cancel.
    /// </summary>
    private void InitSetting()
    {
        is_select_flg = false;
        ok_button.isEnabled = true;
        cancel_button.isEnabled = true;
        GameSystem.instance.android_backkey.Reset();
    }

    private void ViewSetting()
    {
        enemy_icon_area.ViewSetting(enemy.weapon_id,(int)Item.Type.EquippedWeapon );
        enemy_attack.text = enemy.attack.ToString();
        enemy_defence.text = enemy.defence.ToString();
        //アイコンの有無なので、相手が見るのと逆で良い。
        my_icon_area.ViewSetting(my.weapon_id,(int)Item.Type.EquippedWeapon );
        // Slot index i also selects the label pair. A slot holding 0 is skipped, leaving those
        // labels as they were from the previous open.
        for (int i = 0; i < my.weapon_id.Length; i++)
        {
            if (my.weapon_id[i] ==0)
                continue;
            AdvantageCountSet(i);
        }
        my_attack.text = my.attack.ToString();
        my_defence.text = my.defence.ToString();
    }

    private void AdvantageCountSet(int loop_num)
    {
        var myWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons[my.weapon_id[loop_num]];
        int advantage_num = 0;
        int disadvantage_num = 0;
        for (int i = 0; i < enemy.weapon_id.Length; i++)
        {
            if (enemy.weapon_id[i] == 0)
                continue;
            MasterCharacterWeaponsData enemyWeapon = GameSystem.instance.master_data_service.masterCharacterWeapons[enemy.weapon_id[i]];
            if (enemyWeapon == null)
                continue;
            // Counts wins and losses against each non-empty enemy weapon found in master data. For
            // example, my type 0 against enemy types {1,1,2} gives 2 advantages and 1
            // disadvantage.
            if (AdvantageCheck(myWeapon, enemyWeapon) == AdvantageType.Advantage)
                ++advantage_num;
            else if (AdvantageCheck(myWeapon, enemyWeapon) == AdvantageType.Disadvantage)
                ++disadvantage_num;
        }
        advantage_label[loop_num].text = advantage_num.ToString();
        disadvantage_label[loop_num].text = disadvantage_num.ToString();
    }

    /// <summary>
    /// The matchup is cyclic: type 0 beats 1, 1 beats 2 and 2 beats 0. Equal types and unknown
    /// enemy types give None, and any player type other than 0 or 1 is handled like 2.
    /// </summary>
    private AdvantageType AdvantageCheck(MasterCharacterWeaponsData my_weapon, MasterCharacterWeaponsData enemy_weapon)
    {
        if (my_weapon.weaponType == 0)
        {
            switch (enemy_weapon.weaponType)
            {
                case 0:
                    return AdvantageType.None;
                case 1:
                    return AdvantageType.Advantage;
                case 2:
                    return AdvantageType.Disadvantage;
                default:
                    return AdvantageType.None;
            }
        }
        else if (my_weapon.weaponType == 1)
        {
            switch (enemy_weapon.weaponType)
            {
                case 0:
                    return AdvantageType.Disadvantage;
                case 1:
                    return AdvantageType.None;
                case 2:
                    return AdvantageType.Advantage;
                default:
                    return AdvantageType.None;
            }
        }
        else
        {
            switch (enemy_weapon.weaponType)
            {
                case 0:
                    return AdvantageType.Advantage;
                case 1:
                    return AdvantageType.Disadvantage;
                case 2:
                    return AdvantageType.None;
                default:
                    return AdvantageType.None;
            }
        }
    }
}
