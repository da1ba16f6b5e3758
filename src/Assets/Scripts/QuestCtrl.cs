/*
 * Keeps the quest screen's progress, experience, level and AP in the shared QuestParamData.param
 * record, redraws their NGUI bars, and spawns partner character models. The Init methods store
 * each widget in that record and take the sprite's current width as the full width that
 * UpdataGauge scales against, so they need to run before any bar is redrawn. AddProgress and
 * AddExp share five early-return guards and MinusAp shares four of them. Each then changes one
 * value and redraws its bar; AddProgress also counts a turn through AddTurn, and AddExp hands over
 * to SetLevelUpFlag once experience reaches the threshold.
 */
using UnityEngine;

public class QuestCtrl
{
    [SerializeField]
    private AvatarEquipment seifuku_;
    [SerializeField]
    private AvatarEquipment hair_prefab_;
    [SerializeField]
    private AvatarEquipment face_prefab_;
    private Transform partner_;
    private PatCharacter partner_pat_;
    private CharaController chara_controller_;
    private Transform eye_line_target_;
    private GameObject chara_base_;
    private GameObject partner_chara_;

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update ()
    {
    }

    /// <summary>
    /// The adventure data is assigned before the scene change is requested. It carries the script
    /// to run and names Quest as the scene to return to.
    /// </summary>
    public void StartScript( string script_name ) {
        Adventure.AdventureSystem.adventure_data = new Adventure.AdventureData {
            next_scene_name = SceneName.Quest,
            script_name = script_name
        };

        GameSystem.instance.scene_manager.NextScene( SceneName.Adventure, null );
    }

    /// <summary>
    /// The bar's width at this moment becomes its full width, so the sprite should be at full size
    /// when passed in.
    /// </summary>
    public void InitApGaugeSprite( UISprite apGauge ) {
        QuestParamData.param.ApGauge = apGauge;
        QuestParamData.param.ApGaugeMaxWidth = apGauge.width;
        UpdataGauge(QuestParamData.param.ApGauge, QuestParamData.param.nNowAp_, QuestParamData.param.nMaxAp_, QuestParamData.param.ApGaugeMaxWidth);
    }

    public void InitExpGaugeSprite( UISprite Gauge ) {
        QuestParamData.param.ExpGauge = Gauge;
        QuestParamData.param.ExpGaugeMaxWidth = Gauge.width;
        UpdataGauge(QuestParamData.param.ExpGauge, QuestParamData.param.nNowExp_, QuestParamData.param.nNextExp_, QuestParamData.param.ExpGaugeMaxWidth);
    }

    public void InitLevelLabel( UILabel label ) {
        QuestParamData.param.LevelLabel = label;
        label.text = "" + QuestParamData.param.nLevel;
    }

    public void InitLevelUpLabel( UILabel label ) {
        QuestParamData.param.LevelUpLabel = label;
        label.text = "";
    }



    /// <summary>
    /// Progress is measured against a fixed maximum of 100, so nNowProgress_ runs from 0 to 100.
    /// </summary>
    public void InitProgressSprite( UISprite Gauge ) {
        QuestParamData.param.ProgressGauge = Gauge;
        QuestParamData.param.ProgressGaugeMaxWidth = Gauge.width;
        UpdataGauge(QuestParamData.param.ProgressGauge, QuestParamData.param.nNowProgress_, 100, QuestParamData.param.ProgressGaugeMaxWidth );
    }

    public void Init() {
        QuestParamData.InitQuestParam();
    }

    public bool GetLevelUpFlag() {
        return QuestParamData.param.bLevelUp_;
    }

