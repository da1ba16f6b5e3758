/*
 * The root Lua object. It builds wrappers around the components of an AdventureSystem. The
 * constructor keeps references to the controller's character dictionary, the background list and
 * the registered character list, so loads made later show up through them. Each getter returns a
 * new wrapper on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Adventure;

[UniLuaBinder.Class("Adventure.System")]
public class AdventureLuaSystem
{
    private Adventure.AdventureSystem instance_;

    private QuestCharacterCtrl character_ctrl_;
    private Dictionary<string, CharaController> load_chara_list_;
    private List<CharaController> regist_chara_list_;

    private Adventure.BgCtrl bg_ctrl_;
    private List<Adventure.BgObj> bg_list_;

    public AdventureLuaSystem(Adventure.AdventureSystem instance)
    {
        instance_ = instance;
        character_ctrl_ = instance_.character_ctrl;
        load_chara_list_ = character_ctrl_.character_list;
        bg_ctrl_ = instance_.bg_ctrl;
        bg_list_ = bg_ctrl_.bg_list;

        regist_chara_list_ = instance.chara_list;
    }

    public AdventureLuaMessageWindow GetMessageWindow()
    {
        return new AdventureLuaMessageWindow(instance_.message_obj_, instance_.message_data_loader_, instance_.message_log_, instance_.message_choice_);
    }

    public AdventureLuaCamera3D GetCamera3D()
    {
        return new AdventureLuaCamera3D(instance_.camera_3d_);
    }

    public  AdventureLuaDirection GetDirection()
    {
        return new AdventureLuaDirection(instance_.message_upper_ui_, instance_.fade_controller_, instance_.direction_ctrl);
    }

    public AdventureLuaSound GetSound()
    {
        return new AdventureLuaSound(instance_);
    }

    public AdventureLuaStroke GetStroke()
    {
        return new AdventureLuaStroke(instance_.stroke_ctrl);
    }

    public void LoadCharacter(string character_name, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        // Only the name and position are passed on, and rotation and scale are not used.
        character_ctrl_.loadModel(character_name, position);
    }

    public void LoadCharacter2(string character_name, string body_name)
    {
        character_ctrl_.loadModel2(character_name, body_name);
    }

    public bool CharacterIsLoaded()
    {
        return character_ctrl_.is_load;
    }

    /// <summary>
    /// Returns null when nothing has been loaded, otherwise it wraps the last entry in the
    /// dictionary's enumeration.
    /// </summary>
    public AdventureLuaCharacter GetLastLoadCharacter()
    {
        if (load_chara_list_.Count == 0)
        {
            return null;
        }

        return new AdventureLuaCharacter(load_chara_list_.Last().Value);
    }

    public AdventureLuaCharacter GetRegistCharacter(int index)
    {
        // An index at or beyond the count returns null.
        if (regist_chara_list_.Count <= index)
        {
            return null;
        }

        return new AdventureLuaCharacter(regist_chara_list_[index]);
    }

    public void LoadBg(string path)
    {
        instance_.bg_ctrl.loadBg(path);
    }

    public bool BgIsLoaded()
    {
        return instance_.bg_ctrl.is_end;
    }

    public AdventureLuaBg GetLastLoadBg()
    {
        if (bg_list_.Count <= 0)
        {
            return null;
        }

        return new AdventureLuaBg(bg_list_[bg_list_.Count - 1]);
    }

    public AdventureLuaBattle CreateBattle()
    {
        // The battle prefab is loaded from Resources and keeps the prefab's name. It is parented
        // with worldPositionStays false, so it takes the adventure object's space.
        var original = Resources.Load("Prefabs/Adventure/AdventureBattle");
        var obj = Object.Instantiate(original) as GameObject;
        obj.name = original.name;
        obj.transform.SetParent(instance_.transform, false);

        var instance = obj.GetComponent<AdventureBattleSystem>();

        // The adventure 3D camera is off while the battle runs and is enabled again when the
        // battle stops.
        instance.on_start += () =>
        {
            if (instance_.camera_3d_ != null)
                instance_.camera_3d_.enabled = false;
        };

        instance.on_stop += () =>
        {
            if (instance_.camera_3d_ != null)
                instance_.camera_3d_.enabled = true;
        };

        return new AdventureLuaBattle(instance);
    }

    public AdventureLuaAnimationClip CreateAnimationClip(string name)
    {
        // name is not used. The clip stays empty until the script calls Load on it.
        return new AdventureLuaAnimationClip();
    }
}
