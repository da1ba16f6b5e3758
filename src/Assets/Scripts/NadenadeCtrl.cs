/*
 * Runs the nadenade event as a frame-counted state machine kept in nState. The steps are a prompt
 * line, a start label, a phase handed to QuestCtrl.SetNadeNadeSystem, a success line, a second
 * line and a present window. nTimer is compared against QuestParamData.TimerCount or fixed values,
 * and the tap handlers jump nTimer forward to cut waits short. Closing the present window returns
 * nState to STATE_INIT and lowers the event flag.
 */
using UnityEngine;

public class NadenadeCtrl : MonoBehaviour {

	enum STATE {
		STATE_INIT,
		STATE_START,
		STATE_START_WAIT,
		STATE_START_LABEL_WAIT,
		STATE_NADENADE_WAIT,
		STATE_NADENADE_SUCCESS,
		STATE_RESULT,
		STATE_PRSENT
	};

	[SerializeField]
	private UILabel[] Line_;

	[SerializeField]
	UISprite	MessageWindow;
	[SerializeField]
	UILabel		StartLabel;
	[SerializeField]
	UILabel		SkipLabel;
	[SerializeField]
	GameObject	skipObj;

	[SerializeField]
	GameObject	AllTap;

	[SerializeField]
	UISprite	BackBtn;
	[SerializeField]
	UILabel		BackBtnLabel;

	[SerializeField]
	GameObject	TouchObj;
	[SerializeField]
	UISprite	PresentWindow;
	[SerializeField]
	UILabel		AlphaLabel;
	[SerializeField]
	UILabel		AlphaLabel_2;

	QuestCtrl	quest;
	/// <summary>
	/// Holds a STATE value as an int. 0 is STATE_INIT, which OnTapResultWindow relies on when it
	/// resets this field.
	/// </summary>
	int 		nState;
	int			nTimer;

	[SerializeField]
	GameObject Alpha_obj;

