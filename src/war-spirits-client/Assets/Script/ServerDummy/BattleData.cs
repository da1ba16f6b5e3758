/*
 * Asset holding dummy battle input: a battle kind, party data, a random seed and a flag concerning
 * that seed.
 */
using static Definitions;
using UnityEngine;

namespace Battle.ServerDummy
{
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/ServerDummy/BattleData", fileName = "BattleData")]
    public class BattleData : ScriptableObject
    {
        public BattleKind kind_;
        public PartyData[] parties_ = null;
        public int random_seed_;
        public bool dont_use_random_seed_ = false;
    }
}
