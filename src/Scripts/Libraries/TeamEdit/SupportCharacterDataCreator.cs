/*
 * Builds a support-eligibility list for one character by matching master support entries against a
 * list of owned characters. For each master entry, in master order, every character in
 * in_character_list whose id equals the entry's characterIdSupport yields one
 * SupportCharacterData. The output therefore follows master order, a duplicated character yields
 * duplicate entries, and characters with no entry are left out.
 */
using System.Collections.Generic;
using WebClient.Struct;


public static class SupportCharacterDataCreator
{
    public static List<SupportCharacterData> getSupportCharacterDataList(Character in_support_character, List<Character> in_character_list)
    {
        bool k = true;
        List<SupportCharacterData> containerData = new List<SupportCharacterData>();
        List<MasterCharacterSupportData> list = GameSystem.instance.master_data_service.masterCharacterSupports[in_support_character.characterId];
        for (int i = 0; i < list.Count; i++)
        {
            foreach (Character chara in in_character_list)
            {
                if (chara.characterId == list[i].characterIdSupport)
                {
                    bool isLeaderLevelOk = false;
                    bool isSupportCharaLevelOk = false;

                    if (in_support_character.level >= list[i].needLevel)
                    {
                        isLeaderLevelOk = true;
                    }

                    // Character id 25 is checked against the user's level from GameSystem rather
                    // than its own level; every other id is checked against chara.level.
                    if (chara.characterId == 25)
                    {
                        if (GameSystem.instance.user_parameter_.user_data_.userLevel >= list[i].needLevelSupport)
                        {
                            isSupportCharaLevelOk = true;
                        }
                    }
                    else
                    {
                        if (chara.level >= list[i].needLevelSupport)
                        {
                            isSupportCharaLevelOk = true;
                        }
                    }

                    SupportCharacterData data = new SupportCharacterData();
                    data.support_chara_id_ = chara.characterId;
                    // Because == binds tighter than &&, this is true only when both checks pass.
                    // For example, needLevel 10 with level 12 passes, but needLevelSupport 5 with
                    // a support level of 3 fails, so is_support is false.
                    data.is_support = (isLeaderLevelOk && isSupportCharaLevelOk == k);
                    containerData.Add(data);
                }
            }
        }

        return containerData;
    }
}
