/*
 * Shows a one-line countdown of the turns left before an event, checked every frame against shared
 * QuestParamData values. A pending level-up or AP-shortage popup leaves the countdown as it is,
 * and progress at 100 or a boss result hides it. Otherwise it shows only while turns have started,
 * the turn total differs from the maximum, no event flag is set, and the event type is below the
 * boss-change value and not the stage boss.
 */
using UnityEngine;

public class WordMessageCtrl : MonoBehaviour {

	[SerializeField] private UISprite Window;
	[SerializeField] private UILabel LINE_1;
	[SerializeField] private UILabel LINE_2;
	[SerializeField] private UILabel LINE_3;
    
	void Start(){
		Window.enabled 	= false;
		LINE_1.enabled 		= false;
		LINE_2.enabled 		= false;
		LINE_3.enabled 		= false;
	}

	void Update () {

		if (QuestParamData.param.bLevelUp_)		        // 進捗後の反映後さらにレベルアップがある場合の対策
		{
			return;
		}

		if (QuestParamData.param.bApShortage)			        // AP不足のポップアップが出ているとき
		{
			return;
		}

		if (QuestParamData.param.nNowProgress_ >= 100 || QuestParamData.param.bBossResult)
			{
				Window.enabled 	= false;
				LINE_1.enabled 		= false;
                LINE_2.enabled 		= false;
                LINE_3.enabled 		= false;
				return;
			}
        if (QuestParamData.param.nNowTurn_ > 0 && QuestParamData.param.nTotalTurn != QuestParamData.param.nMaxTurn_ && QuestParamData.param.nEventType_ < QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS_CHANGE_SET && QuestParamData.param.bEventFlag == false && QuestParamData.param.nEventType_ != QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS)
        {
			if (Window.enabled == false){
				// The text is set again every frame while visible, so the count follows turn
				// changes.
				SetText ();
                Window.enabled 	= true;
                LINE_1.enabled 		= true;
                LINE_2.enabled 		= false;
                LINE_3.enabled 		= false;
			 }
			else{
				SetText ();
			}
        }
        else
        {
			if(Window.enabled == true){
                Window.enabled 	= false;
                LINE_1.enabled 		= false;
                LINE_2.enabled 		= false;
                LINE_3.enabled 		= false;
			}
        }
    }

	void SetText(){
		// For example, nMaxTurn_ 10 and nNowTurn_ 4 shows 6.
		LINE_1.text = "イベント発生まで：" + (QuestParamData.param.nMaxTurn_ - QuestParamData.param.nNowTurn_);
	}
}