    /// <summary>
    /// With false nothing changes, bLevelUp_ included. With true, going from level 1 to 2 with max
    /// AP 10 writes the lines 'Level Up!!', '1 ⇒2' and '10⇒12' into the level-up label.
    /// </summary>
    public void SetLevelUpFlag( bool flag ) {
        if (flag) {
            QuestParamData.param.LevelUpLabel.text = "";
            QuestParamData.param.LevelUpLabel.text = "Level Up!!\n";

            QuestParamData.param.LevelUpLabel.text += QuestParamData.param.nLevel + " ⇒";
            QuestParamData.param.nLevel++;
            QuestParamData.param.LevelLabel.text = "" + QuestParamData.param.nLevel;
            QuestParamData.param.LevelUpLabel.text += QuestParamData.param.nLevel + "\n";

            // Surplus carries over: 12 experience against a threshold of 10 leaves 2, and a
            // negative result is floored at 0.
            QuestParamData.param.nNowExp_ -= QuestParamData.param.nNextExp_;
            if( QuestParamData.param.nNowExp_ < 0 ) {
                QuestParamData.param.nNowExp_ = 0;
            }
            // Each level raises the threshold by 10, so 10 becomes 20, then 30.
            QuestParamData.param.nNextExp_ += 10;
            UpdataGauge(QuestParamData.param.ExpGauge, QuestParamData.param.nNowExp_, QuestParamData.param.nNextExp_, QuestParamData.param.ExpGaugeMaxWidth);


            QuestParamData.param.LevelUpLabel.text += QuestParamData.param.nMaxAp_ + "⇒";
            QuestParamData.param.nMaxAp_ += QuestParamData.param.nLevel;
            QuestParamData.param.LevelUpLabel.text += QuestParamData.param.nMaxAp_ + "\n";

            // AP is refilled to the new cap unless it already exceeds it, so 4 of 12 becomes 12.
            if( QuestParamData.param.nNowAp_ <= QuestParamData.param.nMaxAp_ ) {
                QuestParamData.param.nNowAp_ = QuestParamData.param.nMaxAp_;
            }

            UpdataGauge(QuestParamData.param.ApGauge, QuestParamData.param.nNowAp_, QuestParamData.param.nMaxAp_, QuestParamData.param.ApGaugeMaxWidth);
            // This is set only after both bars are redrawn, because UpdataGauge returns early
            // while bLevelUp_ is true. From here, progress, experience, AP and gauge updates all
            // stay blocked until the flag is cleared.
            QuestParamData.param.bLevelUp_ = true;
        }
    }

    /// <summary>
    /// Returns without change while bApShortage, bLevelUp_, bEventFlag or bBossResult is set, or
    /// while the stage boss event is active.
    /// </summary>
    public void AddProgress() {
        if( QuestParamData.param.bApShortage ) {
            return;
        }
        if( QuestParamData.param.bLevelUp_ ) {
            return;
        }
        if( QuestParamData.param.bEventFlag ) {
            return;
        }
        if( QuestParamData.param.bBossResult ) {
            return;
        }
        if( QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS ) {
            return;
        }

        QuestParamData.param.nNowProgress_ += QuestParamData.param.nAddProgress_;
        // Reaching 100 clamps the value and switches to the stage-boss event: 95 plus 10 stores
        // 100. That event type makes the redraw on the next line return early and stops later
        // calls here.
        if (QuestParamData.param.nNowProgress_ >= 100) {
            QuestParamData.param.nNowProgress_ = 100;
            QuestParamData.param.nEventType_ = QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS;
        }
        
        UpdataGauge(QuestParamData.param.ProgressGauge, QuestParamData.param.nNowProgress_, 100, QuestParamData.param.ProgressGaugeMaxWidth);

        AddTurn();
    }
    /// <summary>
    /// When the threshold is reached, SetLevelUpFlag redraws the bar itself. The redraw below then
    /// returns early because bLevelUp_ is now set.
    /// </summary>
    public void AddExp() {
        if( QuestParamData.param.bApShortage ) {
            return;
        }
        if( QuestParamData.param.bLevelUp_ ) {
            return;
        }
        if( QuestParamData.param.bEventFlag ) {
            return;
        }
        if( QuestParamData.param.bBossResult ) {
            return;
        }
        if (QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS) {
            return;
        }

        QuestParamData.param.nNowExp_ += QuestParamData.param.nAddExp_;
        if (QuestParamData.param.nNowExp_ >= QuestParamData.param.nNextExp_) {
            SetLevelUpFlag(true);
        }
        UpdataGauge(QuestParamData.param.ExpGauge, QuestParamData.param.nNowExp_, QuestParamData.param.nNextExp_, QuestParamData.param.ExpGaugeMaxWidth);
    }

