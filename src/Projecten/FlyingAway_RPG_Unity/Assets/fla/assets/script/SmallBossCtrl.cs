/*
 * Shows a small-boss panel and spawns two opponent models on the first frame the shared event type
 * is the small-boss event and no level-up is pending. SmallBoss.enabled doubles as the marker that
 * the panel is already shown, so setup runs once per showing. The button hides the panel, destroys
 * controller entries 1 and 2, shows quest character 0 again and lowers the event flag through
 * QuestCtrl.
 */
using UnityEngine;

public class SmallBossCtrl : MonoBehaviour {

	[SerializeField] private 	UILabel		SmallBoss;
    [SerializeField]	private 	UILabel		Rule;
    [SerializeField]	private 	UILabel		Rule_2;
    [SerializeField]	private 	UISprite		NameBase;
    [SerializeField]	private 	UISprite		BattleBase;
    [SerializeField]	private 	UISprite		UserDataBase;
    [SerializeField]	private 	UISprite		PartnarIcon;
    [SerializeField]	private 	UILabel		BattleText;
    [SerializeField]	private 	UILabel		UserApData;
    [SerializeField]	private 	UILabel		ApNum;
    [SerializeField]	private 	UISprite		EnemyDataBase;
    [SerializeField]	private	UISprite     EnemyPartnarIcon;
    [SerializeField]	private	AvatarEquipment     debug_Left_body;
    [SerializeField]	private	AvatarEquipment     debug_Left_face;
    [SerializeField]	private	AvatarEquipment     debug_Left_hair;
    [SerializeField]	private 	Transform			Left_partner_;
	[SerializeField]	private 	PatCharacter		Left_partner_pat_;
    [SerializeField]	private	AvatarEquipment     debug_Right_body;
    [SerializeField]	private	AvatarEquipment     debug_Right_face;
    [SerializeField]	private	AvatarEquipment     debug_Right_hair;
    [SerializeField]	private	Transform			Right_partner_;
    [SerializeField]	private	PatCharacter		Right_partner_pat_;


	private QuestCtrl quest;

	void Start(){
		quest = new QuestCtrl ();
        		// Everything starts hidden, so the panel can only appear through Update.
        		SmallBoss.enabled 	= false;
        		Rule.enabled 		= false;
        		Rule_2.enabled 		= false;
        		NameBase.enabled		        = false;
        		BattleBase.enabled		        = false;
        		UserDataBase.enabled		        = false;
        		PartnarIcon.enabled		        = false;
        		BattleText.enabled		        = false;
        		UserApData.enabled		        = false;
        		ApNum.enabled			        = false;
        		EnemyDataBase.enabled		        = false;
        		EnemyPartnarIcon.enabled		        = false;
	}

	void Update () {
		// A pending level-up takes priority, and the panel waits until bLevelUp_ is cleared.
		if (QuestParamData.param.bLevelUp_){
				return;
		}
		if (QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_SMALLBOSS){
			// SmallBoss.enabled acts as the shown marker; OnNextStageBattle sets it false again,
			// so a later small-boss event can reopen the panel.
			if (SmallBoss.enabled == false){
				SmallBoss.enabled 	= true;
				Rule.enabled 		= true;
				Rule_2.enabled 		= true;
				NameBase.enabled		        = true;
				BattleBase.enabled		        = true;
				UserDataBase.enabled		        = true;
				PartnarIcon.enabled		        = true;
				BattleText.enabled		        = true;
				UserApData.enabled		        = true;
				ApNum.text = string.Empty + QuestParamData.param.nBossBattleAp;
				ApNum.enabled			        = true;
				EnemyDataBase.enabled		        = true;
				EnemyPartnarIcon.enabled		        = true;
				// Character 0 is hidden here, and OnNextStageBattle makes it visible again.
				QuestParamData.chara_ctr.chara_[0].SetActive(false);								// ミニボス対戦後は、クエストキャラクターを非表示
				// The slots 1 and 2 passed here match the chara_contrller_ indices that
				// OnNextStageBattle destroys.
				quest.createModel(1, debug_Left_body, debug_Left_hair, debug_Left_face, Left_partner_, Left_partner_pat_);				// ボス戦相手のキャラ作成用
				quest.createModel(2, debug_Right_body, debug_Right_hair, debug_Right_face, Right_partner_, Right_partner_pat_);						// ボス戦相手のキャラ作成用
			}
		}
	}

    public  void OnNextStageBattle(){
        SmallBoss.enabled 	= false;
        Rule.enabled 		= false;
        Rule_2.enabled 		= false;
        NameBase.enabled		        = false;
        BattleBase.enabled		        = false;
        UserDataBase.enabled		        = false;
        PartnarIcon.enabled		        = false;
        BattleText.enabled		        = false;
        UserApData.enabled		        = false;
        ApNum.enabled			        = false;
        EnemyDataBase.enabled		        = false;
        EnemyPartnarIcon.enabled		        = false;
				//今見ているキャラクター情報を削除
		Destroy( QuestParamData.chara_ctr.chara_contrller_[1].gameObject );
		Destroy( QuestParamData.chara_ctr.chara_contrller_[2].gameObject );
		QuestParamData.chara_ctr.chara_[0].SetActive(true);			
		// If nEventType_ is still the small-boss event after this call, Update reopens the panel
		// on the next frame.
		quest.DownEventFlag();								// スモールボスフラグを下ろす
    }
}
