/*
 * Serves as the single entry point for the training reward effects. Each setter passes its data to
 * one child control, and the matching GameObject property hands out that control's object so the
 * caller can show it once the data is set. The talk part follows a fixed order: load, wait for
 * is_load, Initialize, then play. The skill level-up pair shares state, because
 * SetBeforeSkillLevelUp records the old levels that SetAfterSkillLevelUp subtracts to get the
 * gains, so it must run first.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // トレーニング用の獲得演出一覧
    public class PresentGetWindowCtrl : MonoBehaviour
    {
        [SerializeField]
        private NewEpsodeCtrl _EpisodeCtrl;     // エピソードを開放した時
        [SerializeField]
        private NewEquipCtrl _EquipCtrl;        // アイテム系
        [SerializeField]
        private TalkWindowCtrl _TalkWindowCtrl; // 変身時のやつ
        /// <summary>
        /// Three DearLevelUpMgr instances share one layout, and each is filled through a different
        /// method: SetParam, SetCostumeParam or SetWeaponParam.
        /// </summary>
        [SerializeField]
        private DearLevelUpMgr _LevelUpMgr;              // 絆レベル側を倒すと来る     
        /// <summary>
        /// _LevelUpAlertSingle and _LevelUPAlertAny are two LevelUpAlertCtrl objects, filled by
        /// SetParamSingle and SetParamAny respectively.
        /// </summary>
        [SerializeField]
        private LevelUpAlertCtrl _LevelUpAlertSingle;       // 絆のリミットブレイク
        [SerializeField]
        private LevelUpAlertCtrl _LevelUPAlertAny;          // 任意アラート
        [SerializeField]
        private DearLevelUpMgr _CostumeLevelUp;              // 衣装レベルアップ
        [SerializeField]
        private DearLevelUpMgr _WeaponLevelUp;          // 武器レベルアップ
        [SerializeField]
        private ItemExpUpMng _ItemExpUp;        // アイテム＋絆経験値増減
        [SerializeField]
        private SkillLevelUpMng _SkillLevelUp;  // スキルレベルアップ
        [SerializeField]
        private SkillExpUpMng _SkillExpUp;      // スキル経験値アップ
        [SerializeField]
        private SkillCreateCtrl _SkillCreate;   // スキル生成
        [SerializeField]
        private AnyAlertCtrl _AnyAlertCtrl;     // 任意アラート

        /// <summary>
        /// トーク演出の読み込みが完了しているか
        /// </summary>
        public bool is_load { get { return _TalkWindowCtrl.is_load; } }

        /// <summary>
        /// トーク演出が再生中か
        /// </summary>
        public bool is_play { get { return _TalkWindowCtrl.is_play; } }

        /// <summary>
        /// トーク演出に必要なファイルを読み込む
        /// </summary>
        /// <param name="filename">ファイル名</param>
        public void load(string filename)
        {
            // Only starts the load; completion is reported through is_load.
            _TalkWindowCtrl.Load(filename);
        }

        /// <summary>
        /// トーク演出の初期化
        /// </summary>
        /// <param name="charaName">キャラクター名</param>
        /// <param name="charaCtrl">キャラクタコントローラー</param>
        public int Initialize(string charaName, CharaController charaCtrl)
        {
            // Reads the data of the file passed to load, so load must have been called earlier.
            // The returned count is the number of message entries in that file.
            return _TalkWindowCtrl.Initialize(charaName, charaCtrl);
        }

        /// <summary>
        /// トーク演出を再生する
        /// </summary>
        /// <param name="in_messageCount">表示するテキストのカウント数</param>
        public void play(int in_messageCount)
        { 
            // in_messageCount is passed to the message player together with the parameters
            // Initialize built, so Initialize must run before play.
            _TalkWindowCtrl.play(in_messageCount);
        }


		///////////////////
		///アイテム系の演出///
		///////////////////

        #region 衣装武器系
        // 新武装を参照し、各情報の設置が終わったらアクティブにする。
        public GameObject NewEquip { get { return _EquipCtrl.gameObject; } }

        /// <summary>
        /// 衣装変化前
        /// </summary>
        /// <param name="in_level">レベル</param>
        /// <param name="in_exp">経験値</param>
		public void SetBeforeParam(int in_level, int in_exp)
        {
			// Forwarded to the equip control for the values before the change; SetAfterParam fills
			// the matching after side.
			_EquipCtrl.SetBeforeParam(in_level, in_exp);
        }

        /// <summary>
        /// 衣装変化後
        /// </summary>
        /// <param name="in_level">レベル</param>
        /// <param name="in_exp">経験値</param>
        /// <param name="in_beforeExp">変化前の経験値</param>
		public void SetAfterParam(int in_level, int in_exp, int in_beforeExp)
        {
			_EquipCtrl.SetAfterParam(in_level, in_exp, in_beforeExp);
        }
        #endregion

        #region エプソード開放
        // 新エピソードを参照し、詳細情報が設置できたらアクティブにする。
        public GameObject NewEpisode { get { return _EpisodeCtrl.gameObject; } }

        /// <summary>
        /// 見つかったエピソード名をセットする
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public void SetEpisode(string fileName)
        {
            _EpisodeCtrl.SetParam(fileName);
        }

        #endregion

        #region 絆演出
        public GameObject LevelUp { get { return _LevelUpMgr.gameObject; } }
        /// <summary>
        /// 絆レベルアップのパラメータを設定する
        /// </summary>
        /// <param name="charaId">キャラID</param>
        /// <param name="beforeLevel">絆強化前</param>
        /// <param name="afterLevel">絆強化後</param>
        public void SetLevelUp(int charaId, int beforeLevel, int afterLevel)
        {
            // The character ID and both levels go straight through, and DearLevelUpMgr derives the
            // attack, defence and speed rows from them.
            _LevelUpMgr.SetParam(charaId, beforeLevel, afterLevel);
        }
        #endregion

        #region アラート演出

        public GameObject LevelUpAlertSingle { get { return _LevelUpAlertSingle.gameObject; } }
        public GameObject LevelUpAlertAny { get { return _LevelUPAlertAny.gameObject; } }

		/// <summary>
		/// レベルアップアラートのパラメータを設定する（単体）
		/// </summary>
		/// <param name="in_category">アイテムカテゴリ</param>
		/// <param name="in_id">アイテムID</param>
		public void SetLevelUpAlertSingle(Common.ItemIcon.ItemCategory in_category, int in_id)
        {
			// Besides filling the item icon, this looks up the item's rarity and decides whether
			// the rare warning shows.
			_LevelUpAlertSingle.SetParamSingle(in_category, in_id);
        }

        /// <summary>
        /// 任意LevelUpアラートのパラメータを設定する
        /// </summary>
        /// <param name="in_flag">警告表示フラグ</param>
		public void SetLevelUpAlertAny(bool in_flag)
        {
			// Only toggles the warning label; nothing else on that alert changes.
			_LevelUPAlertAny.SetParamAny(in_flag);
        }

        #endregion


        #region 強化演出（構成が絆類）
        public GameObject CostumeLevelUp { get { return _CostumeLevelUp.gameObject; } }

        /// <summary>
        /// 服強化演出のパラメータを設定する
        /// </summary>
        /// <param name="in_costumeId">衣装ID</param>
        /// <param name="in_beforeLevel">強化前レベル</param>
        /// <param name="in_afterLevel">強化後レベル</param>
        public void SetCotumeLevelUp(int in_costumeId, int in_beforeLevel, int in_afterLevel)
        {
            // Uses the costume path of DearLevelUpMgr, which fills level, defence and speed but
            // leaves the attack row as it was.
            _CostumeLevelUp.SetCostumeParam(in_costumeId, in_beforeLevel, in_afterLevel);
        }

		/// <summary>
		/// 武器強化演出のオブジェクト
		/// </summary>
		public GameObject WeaponLevelUp { get { return _WeaponLevelUp.gameObject; } }

		/// <summary>
		/// 武器強化演出のパラメータを設定する
		/// </summary>
		/// <param name="in_weaponId">武器ID</param>
		/// <param name="in_beforeLevel">強化前レベル</param>
		/// <param name="in_afterLevel">強化後レベル</param>
		public void SetWeaponLevelUp(int in_weaponId, int in_beforeLevel, int in_afterLevel)
		{
			// Uses the weapon path, which fills only the level and attack rows.
			_WeaponLevelUp.SetWeaponParam(in_weaponId, in_beforeLevel, in_afterLevel);
		}
        #endregion

        #region 経験値＋絆上昇演出
        public GameObject ExpUp { get { return _ItemExpUp.gameObject; } }
        /// <summary>
        /// 経験値の変動を設定する
        /// </summary>
        /// <param name="in_level">レベル</param>
        /// <param name="in_beforeExp">変動前の経験値</param>
        /// <param name="in_afterExp">変動後の経験値</param>
        public void SetExpUp(int in_level, int in_beforeExp, int in_afterExp)
        {
            // Both halves share in_level, so this panel shows experience moving within one level;
            // e.g. level 4 from 30 to 80 gives a before side of level 4 with 30 and an after side
            // of level 4 with 80.
            _ItemExpUp.SetBeforeParam(in_level, in_beforeExp);
            _ItemExpUp.SetAfterParam(in_level, in_afterExp);
        }

        #endregion

        #region スキルレベルアップ
        public GameObject SkillLevelUp { get { return _SkillLevelUp.gameObject; } }
        public void SetBeforeSkillLevelUp(int in_skillLevelUpId1, int in_skillLevelUpId2)
        {
            MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
            // An ID of 0 or less means no second skill: skillId2 stays 0 and the stored second
            // level becomes -1.
            int skillId2 = 0;
            _beforeSkillLevel2 = -1;
            if (in_skillLevelUpId2 > 0)
            {
                skillId2 = masterSkillLevelUps[in_skillLevelUpId2].skillId;
                _beforeSkillLevel2 = masterSkillLevelUps[in_skillLevelUpId2].level;
            }
            // The first skill's level is stored for SetAfterSkillLevelUp and is also the level
            // shown for both skills in the before panel.
            _beforeSkillLevel1 = masterSkillLevelUps[in_skillLevelUpId1].level;
            _SkillLevelUp.SetBeforeParam(_beforeSkillLevel1, masterSkillLevelUps[in_skillLevelUpId1].skillId, skillId2);
        }

        public void SetAfterSkillLevelUp(int in_skillLevelUpId1, int in_skillLevelUpId2)
        {
            MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
            // The gain is the new level minus the stored one; e.g. a stored 3 and a record at
            // level 5 give diff1 of 2.
            int diff1 = masterSkillLevelUps[in_skillLevelUpId1].level - _beforeSkillLevel1;
            int skillId2 = 0;
            // -1 marks no second skill, and SkillLevelUpCtrl shows a difference only when it is
            // above 0.
            int diff2 = -1;
            if (in_skillLevelUpId2 > 0)
            {
                skillId2 = masterSkillLevelUps[in_skillLevelUpId2].skillId;
                diff2 = masterSkillLevelUps[in_skillLevelUpId2].level - _beforeSkillLevel2;
            }
            // The first skill's new level is passed as the level for both rows.
            _SkillLevelUp.SetAfterParam(masterSkillLevelUps[in_skillLevelUpId1].level, masterSkillLevelUps[in_skillLevelUpId1].skillId, diff1, skillId2, diff2);
        }

        /// <summary>
        /// Written by SetBeforeSkillLevelUp and read by SetAfterSkillLevelUp; _beforeSkillLevel2 is
        /// -1 when there is no second skill.
        /// </summary>
        private int _beforeSkillLevel1;
        private int _beforeSkillLevel2;
        #endregion

        #region スキル経験値
        public GameObject SkillExpUp { get { return _SkillExpUp.gameObject; } }

        public void SetBeforeSkillExpUp(int in_skillLevelUpId1, int in_skillLevelUpId2, int in_beforeSkillExp)
        {
            MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
            // Same second-slot rule as the level-up methods: an ID of 0 or less passes skill ID 0,
            // which hides that row.
            int skillId2 = 0;
            if (in_skillLevelUpId2 > 0)
            {
                skillId2 = masterSkillLevelUps[in_skillLevelUpId2].skillId;
            }
            // The first record's level and the one experience value are used for both skill rows.
            _SkillExpUp.SetBeforeParam(masterSkillLevelUps[in_skillLevelUpId1].level, masterSkillLevelUps[in_skillLevelUpId1].skillId, skillId2, in_beforeSkillExp);
        }

        public void SetAfterSkillExpUp(int in_skillLevelUpId1, int in_skillLevelUpId2, int in_afterSkillExp)
        {
            MasterSkillLevelUps masterSkillLevelUps = GameSystem.instance.master_data_service.masterSkillLevelUps;
            int skillId2 = 0;
            if (in_skillLevelUpId2 > 0)
            {
                skillId2 = masterSkillLevelUps[in_skillLevelUpId2].skillId;
            }
            // Mirrors SetBeforeSkillExpUp with the after experience; no state is kept between the
            // two calls.
            _SkillExpUp.SetAfterParam(masterSkillLevelUps[in_skillLevelUpId1].level, masterSkillLevelUps[in_skillLevelUpId1].skillId, skillId2, in_afterSkillExp);
        }

        #endregion

        #region スキル生成
        public GameObject SkillCreate { get { return _SkillCreate.gameObject; } }

        /// <summary>
        /// スキル生成を行った時の演出
        /// </summary>
        /// <param name="in_sucessRate">成功タイプ（1：生成成功・2：大成功・3：超成功）</param>
        /// <param name="in_skillId">スキルマスターID</param>
        public void SetSkillCreateParam(int in_sucessRate, int in_skillId)
        {
            // in_sucessRate picks the title text for 1, 2 or 3; any other value leaves the
            // previous title in place.
            _SkillCreate.SetParam(in_sucessRate, in_skillId);
        }
        #endregion

        public GameObject AnyAlert { get { return _AnyAlertCtrl.gameObject; } }
        /// <summary>
        /// 任意でアラートを設定する
        /// </summary>
        /// <param name="in_text"></param>
        public void SetAnyAlertParam(string in_text)
        {
            _AnyAlertCtrl.SetParam(in_text);
        }
    }
}