	// Use this for initialization
	void Start () {
		quest = new QuestCtrl();

		for(int count=0; count<Line_.Length; count++) {
			Line_[count].text = string.Empty;
			Line_[count].enabled = false;
		}

		MessageWindow.enabled = false;
		StartLabel.enabled = false;
		SkipLabel.enabled = false;
		skipObj.SetActive(false);
		AllTap.SetActive(false);
		TouchObj.SetActive(false);
		PresentWindow.enabled = false;
		AlphaLabel.enabled = false;
		AlphaLabel_2.enabled = false;
		
		nState = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(QuestParamData.param.bEventFlag &&
		   QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_NADENADE) {
			
			switch((STATE)nState) {
				case STATE.STATE_INIT:
				{
					for(int count=0; count<Line_.Length; count++) {
						Line_[count].text = string.Empty;
						Line_[count].enabled = false;
					}
			
					MessageWindow.enabled = false;
					StartLabel.enabled = false;
					SkipLabel.enabled = false;
					skipObj.SetActive(false);
					AllTap.SetActive(false);
						TouchObj.SetActive(false);
						PresentWindow.enabled = false;
						AlphaLabel.enabled = false;
						AlphaLabel_2.enabled = false;

					nState = (int)STATE.STATE_START;
						Alpha_obj.SetActive(false);
					break;
				}
				case STATE.STATE_START:
				{
					MessageWindow.enabled = true;
					Line_[0].text = "ちょっとアンタ！たまには頭でもなでて褒めなさいよ！";
					Line_[0].enabled = true;

					nState = (int)STATE.STATE_START_WAIT;
					AllTap.SetActive(true);

					nTimer = 0;

					// Cleared here so that STATE_NADENADE_WAIT reacts only to a success reported
					// after this start. This class never sets it to true.
					QuestParamData.param.bNadeNadeSuccess = false;

					BackBtn.enabled = false;
					BackBtnLabel.enabled = false;

					break;
				}
				case STATE.STATE_START_WAIT:
					
					// Starting from 0, this passes after TimerCount+1 updates. OnAllTap sets
					// nTimer to TimerCount, so the value still needs one increment, and a tap
					// advances within two updates.
					if(nTimer > QuestParamData.TimerCount) {
						nTimer = 0;

						MessageWindow.enabled = false;
						
						for(int count=0; count<Line_.Length; count++) {
							Line_[count].enabled = false;
							Line_[count].text = string.Empty;
						}

						AllTap.SetActive(false);

						StartLabel.enabled = true;
						nState = (int)STATE.STATE_START_LABEL_WAIT;
					}
					
					nTimer++;
					
					break;

				case STATE.STATE_START_LABEL_WAIT:
				{
					// nTimer enters this state at 1, because it was reset and then incremented.
					// The start label therefore stays up until nTimer reaches 61, which takes 61
					// updates.
					if(nTimer > 60) {
						StartLabel.enabled = false;

						quest.SetNadeNadeSystem(QuestParamData.chara_ctr.chara_contrller_[0], QuestParamData.chara_ctr.partner_pat_[0], true);

						nState = (int)STATE.STATE_NADENADE_WAIT;
						nTimer = 0;
					}
					nTimer++;
					break;
				}
				case STATE.STATE_NADENADE_WAIT:
					
					// nTimer is not advanced here and stays at 1 until success is reported.
					if(QuestParamData.param.bNadeNadeSuccess) {
						
						MessageWindow.enabled = true;
						Line_[0].text = "ほほう......これは、なかなかですわ......。";
						Line_[0].enabled = true;
						
						skipObj.SetActive(true);
						SkipLabel.enabled = true;
						
						nState = (int)STATE.STATE_NADENADE_SUCCESS;
						
					}
					break;
				case STATE.STATE_NADENADE_SUCCESS:
					// Waits until nTimer is past twice TimerCount. OnSkip sets nTimer to exactly
					// TimerCount*2, which leaves one more increment before this passes.
					if(nTimer > QuestParamData.TimerCount * 2) {
						for(int count=0; count<Line_.Length; count++) {
							Line_[0].text = string.Empty;
						}
						Line_[0].text = "あ、あんたにしてはやるじゃなの！！";
						
						skipObj.SetActive(false);
						SkipLabel.enabled = false;
						
						AllTap.SetActive(true);
						
						nState = (int)STATE.STATE_RESULT;
						nTimer = 0;
					}
					nTimer++;
					break;
				
				case STATE.STATE_RESULT:
					// Entered with nTimer at 1, so the second line stays for TimerCount updates
					// unless OnAllTap shortens the wait.
					if(nTimer > QuestParamData.TimerCount) {
						for(int count=0; count<Line_.Length; count++) {
							Line_[0].text = string.Empty;
							Line_[0].enabled = false;
						}

						MessageWindow.enabled = false;
						AllTap.SetActive(false);

						PresentWindow.enabled = true;
						TouchObj.SetActive(true);
						AlphaLabel.enabled = true;
						AlphaLabel_2.enabled = true;

						nTimer = 0;

						nState = (int)STATE.STATE_PRSENT;
					}
					nTimer++;
					break;

				// Nothing happens here; the state holds until OnTapResultWindow runs.
				case STATE.STATE_PRSENT:		// プレゼント
					break;
			}
		}

	}

	public void OnAllTap() {
		nTimer = QuestParamData.TimerCount;
	}
	
	public void OnSkip() {
		nTimer = QuestParamData.TimerCount*2;
	}

	/// <summary>
	/// Shows the back button hidden in STATE_START and activates Alpha_obj. It then resets to
	/// STATE_INIT, which deactivates Alpha_obj again the next time the event runs.
	/// </summary>
	public void OnTapResultWindow() {
		PresentWindow.enabled = false;
		TouchObj.SetActive(false);
		AlphaLabel.enabled = false;
		AlphaLabel_2.enabled = false;

		BackBtn.enabled = true;
		BackBtnLabel.enabled = true;

		nState = 0;
		Alpha_obj.SetActive(true);

		quest.DownEventFlag();
	}
}
