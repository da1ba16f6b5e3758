/*
 * Runs a three-choice talk event while the quest parameters flag a select event and no level-up or
 * AP shortage is pending. Question lines appear first, then three choice buttons, then the
 * question window returns before everything is cleared. state drives Update, nTimeCount times the
 * two waits, and the three bSelect flags are the only link from the choice handlers. Finishing
 * resets every field to its Start value and lowers the event flag through QuestCtrl.
 */
using UnityEngine;

public class SelectTalkCtrl : MonoBehaviour {

	enum Event_State {
		Question,
		Question_Wait,
		Select,
		Answer,
		Answer_Wait
	};
	
	[SerializeField]
	UISprite	QuestionWindow;

	[SerializeField]
	UILabel		Line_1;
	[SerializeField]
	UILabel		Line_2;
	[SerializeField]
	UILabel		Line_3;

	[SerializeField]
	private UISprite Select_1_Button;
	[SerializeField]
	private UISprite Select_2_Button;
	[SerializeField]
	private UISprite Select_3_Button;

	[SerializeField]
	UILabel		Select_1_Text;
	[SerializeField]
	UILabel		Select_2_Text;
	[SerializeField]
	UILabel		Select_3_Text;

	[SerializeField]
	private GameObject Select_AllTap;
	
	private int nTimeCount;
	
	private Event_State state;
	
	/// <summary>
	/// Each flag is set by the matching OnSelect handler. Update only reads whether any flag is
	/// set, not which one.
	/// </summary>
	private bool bSelect_1;
	private bool bSelect_2;
	private bool bSelect_3;

	private QuestCtrl quest;

	// Use this for initialization
	void Start () {
		quest = new QuestCtrl();

		QuestionWindow.enabled = false;
		Line_1.text = string.Empty;
		Line_1.enabled = false;
		Line_2.text = string.Empty;
		Line_2.enabled = false;
		Line_3.text = string.Empty;
		Line_3.enabled = false;
		Select_1_Button.enabled = false;
		Select_2_Button.enabled = false;
		Select_3_Button.enabled = false;
		Select_1_Text.text = string.Empty;
		Select_1_Text.enabled = false;
		Select_2_Text.text = string.Empty;
		Select_2_Text.enabled = false;
		Select_3_Text.text = string.Empty;
		Select_3_Text.enabled = false;
		Select_AllTap.SetActive(false);
		state = Event_State.Question;
		nTimeCount = 0;
		bSelect_1 = false;
		bSelect_2 = false;
		bSelect_3 = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(QuestParamData.param.bLevelUp_) 		{ return; }
		if(QuestParamData.param.bApShortage)	{ return; }

		if( QuestParamData.param.bEventFlag &&
			QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_SELECT) {
			
			switch(state) {
			case Event_State.Question:
				QuestionWindow.enabled = true;
				Line_1.text = "１行目";
				Line_2.text = "２行目";
				Line_3.text = "３行目";
				Line_1.enabled = true;
				Line_2.enabled = true;
				Line_3.enabled = true;
				Select_AllTap.SetActive(true);
				state = Event_State.Question_Wait;
				break;
			case Event_State.Question_Wait:
				// The count is tested before it is incremented, so from 0 this passes on the 182nd
				// update. OnNext sets the count to 181, so the next update passes at once.
				if(nTimeCount > 180) {
					QuestionWindow.enabled = false;
					Line_1.enabled = false;
					Line_2.enabled = false;
					Line_3.enabled = false;
					Select_1_Button.enabled = true;
					Select_1_Text.text = "選択肢１";
					Select_1_Text.enabled = true;
					Select_2_Button.enabled = true;
					Select_2_Text.text = "選択肢２";
					Select_2_Text.enabled = true;
					Select_3_Button.enabled = true;
					Select_3_Text.text = "選択肢３";
					Select_3_Text.enabled = true;
					Select_AllTap.SetActive(false);
					state = Event_State.Select;
				}
				nTimeCount++;
				break;
			case Event_State.Select:
				// Any one flag is enough to move on. nTimeCount is reset on leaving this state, so
				// an OnNext call made during selection has no lasting effect.
				if(bSelect_1 || bSelect_2 || bSelect_3) {
					Select_1_Button.enabled = false;
					Select_1_Text.enabled = false;
					Select_2_Button.enabled = false;
					Select_2_Text.enabled = false;
					Select_3_Button.enabled = false;
					Select_3_Text.enabled = false;
					QuestionWindow.enabled = true;
					// The lines still hold the question text, since nothing rewrites them between
					// Question and here.
					Line_1.enabled = true;
					Line_2.enabled = true;
					Line_3.enabled = true;
					state = Event_State.Answer;
					nTimeCount = 0;
					Select_AllTap.SetActive(true);
				}
				break;
			case Event_State.Answer:
				// Uses the same 180 threshold and OnNext shortcut as Question_Wait, counted from
				// 0.
				if(nTimeCount > 180) {
					QuestionWindow.enabled = false;
					Line_1.text = string.Empty;
					Line_1.enabled = false;
					Line_2.text = string.Empty;
					Line_2.enabled = false;
					Line_3.text = string.Empty;
					Line_3.enabled = false;
					Select_1_Button.enabled = false;
					Select_2_Button.enabled = false;
					Select_3_Button.enabled = false;
					Select_1_Text.text = string.Empty;
					Select_1_Text.enabled = false;
					Select_2_Text.text = string.Empty;
					Select_2_Text.enabled = false;
					Select_3_Text.text = string.Empty;
					Select_3_Text.enabled = false;
					Select_AllTap.SetActive(false);
					// Returning to Question with cleared flags and counter lets the next select
					// event replay from the start.
					state = Event_State.Question;
					nTimeCount = 0;
					bSelect_1 = false;
					bSelect_2 = false;
					bSelect_3 = false;
					quest.DownEventFlag();
					Select_AllTap.SetActive(false);
				}
				nTimeCount++;
				break;
			}
		}
	}
	
	public void OnSelect_1() {
		bSelect_1 = true;
	}
	
	public void OnSelect_2() {
		bSelect_2 = true;
	}
	
	public void OnSelect_3() {
		bSelect_3 = true;
	}

	/// <summary>
	/// 181 is one past the 180 threshold used by both wait states.
	/// </summary>
	public void OnNext() {
		nTimeCount = 181;
	}
}
