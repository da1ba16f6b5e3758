/*
 * A Lua wrapper around an AdventureBattleSystem. The state queries still answer after Destroy has
 * nulled the instance: initialized reports true, and loading and running report false. Start is a
 * raw Lua function, so it can read the caller's table and turn the argument into an
 * AdventureBattleParameter.
 */
using UniLua;
using UnityEngine;

[UniLuaBinder.Class("Adventure.Battle")]
public class AdventureLuaBattle
{
    private AdventureBattleSystem instance_;

    public AdventureLuaBattle(AdventureBattleSystem instance)
    { instance_ = instance; }

    public bool initialized { get { return instance_ == null || instance_.initialized; } }
    public bool loading { get { return instance_ != null && instance_.loading; } }
    public bool running { get { return instance_ != null && instance_.running; } }

    public void Initialize() { instance_.Initialize(); }

    /// <summary>
    /// After this call, Initialize, SetDontPlaySE and SetDontPlayVoice need a live instance,
    /// because they do not check for null.
    /// </summary>
    public void Destroy()
    {
        GameObject.Destroy(instance_.gameObject);
        instance_ = null;
    }

    /// <summary>
    /// Stack index 1 must be the script-side table whose _this field holds this wrapper.
    /// </summary>
    public static int Start(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Stop() is not static.");

        lua.GetField(1, "_this");
        var table = lua.ToObject(-1) as AdventureLuaBattle;
        lua.Pop(1);

        var parameter = UniLuaHelper.ObjectConverter.ToObject<AdventureBattleParameter>(lua);
        // Clears the Lua stack. Returning 0 gives the script no return values.
        lua.SetTop(0);

        if (table.instance_ != null)
            table.instance_.StartSystem(parameter);

        return 0;
    }

    public void Stop()
    {
        if (instance_ != null)
            instance_.StopSystem();
    }

    public void SetPause(bool pause)
    {
        if (instance_ != null)
            instance_.SetPause(pause);
    }

    public void PlayCameraAnimation(AdventureLuaAnimationClip clip)
    {
        if (instance_ != null && clip != null && clip.clip != null)
            instance_.PlayCameraAnimationOverride(clip.clip);
    }

    public void SetCameraSetting(Vector3 position, Vector3 rotation, float fov, float near, float far)
    {
        if (instance_ != null)
            instance_.SetCameraSettingOverride(position, Quaternion.Euler(rotation), fov, near, far);
    }

    public void SetDontPlaySE(bool value)
    {
        instance_.dont_play_se = value;
    }

    /// <summary>
    /// Writes dont_play_voice into the Lua table of every character in every party.
    /// </summary>
    public void SetDontPlayVoice(bool value)
    {
        var parties = instance_.parties;
        if (parties != null)
        {
            for (int i = 0; i < parties.Length; i++)
            {
                foreach (var chara in parties[i].characters)
                    chara.lua_table.SetBoolean("dont_play_voice", value);
            }
        }
    }
}
