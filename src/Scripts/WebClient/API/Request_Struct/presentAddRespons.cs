/*
 * Parsed reply: new episode entries, dear level now and after, a weapon name, and reinforce points
 * before, after and added. It also holds counts before and after, a newFlg and a costume name.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddRespons : ApiStructBase
    {

        public List<NewEpisodeData> newEpisode;
        public int nowDearLevel;
        public int afterDearLevel;
        public string weaponName;
        public int beforeReinforcePoint;
        public int afterReinforcePoint = 0;
        public int addReinforcePoint = 0;
        public int beforeCount;
        public int afterCount;
        public int newFlg;
        public string costumeName;

    }
}
