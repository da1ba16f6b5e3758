/*
 * Drives the gacha scene's frame. On enable it shows the shared menu UI and, during the tutorial,
 * blocks the buttons. Once the list data arrives it passes that data to GachaBase along with
 * BackScene as the exit callback. BackScene returns to the previous scene with its
 * DuelFestaSettingParameter when one exists and otherwise to HomeMenu, and DataReset frees memory
 * during the transition. Legal popups open one at a time, and closing one rebinds the Android back
 * key to BackScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaManager : MonoBehaviour
{
    [SerializeField]
    UIButton button;
    [SerializeField]
    UIButton closingButton;
    [SerializeField]
    UIButton commerceButton;
    [SerializeField]
    GachaBase gachaBase;
    [SerializeField]
    Common.MenuUIBase topUI;
    [SerializeField]
    Common.MenuUIBase topButtonUI;
    [SerializeField]
    Common.MenuUIBase leftUI;
    [SerializeField]
    UIButton shopButton;
    [SerializeField]
    UIButton probabilityButton;
    [SerializeField]
    GameObject tutorialIcon;
    [SerializeField]
    GameObject popupPrefab;

    bool isBack;
    public bool isBackFlg
    {
        get { return isBack; }
    }

    GameObject popup;

    void OnEnable()
    {
        GameSystem.instance.loading_indicator.SetActive(true);

        // Tutorial: the colliders are turned off so none of the five buttons can be tapped, and
        // the tutorial icon is shown.
        if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
        {
            button.GetComponent<BoxCollider>().enabled = false;
            closingButton.GetComponent<BoxCollider>().enabled = false;
            commerceButton.GetComponent<BoxCollider>().enabled = false;
            shopButton.GetComponent<BoxCollider>().enabled = false;
            probabilityButton.GetComponent<BoxCollider>().enabled = false;
            tutorialIcon.SetActive(true);
        }

        // When the scene is entered from anywhere other than HomeMenu, the main button is shown as
        // a back button.
        if (GameSystem.instance.scene_manager.previous != SceneName.HomeMenu)
        {
            button.GetComponent<UISprite>().spriteName = "common_button_back";
        }

        topUI.showUI();
        leftUI.showUI();
        topButtonUI.showUI();
    }
    
    public IEnumerator GachaCommunication(GachaAPIData.Gacha_Data_List gachaAPI)
    {
        Debug.Log("通信終わり");
        StartCoroutine(gachaBase.GachaDrawSetting(gachaAPI, BackScene));
        yield break;
    }
    public void BackScene()
    {
        // Marks the exit as started and disables the button before leaving; isBackFlg exposes the
        // flag.
        button.enabled = false;
        isBack = true;
        gachaBase.BackAction();
        gachaBase.CrearTexture();
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        if (GameSystem.instance.scene_manager.previous != SceneName.HomeMenu && GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>() != null)
        {
            GameSystem.instance.scene_manager.NextScene(GameSystem.instance.scene_manager.previous, DataReset, GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>());
        }
        else
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, DataReset);
        }
    }
    /// <summary>
    /// Runs as the NextScene callback: unloads assets that are no longer referenced and forces
    /// garbage collection twice.
    /// </summary>
    private void DataReset()
    {
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.Collect();
    }

    public void PushFundSettlementMethod()
    {
	    GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        CreatePopup(1);
    }

    public void PushTermsService()
    {
	    GameSystem.instance.cri_manager.PlaySE("common_se", "select");

        CreatePopup(0);
    }

    private void CreatePopup(int ID)
    {
        // Only one legal popup at a time; the reference stays set until PopupClear, passed to
        // SetLegal as its callback, clears it.
        if (popup != null)
            return;

        var pop = GameObject.Instantiate(popupPrefab).GetComponent<LegalPopup>();
        pop.transform.SetParent(transform);
        pop.transform.localPosition = Vector3.one;
        pop.transform.localScale = Vector3.one;
        popup = pop.gameObject;
        // ID selects the document: 0 from PushTermsService, 1 from PushFundSettlementMethod.
        pop.SetLegal(ID, PopupClear);
    }

    void PopupClear()
    {
        // Once the popup is gone, the back key leaves the scene again.
        popup = null;
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.android_backkey.SetEvent(() => {
		    GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            BackScene();
        });
    }
}
