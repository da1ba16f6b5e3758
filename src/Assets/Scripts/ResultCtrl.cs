/*
 * Drives the boss result screen while the event type is the stage-boss result. On the first pass
 * it marks the adventure as set and starts a script. Otherwise it reveals the clear labels, then a
 * present sprite, then the next and quest-select buttons, each after a frame count. OnNextState
 * either skips a wait by pushing nTimer to 200 or, in the final state, resets quest progress and
 * loads quest select. OnBackQuestSelect does that same reset at any time.
 */
using UnityEngine;

public class ResultCtrl : MonoBehaviour {

	enum STATE {
		STATE_AdvStart,
		STATE_AdvWait,
		STATE_ResultStart,
		STATE_ResultStart_Wait,
		STATE_ResultPresent,
		STATE_ResultPresent_Wait,
		STATE_ResultNext,
	};

	[SerializeField]
	UISprite	BackBtn;
	[SerializeField]
	UILabel		BackLabel;
	[SerializeField]
	UILabel		BossClearLabel;
	[SerializeField]
	UILabel		RemainingBossLabel;
	[SerializeField]
	GameObject	TouchObj;
	[SerializeField]
	UISprite	ResultPresentSprite;
	[SerializeField]
	UILabel		AlphaLabel;
	[SerializeField]
	UILabel		TouchMeLable;
	[SerializeField]
	UISprite	NextBtn;
	[SerializeField]
	UILabel		AlphaLabel_2;
	[SerializeField]
	UISprite	BackQuestSelectBtn;
	[SerializeField]
	UILabel		AlphaLabel_3;

	QuestCtrl	quest;

	STATE		state;

	int			nTimer;

	// Use this for initialization
	void Start () {
		quest = new QuestCtrl();

		// afterSetBossAdv is set in STATE_AdvStart before the script starts, so a later Start
		// skips the script and begins at the results.
		if(QuestParamData.param.afterSetBossAdv) {
			state = STATE.STATE_ResultStart;
		} else {
			state = STATE.STATE_AdvStart;
		}
		nTimer = 0;

		BossClearLabel.enabled = false;
		RemainingBossLabel.enabled = false;
		TouchObj.SetActive(false);
		ResultPresentSprite.enabled = false;
		AlphaLabel.enabled = false;
		TouchMeLable.enabled = false;

		NextBtn.enabled = false;
		AlphaLabel_2.enabled = false;
		BackQuestSelectBtn.enabled = false;
		AlphaLabel_3.enabled = false;
	}

	// Update is called once per frame
	void Update () {
		if(QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS_RESULT) {
			switch(state) {
				// No case handles STATE_AdvWait, so after this point Update does nothing further.
				case STATE.STATE_AdvStart:
					QuestParamData.param.afterSetBossAdv = true;
					state = STATE.STATE_AdvWait;
					quest.StartScript("adv_event_0001");
					break;
				case STATE.STATE_ResultStart:
				{
					// nTimer is not reset on leaving this state. STATE_ResultStart_Wait therefore
					// begins at 12 and passes when nTimer reaches 181.
					if(nTimer > 10) {
						QuestParamData.chara_ctr.chara_[0].SetActive(true);
						BackBtn.enabled = false;
						BackLabel.enabled = false;
						BossClearLabel.enabled = true;
						RemainingBossLabel.enabled = true;
						state = STATE.STATE_ResultStart_Wait;
						TouchObj.SetActive(true);
					}
					nTimer++;
					break;
				}
				case STATE.STATE_ResultStart_Wait:
				{
					if(nTimer > 180) {
						nTimer = 0;
						state = STATE.STATE_ResultPresent;
						BossClearLabel.enabled = false;
						RemainingBossLabel.enabled = false;
					}
					nTimer++;
					break;
				}
				case STATE.STATE_ResultPresent:
				{
					ResultPresentSprite.enabled = true;
					AlphaLabel.enabled = true;
					TouchMeLable.enabled = true;
					
					state = STATE.STATE_ResultPresent_Wait;
					break;
				}
				case STATE.STATE_ResultPresent_Wait:
				{
					// nTimer was left at 1 and is not incremented here, so this state only moves
					// on after OnNextState sets it to 200.
					if(nTimer > 180) {
						nTimer = 0;
						state = STATE.STATE_ResultNext;
						ResultPresentSprite.enabled = false;
						AlphaLabel.enabled = false;
						TouchMeLable.enabled = false;
						BossClearLabel.enabled = true;
						RemainingBossLabel.enabled = true;
						NextBtn.enabled = true;
						AlphaLabel_2.enabled = true;
						BackQuestSelectBtn.enabled = true;
						AlphaLabel_3.enabled = true;
						TouchObj.SetActive(false);
					}
					break;
				}
				case STATE.STATE_ResultNext:
					break;
			}
		}
	}
	
	public void OnNextState() {
		if(state == STATE.STATE_ResultStart_Wait) {
			nTimer = 200;

		} else if(state == STATE.STATE_ResultPresent_Wait) {
			nTimer = 200;
		} else if(state == STATE.STATE_ResultNext) {
			// Performs the same reset and scene change as OnBackQuestSelect.
			quest.Init();
			QuestParamData.param.bBossResult = false;
			QuestParamData.param.nNowProgress_ = 0;
			GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect, null);
		}

	}

	public void OnBackQuestSelect() {
		quest.Init();
		QuestParamData.param.bBossResult = false;
		QuestParamData.param.nNowProgress_ = 0;
		GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect, null);
	}
}
