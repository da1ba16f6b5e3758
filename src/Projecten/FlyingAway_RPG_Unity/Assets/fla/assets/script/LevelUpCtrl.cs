/*
 * Shows a level-up popup while QuestParamData.param.bLevelUp_ is set, and hides it on close while
 * clearing that flag. The label goes to QuestCtrl in Start before it is hidden, so this class only
 * controls visibility.
 */
using UnityEngine;

public class LevelUpCtrl : MonoBehaviour {

	[SerializeField] private UISprite Window;
	[SerializeField] private UISprite CloseButton;
	[SerializeField] private UILabel  CloseLable;
	[SerializeField] private UILabel  LevelUpText;
	
    private QuestCtrl quest;
	
    void Start () 
    {
        quest = new QuestCtrl();
		quest.InitLevelUpLabel (LevelUpText);
		Window.enabled 	= false;
		CloseButton.enabled 	= false;
		 CloseLable.enabled 	= false;
		 LevelUpText.enabled 	= false;
   }
	
	void Update ()
	{
	}

	public void LevelUpWindow(){

		if (QuestParamData.param.bLevelUp_ == true) {
			// Only a hidden window is opened, so repeated calls do nothing.
			if (Window.enabled == false){
				Window.enabled 	= true;
				CloseButton.enabled 	= true;
				CloseLable.enabled 	= true;
				LevelUpText.enabled	= true;
			}
		}

	}

	public void OnClose(){		// 閉じるボタンタップ

		Window.enabled 	= false;
		CloseButton.enabled 	= false;
		CloseLable.enabled 	= false;
		// Clearing the flag stops LevelUpWindow from reopening the popup.
		QuestParamData.param.bLevelUp_ = false;
		LevelUpText.enabled	= false;
	}

}
