/*
 * Exposes a party to Lua, returning its members as new Lua character wrappers.
 */
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.Party")]
    public class Party
    {
      private Battle.Party instance_;

      public Party(Battle.Party instance)
      {
        instance_ = instance;
      }

      public Character[] GetMembers()
      {
        return UniLuaHelper.Utility.ConvertClassArray(instance_.characters, (a) => new Character(a));
      }
    }
  }
}
