/*
 * Shows a tutorial image whose asset name comes from the scene parameter, and returns to the home
 * menu when OK is pressed.
 */
using UnityEngine;

namespace Tutorial{
public class TutorialImageView : MonoBehaviour
{
    [SerializeField]  AssetBundleImage  image_;

	public void pushOK()
	{
        // Presses made before the texture is ready are ignored.
        if (image_.isReady)
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        }
	}


	void Start () 
	{
		GameSystem.instance.fade_controller.FadeIn();
		Debug.Log("name:"+ GameSystem.instance.scene_manager.GetParameter<string>());
		image_.loadTexture(GameSystem.instance.scene_manager.GetParameter<string>());
	}

}
}
