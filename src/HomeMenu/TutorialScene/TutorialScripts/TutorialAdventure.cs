/*
 * Hands a tutorial script to the adventure scene. The scene parameter supplies the script name,
 * the stored voice choice turns voice on or off, and the home menu is the return scene.
 */
using UnityEngine;

namespace Tutorial
{
public class TutorialAdventure : MonoBehaviour 
{
	void Start () 
	{
		var adventure_data_ = new Adventure.AdventureData();
		adventure_data_.next_scene_name   = SceneName.HomeMenu;
		adventure_data_.script_name = GameSystem.instance.scene_manager.GetParameter<string>();
		
		adventure_data_.is_voice = GameSystem.instance.user_parameter_.tutorial_voice;
		
		Debug.Log("----------[" + adventure_data_.script_name + "]----------");
		
        Adventure.AdventureSystem.adventure_data = adventure_data_;

		GameSystem.instance.scene_manager.NextScene(SceneName.Adventure,null);
	}
}
}
