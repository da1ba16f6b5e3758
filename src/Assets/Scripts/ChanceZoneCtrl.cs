/*
 * Shows a six-widget chance-zone panel while the quest parameters flag a chance event and no
 * level-up or AP shortage is pending. Update only turns the widgets on, OnGoBack only turns them
 * off, and OnGoBack then lowers the event flag through QuestCtrl.DownEventFlag.
 */
using UnityEngine;

public class ChanceZoneCtrl : MonoBehaviour {
	[SerializeField]
	UISprite 	BG;
	[SerializeField]
	UILabel		ZoneText;
	[SerializeField]
	UISprite	LetsGoBtn;
	[SerializeField]
	UILabel		LetsGoLabel;
	[SerializeField]
	UISprite	GoBackBtn;
	[SerializeField]
	UILabel		GoBackLabel;

	QuestCtrl	quest;

	// Use this for initialization
	void Start () {
		quest = new QuestCtrl();
		BG.enabled = false;
		ZoneText.enabled = false;
		LetsGoBtn.enabled = false;
		LetsGoLabel.enabled = false;
		GoBackBtn.enabled = false;
		GoBackLabel.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(QuestParamData.param.bLevelUp_) 		{ return; }
		if(QuestParamData.param.bApShortage)	{ return; }

		if( QuestParamData.param.bEventFlag &&
			QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_CHANCE) {

				// BG stands for the whole panel here, so the six widgets are enabled once rather
				// than on every frame while the event stays flagged.
				if(!BG.enabled) {
					BG.enabled = true;
					ZoneText.enabled = true;
					LetsGoBtn.enabled = true;
					LetsGoLabel.enabled = true;
					GoBackBtn.enabled = true;
					GoBackLabel.enabled = true;
				}
		}
	}
	
	public void OnLetsGo() {
	}
	
	public void OnGoBack() {
		// 戻るを押したら閉じる
		BG.enabled = false;
		ZoneText.enabled = false;
		LetsGoBtn.enabled = false;
		LetsGoLabel.enabled = false;
		GoBackBtn.enabled = false;
		GoBackLabel.enabled = false;
		quest.DownEventFlag();
	}
}
