/*
 * Fills the lower half of a status window with a character's, costume's or weapon's name, stats
 * and skills. SetParam takes a character: it reads that character's master record, shows three
 * skills with their levels, and shows attack, endurance and agility computed for the character's
 * level, all in black. SetCostumeParam and SetWeaponParam each overwrite only their own labels,
 * and every other label keeps whatever an earlier call showed. The Text and Color methods later
 * restyle those same labels, so the value they show is whichever call ran last.
 */
using WebClient.Struct;
using UnityEngine;
using Common;

namespace TrainingSelect_Common.StatusWindow.BottomUI
{
	/// <summary>
	/// 育成スロットの下部UIを操作
	/// </summary>
	public class BottomUICtrl : MonoBehaviour
	{
		/// <summary>
		/// キャラクター名ラベル
		/// </summary>
		[SerializeField]
		private UILabel _CharaName = null;

        /// <summary>
        /// 攻撃力
        /// </summary>
        [SerializeField]
        private TrainingSelect_PowerUp.ParamaterCtrl _AttackLabel = null;

        /// <summary>
        /// 防御力
        /// </summary>
        [SerializeField]
        private TrainingSelect_PowerUp.ParamaterCtrl _DefenceLabel = null;

        /// <summary>
        /// 機動力
        /// </summary>
        [SerializeField]
        private TrainingSelect_PowerUp.ParamaterCtrl _AgilityLabel = null;

        /// <summary>
        /// スキル1
        /// </summary>
        [SerializeField]
        private TrainingSelect_PowerUp.ButtomUISkillCtrl _Skill1 = null;

        /// <summary>
        /// スキル2
        /// </summary>
        [SerializeField]
        private TrainingSelect_PowerUp.ButtomUISkillCtrl _Skill2 = null;

        /// <summary>
        /// スキル3
        /// </summary>
        [SerializeField]
        private TrainingSelect_PowerUp.ButtomUISkillCtrl _Skill3 = null;

		/// <summary>
		/// アウェイク
		/// </summary>
		[SerializeField]
		private TrainingSelect_PowerUp.BottomUIAwakeCtrl _Awake = null;

		/// <summary>
		/// 名前
		/// </summary>
		[SerializeField]
		private UILabel _Name = null;


		// ======================================================
		//	パブリックメソッド
		// ======================================================
		/// <summary>
		/// キャラクター情報セット
		/// </summary>
		public void SetParam(Character in_character)
		{

			// Only the id and the level feed the three stat calculations; the skill levels are
			// read from in_character on their own.
			int character_id = in_character.characterId;
			int level = in_character.level;

			// The master record, indexed directly by the character id, supplies the three skill
			// ids and the full name shown in _CharaName.
			MasterCharacterData masterData = GameSystem.instance.master_data_service.masterCharacters[character_id];


			//スキルのパラメータセット
			_Skill1.SetParam( masterData.pArtsParsonalSkillId, in_character.pArtsParsonalLevel );
			_Skill2.SetParam( masterData.pArtsWreinforceSkillId, in_character.pArtsWreinforceLevel );
			_Skill3.SetParam( masterData.pArtsCreinforceSkillId, in_character.pArtsCreinforceLevel );

			//キャラ名
			_CharaName.text = masterData.characterFullName;

			//攻撃性能
			_AttackLabel.SetParam(CharaParamUtility.GetAttack( character_id, level ) );	

			//表ステの色黒
			_AttackLabel.SetColor(Color.black);

			//耐久性能
			_DefenceLabel.SetParam( CharaParamUtility.GetEndurance( character_id, level ) );

			//表ステの色黒
			_DefenceLabel.SetColor(Color.black);

			//機動性能
			_AgilityLabel.SetParam( CharaParamUtility.GetAgility( character_id, level ) );

			//表ステの色黒
			_AgilityLabel.SetColor(Color.black);
		}

        /// <summary>
        /// コスチュームのパラメータセット
        /// </summary>
        public void SetCostumeParam( int in_costumeId, int in_level, int in_skill1Level, int in_skill2Level )
        {
            // The costume master record, indexed by costume id, supplies two skill ids and the
            // name. Defence and agility come from CharaParamUtility using the same id and level,
            // while _AttackLabel, _Awake and _Skill3 are left untouched.
            MasterCharacterCostumeData masterData =
                GameSystem.instance.master_data_service.masterCharacterCostumes[in_costumeId];

            //耐久性能
            _DefenceLabel.SetParam( CharaParamUtility.EnduranceParam( in_costumeId, in_level ) );

            //機動性能
            _AgilityLabel.SetParam( CharaParamUtility.AgilityParam( in_costumeId, in_level ) );

            // Only two skill slots are filled for a costume, so _Skill3 keeps whatever an earlier
            // call showed.
            _Skill1.SetParam( masterData.skillId1, in_skill1Level );
            _Skill2.SetParam( masterData.skillId2, in_skill2Level );

            //コスチュームの名前をセット
            _Name.text = masterData.costumeName;
        }


