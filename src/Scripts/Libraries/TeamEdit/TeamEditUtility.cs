/*
 * Converts team data in both directions between Party, which has numbered fields, and PartyData,
 * which has slot arrays. convertPartyData reads five main slots and three support slots from a
 * Party. convertParty writes those same fields back and takes the party number and type from its
 * caller. Array index n maps to the fields ending in n+1, so a change to one method's mapping has
 * to be made in the other as well.
 */
using WebClient.Struct;
using TeamEdit;

namespace TeamEdit
{
    public class TeamEditUtility
    {
        public static PartyData convertPartyData(Party in_party)
        {
            // The method writes main_team_ at indexes 0 to 4 and support_team_ at 0 to 2 without
            // creating either array, so a new PartyData must already supply at least five and
            // three slots.
            PartyData party_data = new PartyData();

            party_data.team_name_ = in_party.teamName;

            // メインチーム
            {
                // Each main slot gets a fresh MainTeam holding character, skill flag, weapon and
                // costume ids; index 0 takes the fields suffixed 1.
                PartyData.MainTeam main1 = new PartyData.MainTeam();
                main1.character_id_ = in_party.characterId1;
                main1.skill_flag_ = in_party.skillFlg1;
                main1.weapon_id_ = in_party.weaponId1;
                main1.costume_id_ = in_party.costumeId1;

                party_data.main_team_[0] = main1;
            }

            {
                PartyData.MainTeam main2 = new PartyData.MainTeam();
                main2.character_id_ = in_party.characterId2;
                main2.skill_flag_ = in_party.skillFlg2;
                main2.weapon_id_ = in_party.weaponId2;
                main2.costume_id_ = in_party.costumeId2;

                party_data.main_team_[1] = main2;
            }

            {
                PartyData.MainTeam main3 = new PartyData.MainTeam();
                main3.character_id_ = in_party.characterId3;
                main3.skill_flag_ = in_party.skillFlg3;
                main3.weapon_id_ = in_party.weaponId3;
                main3.costume_id_ = in_party.costumeId3;

                party_data.main_team_[2] = main3;
            }


            {
                PartyData.MainTeam main4 = new PartyData.MainTeam();
                main4.character_id_ = in_party.characterId4;
                main4.skill_flag_ = in_party.skillFlg4;
                main4.weapon_id_ = in_party.weaponId4;
                main4.costume_id_ = in_party.costumeId4;

                party_data.main_team_[3] = main4;
            }

            {
                PartyData.MainTeam main5 = new PartyData.MainTeam();
                main5.character_id_ = in_party.characterId5;
                main5.skill_flag_ = in_party.skillFlg5;
                main5.weapon_id_ = in_party.weaponId5;
                main5.costume_id_ = in_party.costumeId5;

                party_data.main_team_[4] = main5;
            }

            // サポートチーム
            {
                // Support slots carry only a character id; supportCharacterId1 to 3 fill indexes 0
                // to 2.
                PartyData.SupportTeam support1 = new PartyData.SupportTeam();
                support1.support_character_id_ = in_party.supportCharacterId1;

                party_data.support_team_[0] = support1;
            }

            {
                PartyData.SupportTeam support2 = new PartyData.SupportTeam();
                support2.support_character_id_ = in_party.supportCharacterId2;

                party_data.support_team_[1] = support2;
            }

            {
                PartyData.SupportTeam support3 = new PartyData.SupportTeam();
                support3.support_character_id_ = in_party.supportCharacterId3;

                party_data.support_team_[2] = support3;
            }

            return party_data;
        }


        /// <summary>
        /// in_party_data must hold at least five main and three support entries, since each is read
        /// by index; in_party_no and in_party_type are copied straight into partyNo and partyType.
        /// </summary>
        public static Party convertParty(PartyData in_party_data, int in_party_no, int in_party_type)
        {
            Party party = new Party();

            party.teamName = in_party_data.team_name_;
            party.partyNo = in_party_no;
            party.partyType = in_party_type;

            // Fields are copied one kind at a time (character ids, then weapons, costumes and
            // skill flags), each from main_team_ index n-1 into the field suffixed n.
            party.characterId1 = in_party_data.main_team_[0].character_id_;
            party.characterId2 = in_party_data.main_team_[1].character_id_;
            party.characterId3 = in_party_data.main_team_[2].character_id_;
            party.characterId4 = in_party_data.main_team_[3].character_id_;
            party.characterId5 = in_party_data.main_team_[4].character_id_;

            party.weaponId1 = in_party_data.main_team_[0].weapon_id_;
            party.weaponId2 = in_party_data.main_team_[1].weapon_id_;
            party.weaponId3 = in_party_data.main_team_[2].weapon_id_;
            party.weaponId4 = in_party_data.main_team_[3].weapon_id_;
            party.weaponId5 = in_party_data.main_team_[4].weapon_id_;

            party.costumeId1 = in_party_data.main_team_[0].costume_id_;
            party.costumeId2 = in_party_data.main_team_[1].costume_id_;
            party.costumeId3 = in_party_data.main_team_[2].costume_id_;
            party.costumeId4 = in_party_data.main_team_[3].costume_id_;
            party.costumeId5 = in_party_data.main_team_[4].costume_id_;

            party.skillFlg1 = in_party_data.main_team_[0].skill_flag_;
            party.skillFlg2 = in_party_data.main_team_[1].skill_flag_;
            party.skillFlg3 = in_party_data.main_team_[2].skill_flag_;
            party.skillFlg4 = in_party_data.main_team_[3].skill_flag_;
            party.skillFlg5 = in_party_data.main_team_[4].skill_flag_;

            party.supportCharacterId1 = in_party_data.support_team_[0].support_character_id_;
            party.supportCharacterId2 = in_party_data.support_team_[1].support_character_id_;
            party.supportCharacterId3 = in_party_data.support_team_[2].support_character_id_;

            return party;
        }
    }
}
