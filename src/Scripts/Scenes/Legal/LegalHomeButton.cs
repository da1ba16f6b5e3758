/*
 * Plays the cancel sound, clears the back-key handler and loads the home menu scene when pushed.
 */
using UnityEngine;

namespace Legal
{
    public class LegalHomeButton : MonoBehaviour {
        public void _push()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        }
    }
}
