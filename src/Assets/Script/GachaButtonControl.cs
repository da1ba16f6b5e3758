/*
 * Builds the gacha screen's vertical tab bar with a costume tab, a weapon tab or both, and shows
 * one of two panel pairs (a base and a bar) to match the selected tab. ButtonSetting decides which
 * tabs exist and at which index, then TabDefaultSetting picks the tab to open. It falls back to
 * the first tab when nothing was chosen yet or the chosen kind is no longer offered. Tab callbacks
 * call PushCostume or PushWeapone, which hide both pairs and then show one. currentDrawType
 * carries the selection from one rebuild to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaButtonControl : MonoBehaviour
{
    [SerializeField]
    private GameObject costumesBase;
    [SerializeField]
    private GameObject weaponeBase;
    [SerializeField]
    private GameObject costumesBar;
    [SerializeField]
    private GameObject weaponeBar;

    [SerializeField]
    private TabController tab_ctrl;

    bool isWeaponDrawFlg;
    bool isCostumesDrawFlg;

    /// <summary>
    /// Tab positions set by ButtonSetting; an index stays 0 when its tab is not added.
    /// </summary>
    int weaponeIndex;
    int costumesIndex;

    /// <summary>
    /// Remembered across ButtonSetting calls and NONE until a tab is first chosen; the Push methods
    /// return early when it already matches their kind.
    /// </summary>
    DrawType currentDrawType;

    enum DrawType
    {
        NONE,
        COSTUME,
        WEAPONE
    }

    public IEnumerator ButtonSetting(bool isweapone, bool isCostumes)
    {
        isWeaponDrawFlg = isweapone;
        isCostumesDrawFlg = isCostumes;

        // Costume is added before weapon, so with both enabled costume gets index 0 and weapon
        // index 1; with only weapons enabled, weapon gets index 0.
        int tabIndex = 0;

        if (isCostumes)
        {
            costumesIndex = tabIndex;
            tabIndex++;
            tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string, System.Action>("衣装", () =>  { PushCostume(); }));
        }

        if (isweapone)
        {
            weaponeIndex = tabIndex;
            tabIndex++;
            tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string, System.Action>("武装", () => { PushWeapone(); }));
        }

        tab_ctrl.CreateTab(TabController.TabType.Vertical,10);
        // The tabs must exist before TabDefaultSetting asks the controller to open one.
        TabDefaultSetting();
        yield break;
    }

    public void TabDefaultSetting()
    {
        // In the tutorial the costume tab is forced open and tab switching is disabled, whatever
        // was selected before.
        if(GameSystem.instance.user_parameter_.user_data_.isTutorial())
        {
            tab_ctrl.InitializeOpenTab(costumesIndex);
            tab_ctrl.EnableTabs(false);
            return;
        }

        if (currentDrawType == DrawType.NONE)
        {
            FirstTabSet();
            tab_ctrl.InitializeOpenTab(0);
            return;
        }

        // The remembered kind may be switched off by the new flags, e.g. COSTUME was selected but
        // isCostumes is now false, so the first tab is used instead.
        if (!ListCheck(currentDrawType))
        {
            FirstTabSet();
            tab_ctrl.InitializeOpenTab(0);
            return;
        }

        tab_ctrl.InitializeOpenTab(currentDrawType == DrawType.COSTUME ? costumesIndex : weaponeIndex);
    }

    private void FirstTabSet()
    {
        // Records which kind sits at index 0; costume is checked first because it is always the
        // first tab when it exists.
        if (isCostumesDrawFlg && costumesIndex == 0)
        {
            currentDrawType = DrawType.COSTUME;
            PushCostume();
        }
        else if (weaponeIndex == 0)
        {
            currentDrawType = DrawType.WEAPONE;
            PushWeapone();
        }
    }

    private bool ListCheck(DrawType type)
    {
        if (type == DrawType.COSTUME)
        {
            return isCostumesDrawFlg;
        }
        if (type == DrawType.WEAPONE)
        {
            return isWeaponDrawFlg;
        }

        return false;
    }

    public void TabReset()
    {
        tab_ctrl.Release();
    }

    IEnumerator ButtonReset()
    {
        StartCoroutine(LabelReset(costumesBase, costumesBar));
        StartCoroutine(LabelReset(weaponeBase, weaponeBar));
        yield break;
    }

    IEnumerator LabelReset(GameObject baseObject, GameObject bar)
    {
        baseObject.SetActive(false);
        bar.SetActive(false);
        yield break;
    }

    public void PushCostume()
    {
        if (currentDrawType == DrawType.COSTUME)
            return;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        currentDrawType = DrawType.COSTUME;
        // ButtonReset runs up to its first yield at once, and so do the LabelReset coroutines it
        // starts, so both pairs are hidden before the next two lines show the costume pair.
        StartCoroutine(ButtonReset());
        costumesBar.SetActive(true);
        costumesBase.SetActive(true);
    }

    public void PushWeapone()
    {
        if (currentDrawType == DrawType.WEAPONE)
            return;
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        currentDrawType = DrawType.WEAPONE;
        StartCoroutine(ButtonReset());
        weaponeBar.SetActive(true);
        weaponeBase.SetActive(true);
    }
    private void ButtonColorChange(UIButton button, Color col)
    {
        button.defaultColor = col;
        button.hover = col;
        button.pressed = col;
        button.disabledColor = col;
    }
}
