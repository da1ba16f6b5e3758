/*
 * Starts a scripted tutorial battle from a bundled JSON response chosen by the integer scene
 * parameter, and gives the hero the player's name before passing the response to the battle scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Tutorial
{
public class TutorialBattle : MonoBehaviour 
{
	[SerializeField] List<TextAsset>	json_list_ = null;
	// Use this for initialization
	void Start () 
	{
		int l_tutorial_number = GameSystem.instance.scene_manager.GetParameter<int>();

		// The scene parameter indexes json_list_ directly, so it must lie between 0 and Count - 1.
		Battle.ServerResponse l_response_tmp = JsonImporter.ToObject<Battle.ServerResponse>(json_list_[l_tutorial_number].text);

        foreach (var l_party_ in l_response_tmp.parties)
        {
            foreach (var l_chara in l_party_.characters)
            {
                if (l_chara.characterId == Definitions.CharacterID.kHero)
                {
                    l_chara.name = GameSystem.instance.user_parameter_.user_data_.userName;
                }
            }
        }
            l_response_tmp.tutorial = l_tutorial_number;
        GameSystem.instance.scene_manager.NextScene(SceneName.Battle,null, new BattleSceneParameter(l_response_tmp, SceneName.HomeMenu));
		
	}
}
}