        /// <summary>
        /// パラメータの色を変更
        /// 耐久
        /// 機動
        /// </summary>
        /// <param name="in_defence"></param>
        /// <param name="in_agility"></param>
        /// <param name="in_upperDefence"></param>
        /// <param name="in_upperAgility"></param>
        public void SetCostumeText( int in_defence, int in_agility, int in_upperDefence = -1, int in_upperAgility = -1 )
        {
            //耐久の色
            _DefenceLabel.SetParam( in_defence, in_upperDefence );

            //機動の色
            _AgilityLabel.SetParam( in_agility, in_upperAgility );
        }


        /// <summary>
        /// パラメータの色を変更
        /// 耐久
        /// 機動
        /// </summary>
        /// <param name="in_defence"></param>
        /// <param name="in_agility"></param>
        public void SetCostumeText( string in_defence, string in_agility )
        {
            //耐久の色
            _DefenceLabel.SetParam( in_defence );

            //機動の色
            _AgilityLabel.SetParam( in_agility );
        }


        /// <summary>
        /// 現在値の色のみ変更
        /// </summary>
        /// <param name="in_color"></param>
        public void SetCostumeColor( Color in_color )
        {
            //耐久
            _DefenceLabel.SetColor( in_color );

            //機動
            _AgilityLabel.SetColor( in_color );
        }


        /// <summary>
        /// 武器のパラメータセット
        /// </summary>
        public void SetWeaponParam( int in_weaponId, int in_level, int in_skill1Level, int in_skill2Level, int in_evolution, 
            int in_evolutionMax )
        {
            // The weapon master record, indexed by weapon id, supplies two skill ids and the name.
            // Defence, agility and _Skill3 stay as earlier calls left them.
            MasterCharacterWeaponsData masterData = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weaponId];

            //攻撃性能
            _AttackLabel.SetParam( CharaParamUtility.AttackParam( in_weaponId, in_level ) );

            //覚醒
            _Awake.SetParam( in_evolution, in_evolutionMax );

            //スキルのラベルをセット
            _Skill1.SetParam( masterData.skillId1, in_skill1Level );

            _Skill2.SetParam( masterData.skillId2, in_skill2Level );

            //武器の名前をセット
            _Name.text = masterData.weaponName;
        }

        /// <summary>
        /// パラメータの色を変更
        /// 攻撃
        /// </summary>
        public void SetWeaponText( int in_attack, int in_upperAttack = -1 )
        {
            // in_upperAttack defaults to -1 and is passed on unchanged, as the defence and agility
            // upper values are in SetCostumeText.
            _AttackLabel.SetParam( in_attack, in_upperAttack );
        }


        /// <summary>
        /// パラメータの色を変更
        /// 攻撃
        /// </summary>
        public void SetWeaponText( string in_text )
        {
            // The string overload shows text supplied by the caller in place of a computed number.
            _AttackLabel.SetParam( in_text );
        }



        /// <summary>
        /// スキルの値を文字列で返し、色を変更
        /// </summary>
        /// <param name="in_text"></param>
        public void SetSkill1Text( string in_text )
        {
            // Only the first skill slot has text and colour setters here; slots 2 and 3 can change
            // only through the Param methods.
            _Skill1.SetNowLevelText( in_text );
        }

        /// <summary>
        /// スキルラベルの色変更
        /// </summary>
        /// <param name="in_color"></param>
        public void SetSkill1Color( Color in_color )
        {
            _Skill1.SetNowLevelColor( in_color );
        }


        /// <summary>
        /// 得意武器の色の変更
        /// </summary>
        /// <param name="in_color"></param>
        public void SetWeaponColor( Color in_color )
        {
            //攻撃
            _AttackLabel.SetColor( in_color );
        }


        // ======================================================
        //	プライベートメソッド
        // ======================================================
        /// <summary>
        /// スキルIDからスキル名を参照し、文字をセットする
        /// </summary>
        private string SetSkillLabel( int in_skillId )
        {
            // Ids of zero or below mean no skill and return the fixed "none" label without reading
            // master data. For example, 0 returns that label, and 12 returns the name stored for
            // skill 12.
            if( in_skillId <= 0 )
            {
                return "なし";
            }

            //スキルのマスターデータを参照
            MasterSkills masterSkillData = GameSystem.instance.master_data_service.masterSkills;

            // Any positive id is used directly as an index into the master skills.
            return masterSkillData[in_skillId].skillName;
        }

	}
}
