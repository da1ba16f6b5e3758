/*
 * Records which ACB sheets it has loaded through cri_manager so each is loaded once, loads a sheet
 * on demand before playing a voice from it, and unloads them all on Dispose.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
public class CriSheetHolder{
    private List<string> sheets_ = new List<string>();

    public void Load(string sheet){
        if(sheets_.Contains(sheet)){
            return;
        }

        GameSystem.instance.cri_manager.LoadACB(sheet);
        sheets_.Add(sheet);
    }

    public void PlayVoice(string sheet, string cue){
        Load(sheet);
        GameSystem.instance.cri_manager.PlayVoice(sheet, cue);
    }

    public void Dispose(){
        foreach(var sheet in sheets_){
            GameSystem.instance.cri_manager.UnloadACB(sheet);
        }
        sheets_.Clear();
    }
}
}
