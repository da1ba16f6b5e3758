/*
 * Parsed reply: reinforce points before and after, plus lists of new weapon and costume entries,
 * each a name with its id.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddAllRespons : ApiStructBase
    {

        public int beforeReinforcePoint;
        public int afterReinforcePoint;
        public List<NewWeaponData> newWeponList;
        public List<NewCostumeData> newCostumeList;

        public class NewWeaponData
        {
            public string weaponName;
            public int weaponId;
        }

        public class NewCostumeData
        {
            public string costumeName;
            public int costumeId;
        }

    }
}
