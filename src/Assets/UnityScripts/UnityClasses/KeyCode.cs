/*
 * Publishes UnityEngine.KeyCode to Lua as one global named by the literal string
 * UnityClasses.KeyCode.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses {
	public static class KeyCode {
		public static void RegisterTable(ILuaState lua) {
			Utility.CreateEnumLuaTable(lua, typeof(UnityEngine.KeyCode));
			lua.SetGlobal("UnityClasses.KeyCode");
		}
	}
}
