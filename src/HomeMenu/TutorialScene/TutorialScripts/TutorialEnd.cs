/*
 * Records that a tutorial step is done. The next step number is sent to the server and resent
 * after each error popup closes. Only after success is it stored locally, and then the scene
 * returns to the home menu.
 */
using UnityEngine;
using System.Collections;
using WebClient.API;

namespace Tutorial
{
public class TutorialEnd : MonoBehaviour 
{
    void Start()
    {
        // The step is the parameter plus 1, clamped to 0 through 100; for example, 99 gives 100,
        // which also sends the Adjust event.
        var l_step = Mathf.Clamp(GameSystem.instance.scene_manager.GetParameter<int>()+1,0,100);

        StartCoroutine(_saveStep(l_step));

        if(l_step == 100)
        {
            com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN"));
        }
    }

	IEnumerator _saveStep(int in_step)
	{
		var l_tutorial_api = new tutorialCommunicationAPI();

		int l_connect = 0;

		// The handlers are set again on each pass. An error sets l_connect to 2 when its window
		// closes, which loops back to another request.
		while (true)
		{
			l_connect = 0;

			l_tutorial_api.success_handler = (tutorialCommunicationResponse in_response) =>
			{
	            l_connect = 1;
			};

			l_tutorial_api.failure_handler = (ErrorClass in_response) =>
			{
				GameSystem.instance.error_window.Open(in_response, false, false, (bool in_result) =>
				{
	                l_connect = 2;
				});
			};

			l_tutorial_api.Request(in_step);

			yield return new WaitWhile(() => (l_connect == 0));

	        if(l_connect ==1)
	        {
	            break;
	        }
		}

        GameSystem.instance.user_parameter_.user_data_.tutorialFlag = in_step;
        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);

		yield return 0;
	}
}
}
