/*
 * Builds a character model under a given parent from asset bundles. A costume's head and body
 * model names select the face, hair, body and animator bundles, which are all requested together,
 * and each result arrives through its own callback. A coroutine waits until all four are loaded or
 * one fails. If none failed, it instantiates the controller prefab and applies the parts and the
 * animator. The completion callback runs in both cases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharaCreateAssistance : MonoBehaviour{

    private GameObject parent;

    private GameObject chara_ctrl;

    private string chara_name = string.Empty;
    private string chara_body_name = string.Empty ;

    /// <summary>
    /// Bundle names are built from these parts: for example, head name hero_00 gives
    /// ch_hero_00_face and ch_hero_00_hair, and body name x gives ch_x_body.
    /// </summary>
    private readonly string asset_chara = "ch_";
    private readonly string asset_face = "_face";
    private readonly string asset_hair = "_hair";
    private readonly string asset_body = "_body";
    private readonly string asset_common_animator = "_common_animator";

    AvatarEquipment avater_face;
    AvatarEquipment avater_hair;
    AvatarEquipment avater_body;

    RuntimeAnimatorController animator_controller;

    bool is_load_hair;
    bool is_load_body;
    bool is_load_face;
    bool is_load_anim;
    bool is_load_failed;

    public void CreateCharacter(int chara_id, int costume_id, GameObject parent, System.Action callback)
    {
        // Looks up the costume entry with costume_id; the head and body model names come from that
        // entry.
        MasterCharacterCostumeData costume = GameSystem.instance.master_data_service.masterCharacterCostumes[costume_id];

        chara_name = costume.modelHead;
        chara_body_name = costume.modelBody;

        this.parent = parent;

        // For chara_id 7 the parent is moved to local y -1.7 before the model is placed under it
        // at local zero.
        if (chara_id == 7)
        {
            Vector3 lcl_pos = this.parent.transform.localPosition;
            lcl_pos.y = -1.7f;
            this.parent.transform.localPosition = lcl_pos;
        }

        Initialize();
        CreateCharacter(callback);
    }

    public void Initialize()
    {
        LoadCharaModelBase();
    }

    /// <summary>
    /// The flags are cleared before the coroutine starts so that results from an earlier load
    /// cannot satisfy the new wait.
    /// </summary>
    public void CreateCharacter(System.Action in_complete)
	{
        is_load_hair = false;
        is_load_body = false;
        is_load_face = false;
        is_load_anim = false;
        is_load_failed = false;

        StartCoroutine(load(in_complete));
    }

    void LoadCharaModelBase()
    {
        if (chara_ctrl == null)
        {
            chara_ctrl = Resources.Load("prefabs/Character/CharacterCtrl", typeof(GameObject)) as GameObject;
        }
    }
    IEnumerator load(System.Action in_complete)
    {
        string l_chara_name = asset_chara + chara_name;
        GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_chara_name + asset_face, LoadFaceAsset);
        GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_chara_name + asset_hair, LoadHairAsset);
        GameSystem.instance.assetbundle_loader.LoadAssetBundle(asset_chara + chara_body_name + asset_body, LoadBodyAsset);
        // Every _00 is removed from the head name, so ch_hero_00 becomes ch_hero and the animator
        // bundle is ch_hero_common_animator.
        l_chara_name = l_chara_name.Replace("_00", string.Empty);
        GameSystem.instance.assetbundle_loader.LoadAssetBundle(l_chara_name + asset_common_animator, LoadAnimatorAsset);

        // Waits one frame at a time until all four parts report success; a single null bundle ends
        // the wait early through is_load_failed.
        while (!is_load_failed && !(
            is_load_body &
            is_load_hair &
            is_load_face &
            is_load_anim
            )) { yield return null; }

        // If a load failed, no model is created, but in_complete still runs one frame later.
        if (!is_load_failed) CreateModel(chara_name);

        yield return null;

        if (in_complete != null) in_complete();
    }

    void LoadFaceAsset(AssetBundle in_asset)
    {
        if (in_asset != null)
        {
            avater_face = LoadAsset(in_asset);

            is_load_face = true;
        }
        else { Debug.LogError(" LoadFaceAsset in in_asset is null "); is_load_failed = true; }
    }

    void LoadHairAsset(AssetBundle in_asset)
    {
        if (in_asset != null)
        {
            avater_hair = LoadAsset(in_asset);

            is_load_hair = true;
        }
        else { Debug.LogError(" LoadHairAsset in in_asset is null "); is_load_failed = true; }
    }

    void LoadBodyAsset(AssetBundle in_asset)
    {
        if (in_asset != null)
        {
            avater_body = LoadAsset(in_asset);

            is_load_body = true;
        }
        else { Debug.LogError(" LoadBodyAsset in in_asset is null "); is_load_failed = true; }
    }

    void LoadAnimatorAsset(AssetBundle in_asset)
    {
        if (in_asset != null)
        {
            var asset_names = in_asset.GetAllAssetNames();

            // The bundle's first asset is taken as the animator controller.
            animator_controller = in_asset.LoadAsset(asset_names[0]) as RuntimeAnimatorController;

            is_load_anim = true;
        }
        else { Debug.LogError(" LoadAnimatorAsset in in_asset is null "); is_load_failed = true; }
    }

    AvatarEquipment LoadAsset(AssetBundle in_asset)
    {
        if (in_asset == null)
        {
            return null;
        }

        var asset_names = in_asset.GetAllAssetNames();

        // A null or empty bundle gives a null part instead of an exception, and the calling
        // callback still sets its loaded flag.
        if (asset_names == null || asset_names.Length <= 0)
        {
            Debug.LogError("Get asset_name Error");
            return null;
        }

        return in_asset.LoadAsset(asset_names[0]) as AvatarEquipment;
    }

    void CreateModel(string in_name)
    {
        GameObject l_game_obj = Instantiate(chara_ctrl) as GameObject;
        l_game_obj.transform.SetParent(parent.transform);
        // The model is turned 180 degrees about Y and centred on the parent.
        l_game_obj.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        l_game_obj.transform.localPosition = Vector3.zero;

        CharaController l_chara_ctrl = l_game_obj.GetComponent<CharaController>();

        RuntimeAnimatorController l_animator_controller = null;

        l_animator_controller = animator_controller;

        // Without an animator the method logs and returns after instantiating the object, before
        // any parts are applied.
        if (l_animator_controller == null)
        {
            Debug.LogError("not have chara anim error: " + chara_name);
            return;
        }

        l_chara_ctrl.SetDefaultHairData(avater_hair);
        l_chara_ctrl.CreateModel(avater_body, avater_hair, avater_face);
        l_chara_ctrl.SetAnimatorController(l_animator_controller);
        l_chara_ctrl.PlayAnimation("idle");
    }
}