    public void SetApGaugeUpDate() {
        UpdataGauge(QuestParamData.param.ApGauge, QuestParamData.param.nNowAp_, QuestParamData.param.nMaxAp_, QuestParamData.param.ApGaugeMaxWidth);
    }

    /// <summary>
    /// Unlike AddProgress and AddExp, this does not check bApShortage, so it still runs after a
    /// shortage has been flagged.
    /// </summary>
    public void MinusAp() {
        if (QuestParamData.param.bLevelUp_) {
            return;
        }
        if( QuestParamData.param.bEventFlag ) {
            return;
        }
        if( QuestParamData.param.bBossResult ) {
            return;
        }
        if (QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS) {
            return;
        }

        QuestParamData.param.nNowAp_ -= QuestParamData.param.nUseAp_;
        // A cost larger than the remaining AP is undone rather than clamped. With 3 AP and a cost
        // of 5, the result is -2, AP goes back to 3, bApShortage is set and the bar is left as it
        // was.
        if ( QuestParamData.param.nNowAp_ < 0 ) {
            QuestParamData.param.nNowAp_ += QuestParamData.param.nUseAp_;
            QuestParamData.param.bApShortage = true;

        }
        else {
            UpdataGauge(QuestParamData.param.ApGauge, QuestParamData.param.nNowAp_, QuestParamData.param.nMaxAp_, QuestParamData.param.ApGaugeMaxWidth);
        }

    }
    /// <summary>
    /// Only raises the level number; unlike SetLevelUpFlag, it touches no label, threshold or AP.
    /// </summary>
    public void AddLevel() {
        QuestParamData.param.nLevel++;
    }

    public void AddTurn() {
        QuestParamData.param.nNowTurn_++;
        QuestParamData.param.nTotalTurn++;
        // The test is equality, so with nMaxTurn_ at 5, turns 1 to 4 clear the flag and turn 5
        // sets it. AddProgress then returns early until DownEventFlag resets the counter. The
        // small-boss event is chosen only when that turn is also the nSmallBossTurn-th overall.
        if (QuestParamData.param.nNowTurn_ == QuestParamData.param.nMaxTurn_ ) {
            QuestParamData.param.bEventFlag = true;
            if (QuestParamData.param.nSmallBossTurn == QuestParamData.param.nTotalTurn) {
                QuestParamData.param.nEventType_ = QuestParamData.eEventType.EVENT_TYPE_SMALLBOSS;
            }
        }
        else {
            QuestParamData.param.bEventFlag = false;
        }
    }

    public void DownEventFlag() {
        // Random.Range with int arguments excludes its upper bound, so the event type is one of
        // the integer values 1 to 4.
        QuestParamData.param.nEventType_ = (QuestParamData.eEventType)UnityEngine.Random.Range(1, 5);
        QuestParamData.param.nNowTurn_ = 0;
        QuestParamData.param.bEventFlag = false;
    }

    /// <summary>
    /// Sets the width to now/max of the full width gauge, or hides the sprite when that width would
    /// not exceed minWidth. Does nothing during an AP shortage, a level-up or the stage-boss event.
    /// </summary>
    public void UpdataGauge(UISprite sprite, int now, int max, int gauge) {
        if( QuestParamData.param.bApShortage ) {
            return;
        }
        if( QuestParamData.param.bLevelUp_ ) {
            return;
        }
        if( QuestParamData.param.nEventType_ == QuestParamData.eEventType.EVENT_TYPE_STAGE_BOSS ) {
            return;
        }
        // Float division means a max of 0 throws nothing. The ratio becomes infinity or NaN, both
        // comparisons below fail, and the bar is shown at full width.
        float num = (float)now / (float)max;
        // Example: full width 200 and 30 of 100 give 60, which is shown if minWidth is below 60. 0
        // of 100 gives 0, which hides the sprite unless minWidth is negative.
        if ((float)sprite.minWidth >= (float)gauge * num)
        {
            sprite.enabled = false;
        }
        else
        {
            sprite.enabled = true;
            // Ratios above 0.99 use the exact full width, so 199 of 200 (0.995) draws 200 wide
            // rather than a truncated 199.
            if ((double)num <= 0.99)
            {
                sprite.width = (int)((float)gauge * num);
            }
            else
            {
                sprite.width = gauge;
            }
        }
    }

