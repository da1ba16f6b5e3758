/*
 * Shows the player's party beside the enemy during a quest event. Show picks a two-member or
 * five-member layout by party type, tweens the root panel to that layout's position, and fills the
 * labels and member rows only when the tween completes. Each row gets a face icon from the atlas
 * given to SetAtlas, a weapon type icon, and one or two matchup icons comparing its weapon with
 * the enemy weapons. Matchups follow a three-way cycle among weapon types 0, 1 and 2, computed by
 * ThreeStandOff and mapped to sprites by TexName. SetAtlas has to run before the tween finishes,
 * or the faces use whatever atlas is stored then.
 */
using System;
using UnityEngine;
using WebClient.API;
using System.Collections.Generic;

namespace Quest
{
    public class QuestTeamInfo : MonoBehaviour
    {
        /// <summary>
        /// Holds the atlas for member faces. It is set by SetAtlas and read only by SetDuoParty and
        /// SetQuintetParty, which run from Show's tween completion.
        /// </summary>
        private UIAtlas battle_chara_icon_atlas_;

        /// <summary>
        /// 数別パーティ情報
        /// </summary>
        [Serializable]
        private class PartyInfo
        {
            public UILabel _AttackLabel;
            public UILabel _DefenceLabel;
            /// <summary>
            /// Rows are filled in list order. SetDuoParty handles indexes 0 and 1 and
            /// SetQuintetParty handles indexes 0 to 4, so extra rows are left as they were.
            /// </summary>
            public List<PlayerInfo> _PlayerList = new List<PlayerInfo>();
        }

        /// <summary>
        /// プレイヤー情報
        /// </summary>
        [Serializable]
        private class PlayerInfo
        {

            /// <summary>
            /// _AdvantageA always shows the matchup against the first enemy weapon. _AndObject and
            /// _AdvantageB appear only when a second enemy weapon id is nonzero.
            /// </summary>
            [SerializeField] private UISprite _AdvantageA;    //優劣A
            [SerializeField] private GameObject _AndObject;
            [SerializeField] private UISprite _AdvantageB;    //優劣B(レイド)
            [SerializeField] private UISprite _Type;    //種類
            [SerializeField] private UISprite _Face;    //顔
            /// <summary>
            /// 通常ミッションの武器情報
            /// </summary>
            public void PlayerInfoSetting(int weapon_id, int ene_weapon_id)
            {
                // Passing 0 as the second enemy weapon takes the single-matchup branch of the
                // three-argument overload, which hides _AndObject and _AdvantageB.
                PlayerInfoSetting(weapon_id, ene_weapon_id, 0);
            }

            /// <summary>
            /// レイドの武器情報。
            /// </summary>
            public void PlayerInfoSetting(int weapon_id, int ene_u_weapon_id, int ene_p_weapon_id)
            {
                // A zero second enemy weapon id means there is no second enemy. Visibility is set
                // on every call, so a row reused after a two-enemy setup hides its second icon
                // again.
                if (ene_p_weapon_id != 0)
                {
                    _AdvantageA.gameObject.SetActive(true);
                    _AndObject.SetActive(true);
                    _AdvantageB.gameObject.SetActive(true);
                }
                else
                {
                    _AdvantageA.gameObject.SetActive(true);
                    _AndObject.SetActive(false);
                    _AdvantageB.gameObject.SetActive(false);
                }

                // The row's own weapon and the first enemy weapon are looked up by id in the
                // character weapon master, and each weaponType drives the matchup.
                var weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[weapon_id];
                var weapon_data_ene_u = GameSystem.instance.master_data_service.masterCharacterWeapons[ene_u_weapon_id];
                // Example: weapon type 0 against type 1 gives 1, which TexName maps to the
                // advantageous icon. Type 0 against type 2 gives 2, the disadvantage icon.
                var advA = ThreeStandOff(weapon_data.weaponType, weapon_data_ene_u.weaponType);
                _AdvantageA.spriteName = TexName(advA);
                if (ene_p_weapon_id != 0)
                {
                    // This is looked up only when a second enemy weapon exists, so an id of 0
                    // never reaches the master table here.
                    var weaponDataEnePMoney = GameSystem.instance.master_data_service.masterCharacterWeapons[ene_p_weapon_id];
                    var advB = ThreeStandOff(weapon_data.weaponType, weaponDataEnePMoney.weaponType);
                    _AdvantageB.spriteName = TexName(advB);
                }
                // The type icon reflects only the row's own weapon, not the enemies' weapons.
                _Type.spriteName = WeaponTypeTexName(weapon_data.weaponType);
            }

