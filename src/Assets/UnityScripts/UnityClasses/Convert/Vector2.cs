/*
 * Converts Unity Vector2 values to Lua through the global Vector2.New(x, y) and back by reading
 * the x and y fields of a table.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses.Convert {
	public static class Vector2 {
		public static void Push(ILuaState lua, UnityEngine.Vector2 vector) {

			lua.GetGlobal("Vector2");
			lua.GetField(-1, "New");
			lua.Remove(-2);

			lua.PushNumber(vector.x);
			lua.PushNumber(vector.y);

			lua.Call(2, 1);

		}

		public static UnityEngine.Vector2 Get(ILuaState lua, int index) {
			float x = 0;
			float y = 0;
			if (lua.IsTable(index)) {
				lua.GetField(index, "x");
				x = (float)lua.ToNumber(-1);
				lua.GetField(index, "y");
				y = (float)lua.ToNumber(-1);
				lua.Pop(2);
			}
			else {
				Debug.LogError("UniLuaHelper.UnityClasses.Vector2.Get() not table.");
			}
			// A non-table argument logs an error and returns the zero vector.
			return new UnityEngine.Vector2(x, y);
		}
	}
}
