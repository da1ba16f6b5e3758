/*
 * Plays a short friend-event sequence while the quest parameters flag a friend event. A greeting
 * line is shown and held for a counted number of frames, then replaced by the friend label and its
 * buttons. The state field drives Update. OnGotoQuest hides everything, rewinds state and counter,
 * and lowers the event flag through QuestCtrl, so the sequence starts over on the next friend
 * event.
 */
using UnityEngine;

public class FriendCtrl : MonoBehaviour {

	enum FRIEND_MOTION_STATE {
		TEXT_DISP,
		TEXT_WAIT,
		FRIEND_LABEL_MOVE,
		NEXT_WAIT,
		MAX
	};

	[SerializeField]
	UISprite	MessageWindow;
	[SerializeField]
	UILabel		Line_1;
	[SerializeField]
	UILabel		Line_2;
	[SerializeField]
	UILabel		Line_3;

	[SerializeField]
	UILabel		FriendLabel;
	[SerializeField]
	UILabel		DitailText;
	[SerializeField]
	UISprite	DitailButton;

	[SerializeField]
	UISprite	FriendOrderButton;
	[SerializeField]
	UILabel		FriendOrderLabel;

	[SerializeField]
	UISprite	GotoQuestButton;
	[SerializeField]
	UILabel		GotoQuestLabel;

	int			nTimeCount;
	FRIEND_MOTION_STATE state;
	QuestCtrl	quest;

	// Use this for initialization
	void Start () {
		quest = new QuestCtrl();
		SetDisp(false);
		state = FRIEND_MOTION_STATE.TEXT_DISP;
	}
	
	// Update is called once per frame
	void Update () {
		if(QuestParamData.param.bLevelUp_) 		{ return; }
		if(QuestParamData.param.bApShortage)	{ return; }

		if( QuestParamData.param.bEventFlag &&
			QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_FRIEND) {

			// Only TEXT_DISP and TEXT_WAIT have cases here. Once TEXT_WAIT sets NEXT_WAIT, nothing
			// changes until OnGotoQuest.
			switch(state) {
				case FRIEND_MOTION_STATE.TEXT_DISP:
					MessageWindow.enabled = true;
					Line_1.enabled = true;
					Line_1.text = "よろしくおねがいします";
					state = FRIEND_MOTION_STATE.TEXT_WAIT;
					break;
				case FRIEND_MOTION_STATE.TEXT_WAIT:
					// The counter is tested before it is incremented, so starting from 0 the
					// switch happens when it reaches 61, on the 62nd frame in this state.
					if(nTimeCount > 60) {
						MessageWindow.enabled = false;
						Line_1.text = string.Empty;
						Line_1.enabled = false;
						state = FRIEND_MOTION_STATE.NEXT_WAIT;
						FriendLabel.enabled = true;
						DitailButton.enabled = true;
						DitailText.enabled = true;
						FriendOrderButton.enabled = true;
						FriendOrderLabel.enabled = true;
						GotoQuestButton.enabled = true;
						GotoQuestLabel.enabled = true;
					}
					nTimeCount++;
					break;
			}
		
		}
	}

	public void OnGotoQuest() {
		SetDisp(false);
		state = FRIEND_MOTION_STATE.TEXT_DISP;
		nTimeCount = 0;
		quest.DownEventFlag();
	}

	/// <summary>
	/// Hides or shows every widget together, and always clears the text of the three lines
	/// whichever way it goes.
	/// </summary>
	void SetDisp(bool flag) {
		MessageWindow.enabled = flag;
		Line_1.enabled = flag;
		Line_1.text = string.Empty;
		Line_2.enabled = flag;
		Line_2.text = string.Empty;
		Line_3.enabled = flag;
		Line_3.text = string.Empty;
		FriendLabel.enabled = flag;
		DitailText.enabled = flag;
		DitailButton.enabled = flag;
		FriendOrderButton.enabled = flag;
		FriendOrderLabel.enabled = flag;
		GotoQuestButton.enabled = flag;
		GotoQuestLabel.enabled = flag;
	}
}