            public void SetCharaFaceSprite(UIAtlas atlas_data,int character_id)
            {
                _Face.atlas = atlas_data;
                // The id is zero-padded to two digits. Character id 5 gives "battle_icon_0_05",
                // and 24 gives "battle_icon_0_24".
                _Face.spriteName = string.Format("battle_icon_0_{0:00}", character_id);
                // Resizes the widget to the native pixel size of the newly chosen sprite.
                _Face.MakePixelPerfect();
            }
        }

        /// <summary>
        /// _Root is the panel that Show moves between the two layout positions below.
        /// </summary>
        [SerializeField] private GameObject _Root;
        [SerializeField] private GameObject _DuoParty;
        [SerializeField] private GameObject _QuintetParty;
        [SerializeField] private PartyInfo _DuoPartyInfo = new PartyInfo();
        [SerializeField] private PartyInfo _QuintetPartyInfo = new PartyInfo();

        /// <summary>
        /// These are local target positions for _Root, used as the tween destination for the duo
        /// and quintet layouts.
        /// </summary>
        private Vector3 _DuoInfoPosition = new Vector3(-457, -299, 0);
        private Vector3 _QuintetInfoPosition = new Vector3(-638, -299, 0);

        public void SetAtlas(UIAtlas battle_chara_icon)
        {
            battle_chara_icon_atlas_ = battle_chara_icon;
        }