    /// <summary>
    /// If loading or instantiating the prefab fails, this logs an error and returns before anything
    /// is stored.
    /// </summary>
    public void createModel(int id,　AvatarEquipment seifuku = null, AvatarEquipment hair = null, AvatarEquipment face = null, Transform partner = null, PatCharacter partner_pat = null )
    {
        chara_base_ = Resources.Load("prefabs/Character/CharacterCtrl", typeof(GameObject)) as GameObject;
        if (chara_base_ == null)
        {
            Debug.LogError("---- chara_base_ is null ----");
            return;
        }

        partner_chara_ = Object.Instantiate<GameObject>(chara_base_);
        if (partner_chara_ == null)
        {
            Debug.LogError("---- partner_chara_ is null ----");
            return;
        }

        chara_controller_ = partner_chara_.GetComponent<CharaController>();

        // Only non-null arguments replace the stored equipment and partner, so values from an
        // earlier call are reused when a later call passes null.
        if(hair != null) {
            hair_prefab_ = hair;
        }
        if(seifuku != null) {
            seifuku_ = seifuku;
        }
        if(face != null) {
            face_prefab_ = face;
        }
        if(partner != null) {
            partner_ = partner;
        }
        if(partner_pat != null) {
            partner_pat_ = partner_pat;
        }

        chara_controller_.SetDefaultHairData(hair_prefab_);
        chara_controller_.CreateModel(seifuku_, hair_prefab_, face_prefab_);
        chara_controller_.SetHeadTarget(eye_line_target_);

        // partner_ must be set by now, by this call or an earlier one, because it becomes the
        // model's parent.
        partner_chara_.transform.SetParent(partner_.transform);
        partner_chara_.transform.localPosition = Vector3.zero;

        _setLayerAllChildObject(partner_chara_, partner_chara_.layer);

        // id must be a valid index in each chara_ctr array; the four entries for a slot are
        // written together.
        QuestParamData.chara_ctr.chara_[id] = partner_chara_;
        QuestParamData.chara_ctr.chara_contrller_[id] = chara_controller_;
        QuestParamData.chara_ctr.partner_[id] = partner_;
        QuestParamData.chara_ctr.partner_pat_[id] = partner_pat_;
    }

    /// <summary>
    /// The partner_pat_ parameter hides the field of the same name, so this wires whatever
    /// PatCharacter is passed in. Each call subscribes _nadenadeSuccess again, so repeated calls
    /// make one success run it several times.
    /// </summary>
    public void SetNadeNadeSystem(CharaController controller, PatCharacter partner_pat_, bool flag)
    {
        partner_pat_.SetTarget(controller);
        partner_pat_.OnPatSuccess += _nadenadeSuccess;

        // 撫で撫で可能かどうか
        partner_pat_.DragEnable(flag);
    }

    /// <summary>
    /// Same wiring as SetNadeNadeSystem, but on the stored partner_pat_ field, which createModel
    /// sets only when given a non-null value.
    /// </summary>
    public void SetClickSystem(CharaController controller, bool flag)
    {
        partner_pat_.SetTarget(controller);
        partner_pat_.OnPatSuccess += _nadenadeSuccess;

        // 撫で撫で可能かどうか
        partner_pat_.DragEnable(flag);
    }

    /// <summary>
    /// GetComponentsInChildren includes the root's own Transform and, by default, skips inactive
    /// objects.
    /// </summary>
    private void _setLayerAllChildObject( GameObject in_parent_obj, int in_layer_num ) {
        Transform[] all_childs = in_parent_obj.GetComponentsInChildren< Transform >();
        if( all_childs.Length == 0 ) {
            return;
        }

        foreach( Transform child in all_childs ) {
            child.gameObject.layer = in_layer_num;
        }
    }

    private void _nadenadeSuccess() {
        Debug.LogWarning("なでなで成功！");

        QuestParamData.param.bNadeNadeSuccess = true;
    }
}
