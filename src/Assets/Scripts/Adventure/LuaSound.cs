/// <summary>
/// Sound commands for Lua, forwarded to the game's CRI manager. Voice sheets are loaded and voices
/// played only when adventure_data.is_voice is set. PlayBGM raises is_play_bgm_ on the adventure
/// system, and its callback unloads the sheet and clears the flag again.
/// </summary>
[UniLuaBinder.Class("Adventure.Sound")]
public class AdventureLuaSound
{
    private Adventure.AdventureSystem adventure_system_;

    public AdventureLuaSound(Adventure.AdventureSystem in_system)
    {
        adventure_system_ = in_system;
    }

	public void LoadACB(string sheet_name)
    {
        GameSystem.instance.cri_manager.LoadACB(sheet_name);
    }

    public void LoadVoiceACB(string sheet_name)
    {
        if (Adventure.AdventureSystem.adventure_data.is_voice)
        {
            GameSystem.instance.cri_manager.LoadACB(sheet_name);
        }
    }

    public void UnloadACB(string sheet_name)
    {
        GameSystem.instance.cri_manager.UnloadACB(sheet_name);
    }

    public void PlayBGM(string sheet_name, string cue_name)
    {
        adventure_system_.is_play_bgm_ = true;
        GameSystem.instance.cri_manager.PlayBGM(sheet_name, cue_name, () =>
        {
            GameSystem.instance.cri_manager.UnloadACB(sheet_name);
            adventure_system_.is_play_bgm_ = false;
        }, 500);
    }

    public void StopBGM()
    {
        GameSystem.instance.cri_manager.StopBGM(0);
    }

    public void PlaySE(string sheet_name, string cue_name)
    {
        GameSystem.instance.cri_manager.PlaySE(sheet_name, cue_name);
    }

    public void PlayVoice(string sheet_name, string cue_name)
    {
        if (Adventure.AdventureSystem.adventure_data.is_voice)
        { 
            // The voice data is stored first. When option parameter 0 is 0 and the current scene
            // is Adventure, the current voice is only stopped. Otherwise it is stopped and the new
            // cue is played.
            GameSystem.instance.cri_manager.SetVoiceData(sheet_name, cue_name, true);
            if (Adventure.MessageOptionUtility.GetParameter(0) == 0 && GameSystem.instance.scene_manager.current == SceneName.Adventure)
            {
                GameSystem.instance.cri_manager.StopVoice();
            }
            else
            {
                GameSystem.instance.cri_manager.StopVoice();
                GameSystem.instance.cri_manager.PlayVoice(sheet_name, cue_name);
            }
        }
    }
}