        public void Show(int event_type, questNextRespons.randomEventData.battleData.userData in_user_data, int total_attack, int total_def, questNextRespons.randomEventData.battleData.enemyData enemy_data,int in_party_type)
        {
            // Starts from the duo layout and overrides it only when the party type is 3. Each call
            // therefore sets the visibility of both layout objects afresh.
            var party_info_pos = _DuoInfoPosition;
            _DuoParty.SetActive(true);
            _QuintetParty.SetActive(false);

            if (in_party_type == 3)
            {
                party_info_pos = _QuintetInfoPosition;
                _DuoParty.SetActive(false);
                _QuintetParty.SetActive(true);
            }


            // Rows are filled only in the tween's completion callback, 0.15 seconds later. The
            // lambda captures the arguments, and the labels keep their old values while the panel
            // moves.
            LeanTween.moveLocal(_Root.gameObject, party_info_pos, 0.15f)
                .setOnComplete(() =>
                {
                    // Event type 6 always passes both enemy weapon ids. Rows still show a single
                    // icon if weaponId2 is 0, because they test for a nonzero id.
                    if (event_type == 6)
                    {
                        if(in_party_type == 3)
                        {
                            SetQuintetParty(in_user_data, total_attack, total_def,
                            enemy_data.weaponId1, enemy_data.weaponId2);
                        }
                        else
                        {
                            SetDuoParty(in_user_data, total_attack, total_def,
                            enemy_data.weaponId1, enemy_data.weaponId2);
                        }
                    }
                    else
                    {
                        // A characterId2 of -1 marks a single enemy. The second id is then omitted
                        // and defaults to 0, so each row shows one matchup icon.
                        if (enemy_data.characterId2 == -1)
                        {
                            if(in_party_type == 3)
                            {
                                SetQuintetParty(in_user_data, total_attack, total_def, enemy_data.weaponId1);
                            }
                            else
                            {
                                SetDuoParty(in_user_data, total_attack, total_def, enemy_data.weaponId1);
                            }
                        }
                        else
                        {
                            if (in_party_type == 3)
                            {
                                SetQuintetParty(in_user_data, total_attack, total_def,
                            enemy_data.weaponId1, enemy_data.weaponId2);
                            }
                            else
                            {
                                SetDuoParty(in_user_data, total_attack, total_def,
                            enemy_data.weaponId1, enemy_data.weaponId2);
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Row 0 always uses the user's own weapon and the fixed face id 24. Row 1 uses weaponId_1
        /// and characterId_1 minus one, so characterId_1 of 3 shows "battle_icon_0_02". Both
        /// branches in each case end in the same three-argument row overload, with 0 meaning no
        /// second enemy.
        /// </summary>
        private void SetDuoParty(questNextRespons.randomEventData.battleData.userData in_user_data,
            int in_total_atk,
            int in_total_def,
            int in_enemy_weapon_Id1, int in_enemy_weapon_Id2 = 0)
        {
            _DuoPartyInfo._AttackLabel.text = string.Format("{0}", in_total_atk);
            _DuoPartyInfo._DefenceLabel.text = string.Format("{0}", in_total_def);

            // idx tracks the row position, because the switch maps each position to a specific
            // user weapon field and character field. Rows past index 1 match no case and are not
            // touched.
            int idx = 0;
            foreach (var player in _DuoPartyInfo._PlayerList)
            {
                switch (idx)
                {
                    case 0:
                        if (in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.userWeaponId, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.userWeaponId, in_enemy_weapon_Id1);
                        }
                        // Slot 0 gets the fixed face id 24 whatever in_user_data holds.
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, 24);
                        break;
                    case 1:
                        if(in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_1, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_1, in_enemy_weapon_Id1);
                        }
                        // Character ids are shifted down by one before the sprite name is
                        // formatted.
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, in_user_data.characterId_1-1);
                        break;
                }

                ++idx;
            }
        }

        /// <summary>
        /// Rows 0 and 1 use the same mapping as SetDuoParty. Row n, for n from 1 to 4, uses
        /// weaponId_n and characterId_n minus one. Rows past index 4 match no case and are skipped.
        /// </summary>
        private void SetQuintetParty(questNextRespons.randomEventData.battleData.userData in_user_data,
            int in_total_atk, 
            int in_total_def, 
            int in_enemy_weapon_Id1, int in_enemy_weapon_Id2 = 0)
        {
            _QuintetPartyInfo._AttackLabel.text = string.Format("{0}", in_total_atk);
            _QuintetPartyInfo._DefenceLabel.text = string.Format("{0}", in_total_def);

            int idx = 0;
            foreach (var player in _QuintetPartyInfo._PlayerList)
            {
                switch (idx)
                {
                    case 0:
                        if (in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.userWeaponId, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.userWeaponId, in_enemy_weapon_Id1);
                        }
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, 24);
                        break;
                    case 1:
                        if (in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_1, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_1, in_enemy_weapon_Id1);
                        }
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, in_user_data.characterId_1-1);
                        break;
                    case 2:
                        if (in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_2, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_2, in_enemy_weapon_Id1);
                        }
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, in_user_data.characterId_2-1);
                        break;
                    case 3:
                        if (in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_3, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_3, in_enemy_weapon_Id1);
                        }
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, in_user_data.characterId_3 - 1);
                        break;
                    case 4:
                        if (in_enemy_weapon_Id2 != 0)
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_4, in_enemy_weapon_Id1, in_enemy_weapon_Id2);
                        }
                        else
                        {
                            player.PlayerInfoSetting(in_user_data.weaponId_4, in_enemy_weapon_Id1);
                        }
                        player.SetCharaFaceSprite(battle_chara_icon_atlas_, in_user_data.characterId_4 - 1);
                        break;
                }

                ++idx;
            }
        }

        /// <summary>
        /// テクスチャー名返すやつ
        /// </summary>
        private static string TexName(int type)
        {
            // Maps a ThreeStandOff result to a matchup sprite: 0 is even, 1 is advantageous and 2
            // is disadvantage. Any other value keeps the even icon, which is set as the default
            // here.
            var texture_name = "common_icon_evenness";
            switch (type)
            {
                case 0:
                    texture_name = "common_icon_evenness";
                    break;
                case 1:
                    texture_name = "common_icon_advantageous";
                    break;
                case 2:
                    texture_name = "common_icon_disadvantage";
                    break;
                default:
                    break;
            }
            return texture_name;
        }

        private static string WeaponTypeTexName(int type)
        {
            // Maps weapon types 0, 1 and 2 to the short, middle and long icons. An unknown type
            // shows the short icon because that is the initial value.
            var texture_name = "common_icon_short";
            switch (type)
            {
                case 0:
                    texture_name = "common_icon_short";
                    break;
                case 1:
                    texture_name = "common_icon_middle";
                    break;
                case 2:
                    texture_name = "common_icon_long";
                    break;
                default:
                    break;
            }
            return texture_name;
        }

        private static int ThreeStandOff(int my, int ene)
        {
            // Returns 0 for even, 1 when my beats ene, and 2 when ene beats my, in the cycle 0
            // beats 1, 1 beats 2, 2 beats 0. Equal types, and any type outside 0 to 2, match no
            // inner case and keep 0. Example: my 2 against ene 1 returns 2, and my 2 against ene 0
            // returns 1.
            int val = 0;
            if (my == ene)
            {
                val = 0;
            }
            switch (my)
            {
                case 0:
                    switch (ene)
                    {
                        case 1:
                            val = 1;
                            break;
                        case 2:
                            val = 2;
                            break;
                    }
                    break;
                case 1:
                    switch (ene)
                    {
                        case 0:
                            val = 2;
                            break;
                        case 2:
                            val = 1;
                            break;
                    }
                    break;
                case 2:
                    switch (ene)
                    {
                        case 0:
                            val = 1;
                            break;
                        case 1:
                            val = 2;
                            break;
                    }
                    break;
            }
            return val;
        }
    }
}
