/*
 * Parsed equip reply: new episode entries, dear level and exp before and after, exp added, and
 * nextDearLevelExp.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentEquipRespons : ApiStructBase
    {

        public List<NewEpisodeData> newEpisode;

        // 装備されたキャラクターの情報
        public int beforeDearLevel;
        public int afterDearLevel;
        public int beforeExp;
        public int afterExp;

        public int addExp;
        public int nextDearLevelExp;

    }
}
