/*
 * Bound to Lua as HomeMenu.System, but it declares no members for scripts to call.
 */
using UnityEngine;

[UniLuaBinder.Class("HomeMenu.System")]
public class HomeMenuLuaSystem
{
}
