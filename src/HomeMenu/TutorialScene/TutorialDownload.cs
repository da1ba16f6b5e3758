/*
 * Runs the tutorial asset download screen. On start it fades in and runs a coroutine that asks
 * through a two-button popup whether to include voice data. It then downloads the chosen resource
 * list one item at a time, updating a progress bar and a percentage label. After the last item it
 * reloads common resources, restores the frame rate and sleep settings, and shows the next button,
 * which leads to the home menu.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Tutorial{
public class TutorialDownload : MonoBehaviour 
{
	[SerializeField] UIProgressBar		progress_bar_		=	null;
	[SerializeField] UILabel			progress_text_		=	null;
	[SerializeField] UIButton			next_button_		=	null;
	[SerializeField] TransactionIcon	transaction_icon_	=	null;
	[SerializeField] UISprite			downlaod_image_		=	null;

	[SerializeField] GameObject			downlaod_image_list =	null;

	public void _pushNext()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se","next");
		GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);
	}
	
	void Start () 
	{
		GameSystem.instance.fade_controller.FadeIn();
		
        StartCoroutine(_download());
	}

	private delegate void DownloadCallback(string message);

	private IEnumerator _download()
	{
		int l_answer = 0;
		var tApiList = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		
		tApiList.Add
			(
				new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
					CommonPopUpWindow.ButtonType.OK, 
					() =>		{ l_answer = 1; }
				)
			);
		
		tApiList.Add
			(
				new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
					CommonPopUpWindow.ButtonType.Cancel, 
					() => 		{ l_answer = 2; }
				)
			);
		
		GameSystem.instance.common_popup_window.Open("チュートリアルの音声データをダウンロードしますか？\n初回DLには約50MB(うち音声データは約10MB）必要になります。\n\n※3G環境の場合ダウンロードの際に時間がかかってしまう可能性があります\n※Wi-Fi環境での通信をお勧め致します。\n", tApiList);
		
		// The popup callbacks set l_answer to 1 for OK or 2 for Cancel, and the coroutine stays
		// suspended until one of them fires.
		yield return new WaitWhile(() => (l_answer == 0));
		
			// The frame rate is raised to 60 and screen sleep is disabled only while downloading;
			// both are restored after the loop.
			Application.targetFrameRate = 60;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			downlaod_image_.gameObject.SetActive(true);
			downlaod_image_list.SetActive(true);
			transaction_icon_.animacionEnables(true);
			progress_text_.text = "0";
			
			var resource_list = new List<MasterResourcesData>();
			
			// OK picks the tutorial-plus-voice list and records the voice choice; Cancel still
			// downloads the tutorial-only list.
			if(l_answer == 1) 
			{
                GameSystem.instance.user_parameter_.tutorial_voice = true;
				resource_list = GameSystem.instance.GetUpdateResource(GameSystem.ResorceType.TutorialAndVoice);
			}
			else
			{
                GameSystem.instance.user_parameter_.tutorial_voice = false;
                resource_list = GameSystem.instance.GetUpdateResource(GameSystem.ResorceType.Tutorial);
			}
			
			List<ResourceData> resourceList = new List<ResourceData>();
			
			for (int i = 0; i < resource_list.Count; ++i)
			{
				ResourceData resource = new ResourceData(resource_list[i]);
				resourceList.Add(resource);
			}
			
			int countMax = resourceList.Count;
			int gccnt = 0;
			
			for (int i = 0; i < countMax; i++)
			{
				bool isWaiting = true;

				// Each download is awaited before the next one starts: the callback clears
				// isWaiting, and the loop yields one frame at a time until then.
				GameSystem.instance.download_manager.Download(resourceList[i], (string message) =>
				{
					if (string.IsNullOrEmpty(message))   
					{
						// An empty message means success. Progress is (i + 1) / countMax, so the
						// third of four items gives 0.75, which is shown as 75.
						progress_bar_.Set(( i +1) / (float)countMax, false);
						int l_prosent = (int)(( progress_bar_.value * 100));
						progress_text_.text =l_prosent.ToString();
					}
					else
					{
						Debug.Log(message);
						// Decrementing i cancels the loop's increment, so the same item is
						// requested again until it succeeds.
						i--;
					}
						
					isWaiting = false;
				});
					
				while (isWaiting)
				{
					yield return null;
				}
					
				gccnt++;
					
				// After every 21 finished attempts, failures included, a garbage collection and an
				// unused-asset unload run and the counter restarts.
				if (gccnt > 20) 
				{
					gccnt = 0;
					System.GC.Collect(); 
					Resources.UnloadUnusedAssets();
				}
			}

			progress_text_.text = "100";
			progress_bar_.value = 1f;
			
			transaction_icon_.animacionEnables(false);
			
			downlaod_image_.spriteName = "download_text_01";
			downlaod_image_list.SetActive(false);
			
            GameSystem.instance.ReloadCommonResource();

			Application.targetFrameRate = 30;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			
            next_button_.gameObject.SetActive(true);
			
			yield return 0;

	}	   
}
}
