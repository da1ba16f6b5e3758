/*
 * Runs the stage-boss flow as a small state machine that only advances while the shared event type
 * is the stage-boss event. Start picks the entry state from two persistent flags. Neither flag set
 * means the ADV script runs first; the script flag alone means the boss panel is shown and the
 * opponent model is spawned; both flags mean the result state. The button moves to
 * BATTLE_LOAD_START, which switches to the Battle scene and records that a result is pending.
 */
using UnityEngine;

public class SetBossCtrl : MonoBehaviour {
       
     enum STATE
        {
            ADV_LOAD_START,
            ADV_LOAD_WAIT,
            DISP_SETTING,
            DISP,
            BATTLE_LOAD_START,
            BATTLE_LOAD_WAIT,
            BATTLE_RESULT_WAIT,
        }

	[SerializeField] private UILabel StageBoss;
    [SerializeField] private UILabel Rule;
    [SerializeField] private UISprite NameBase;
    [SerializeField] private UISprite BattleBase;
    [SerializeField] private UISprite UserDataBase;
    [SerializeField] private UISprite PartnarIcon;
    [SerializeField] private UILabel BattleText;
    [SerializeField] private UILabel UserApData;
	[SerializeField] private UILabel ApNum;
	[SerializeField] private	Transform			partner_;
	[SerializeField] private	PatCharacter		partner_pat_;
    [SerializeField] private  AvatarEquipment     debug_body;
	[SerializeField] private  AvatarEquipment     debug_face;							// ボス戦相手のキャラ表示
    [SerializeField] private  AvatarEquipment     debug_hair;
	private QuestCtrl quest;
	private STATE state;

	void Start(){
		quest = new QuestCtrl ();
            // The script has already run but no battle result is recorded yet, so the panel is
            // shown directly.
            if (QuestParamData.param.beforeSetBossAdv == true && QuestParamData.param.bBossResult == false)
            {
                SetDisp(true);
                state = STATE.DISP_SETTING;
            }
            else if (QuestParamData.param.beforeSetBossAdv == true && QuestParamData.param.bBossResult == true)
            {
                SetDisp(false);
                state = STATE.BATTLE_RESULT_WAIT;
            }
            else
            {
                SetDisp(false);		//	中ボスがが発生していない時は無条件でこのコンポーネントを消す
                state = STATE.ADV_LOAD_START;
            }
	}

	void Update(){

		if (QuestParamData.param.nEventType_ != QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS)
		{
			return;																				//	処理を通さず終了

		}



		// ADV_LOAD_WAIT, DISP and BATTLE_LOAD_WAIT have no case, so the machine idles in them;
		// only the button moves it out of DISP.
		switch (state) {
		case STATE.ADV_LOAD_START:
                    // The flag is set before the script starts, so the next Start skips the
                    // script.
                    QuestParamData.param.beforeSetBossAdv = true;
                    quest.StartScript("adv_event_0001");
                    state = STATE.ADV_LOAD_WAIT;
			break;

		case STATE.DISP_SETTING:
			// Concatenating with string.Empty turns the AP number into label text.
			ApNum.text = string.Empty + QuestParamData.param.nBossBattleAp;
			ApNum.enabled = true;
			QuestParamData.chara_ctr.chara_[0].SetActive(false);						// ミニボス対戦後は、クエストキャラクターを非表示
			quest.createModel (1, debug_body, debug_hair, debug_face, partner_, partner_pat_);	// ボス戦相手のキャラ作成用
			state	=	STATE.DISP;
			break;

		case STATE.BATTLE_LOAD_START:
			// ここでバトル開始
			GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null);
			// The battle scene is given Quest as its next scene.
			BattleScene.next_scene_name = SceneName.Quest;
			// Once this flag is set, Start picks BATTLE_RESULT_WAIT when this component starts
			// again.
			QuestParamData.param.bBossResult = true;
			state = STATE.BATTLE_LOAD_WAIT;
			break;
                case STATE.BATTLE_RESULT_WAIT:
                    // After this change the guard at the top of Update returns early, so this case
                    // runs only once.
                    QuestParamData.param.nEventType_ = QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS_RESULT;
                    break;
		}

	}

	public void OnNextStageBattle(){	//ボタン

		state = STATE.BATTLE_LOAD_START;

	}

	void SetDisp(bool flag){
		StageBoss.enabled 	= flag;
        Rule.enabled 	= flag;
        NameBase.enabled		        = flag;
        BattleBase.enabled		        = flag;
        UserDataBase.enabled		        = flag;
        PartnarIcon.enabled		        = flag;
        BattleText.enabled		        = flag;
        UserApData.enabled		        = flag;
        ApNum.enabled			        = flag;
	}
}
