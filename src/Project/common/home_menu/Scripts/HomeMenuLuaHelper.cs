/*
 * Lua-side HomeMenu.System proxy. Its constructor ignores its argument and stores nothing.
 */
using UnityEngine;
using LitJson;

namespace HomeMenu.Lua
{ 
  public class HomeMenuSystem
  {
    public HomeMenuSystem(HomeCharacterSystem system)
    {
    }
  }
}
