/*
 * Sets up the long-press preview for a gacha lineup entry. LongTapAction turns master weapon or
 * costume data into a level-1 preview record and registers a hold handler on the object's LongTap
 * component. On hold, OnHoldPress instantiates the description window under popupBase, the record
 * is handed to it and the Android back key is redirected to close it. WindowDestroy hands the back
 * key back to the endAction given to LongTapAction and destroys the window.
 */
using UnityEngine;
using System;

public class GachaCellData : MonoBehaviour
{
    [SerializeField]
    private GameObject _DiscriptionWindow;       //説明ウィンドウ

    [SerializeField]
    GameObject popupBase;

    private GameObject _Window;
    public bool isNewFlg; //True　ならNEW Icon ON
    /// <summary>
    /// Back-key action restored when the preview window closes.
    /// </summary>
    Action end;

    //WereableData
    public MasterCharacterWeaponsData weaponeData = new MasterCharacterWeaponsData();
    public MasterCharacterCostumeData costumeData = new MasterCharacterCostumeData();


    /// <summary>
    /// Both data fields start as new instances, so both flags read true until LongTapAction
    /// replaces the fields with its arguments, which may be null.
    /// </summary>
    public bool WeaponeFlg
    {
        get
        {
            return weaponeData != null;
        }
    }

    public bool CostumeFlg
    {
        get
        {
            return costumeData != null;
        }
    }

    public void LongTapAction(Action endAction, MasterCharacterWeaponsData weapone = null, MasterCharacterCostumeData costume = null)
    {
        end = endAction;
        weaponeData = weapone;
        costumeData = costume;

        // Weapon data takes priority; when both are passed, only the weapon preview is set up.
        if (weapone != null)
        {
            var _listData = new TrainingSelect_Present.PresentGridTop.WeaponListData();
            TrainingSelect_Present.PresentGridTop.WeaponListData data = new TrainingSelect_Present.PresentGridTop.WeaponListData();
            data.weaponData = new WebClient.Struct.WeaponData();
            data.Id = weapone.weaponId + "_1";
            data.weaponData.weaponId = weapone.weaponId;
            // The preview shows the item in its base state: level 1 of 20, no evolution, and an
            // evolution cap equal to the master rarity.
            data.weaponData.evolution = 0;
            data.weaponData.evolutionMax = weapone.rarity;
            data.weaponData.weaponLevel = 1;
            data.weaponData.weaponMaxLv = 20;
            data.weaponData.skillLvUpId1 = -100;
            data.weaponData.skillLvUpId2 = -100;
            _listData.weaponData = data.weaponData;
            _listData.Id = weapone.weaponId + "_1";
            _listData.flag = false;

            // The hold handler captures _listData, so every later hold shows the data given to
            // this call.
            gameObject.GetComponent<LongTap>().SetActionHoldPress(() =>
            {
                OnHoldPress();
                var l_window = _Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>();
                l_window.WeaponData = _listData.weaponData;

                // 情報ウィンドウが表示中にAndroid戻るキーを押した際の対応
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(() => {
                    GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                    // The back key plays the select sound and closes through the window's
                    // OnClickEnd, whose callback then runs WindowDestroy.
                    l_window.OnClickEnd(() => {
                        WindowDestroy();
                    });
                });
                // WindowDestroy is also the close callback, so both ways out restore the back key.
                l_window.Show(Common.ItemIcon.ItemCategory.Weapon, () => { WindowDestroy(); }, true, true);
            });

        }
        else if (costume != null)
        {
            var _listData = new TrainingSelect_Present.PresentGridTop.CostumeListData();
            var data = new TrainingSelect_Present.PresentGridTop.CostumeListData();
            data.costumeData = new WebClient.Struct.CostumeData();
            data.Id = costume.costumeId + "_2";
            data.costumeData.costumeId = costume.costumeId;
            data.costumeData.costumeLevel = 1;
            data.costumeData.costumeMaxLv = 20;
            data.costumeData.skillLvUpId1 = -100;
            data.costumeData.skillLvUpId2 = -100;
            _listData.costumeData = data.costumeData;
            _listData.Id = costume.costumeId + "_2";
            _listData.flag = false;

            gameObject.GetComponent<LongTap>().SetActionHoldPress(() =>
            {
                OnHoldPress();
                var l_window = _Window.GetComponent<TrainingSelect_Common.DiscriptionWindow>();
                Debug.Log(l_window == null);
                l_window.CostumeData = _listData.costumeData;

                // 情報ウィンドウが表示中にAndroid戻るキーを押した際の対応
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(() => {
                    GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                    l_window.OnClickEnd(() => {
                        WindowDestroy();
                    });
                });
                l_window.Show(Common.ItemIcon.ItemCategory.Costume, () => { WindowDestroy(); }, true, true);
            });
        }
        else
        {
            Debug.LogError("ItemData NULL");
        }
    }

    void WindowDestroy()
    {
        // Reset comes before SetEvent so the preview's back-key handler is replaced by end.
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.android_backkey.SetEvent(end);
        if (_Window != null)
        {
            Destroy(_Window);
        }
    }

    public void OnHoldPress()
    {
        // Each call creates a new window and _Window keeps only the latest; position and scale are
        // reset after reparenting so the window sits centred at unit scale under popupBase.
        _Window = Instantiate(_DiscriptionWindow);
        _Window.transform.SetParent(popupBase.transform);
        _Window.transform.localPosition = Vector3.zero;
        _Window.transform.localScale = Vector3.one;
    }
}
