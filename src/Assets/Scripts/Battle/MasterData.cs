/*
 * Groups the character, costume and weapon master tables, each created empty.
 */
using UnityEngine;
using Master;

namespace Battle
{
  public class MasterData
  {
    public MasterCharacters characters_ = new MasterCharacters();
    public MasterCharacterCostumes costumes_ = new MasterCharacterCostumes();
    public MasterCharacterWeapons weapons_ = new MasterCharacterWeapons();
  }
}
