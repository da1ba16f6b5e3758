/*
 * Converts Unity Vector3 values to Lua through the global Vector3.New(x, y, z) and back by reading
 * the x, y and z fields of a table.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses.Convert {
	public static class Vector3 {
		public static void Push(ILuaState lua, UnityEngine.Vector3 vector) {

			lua.GetGlobal("Vector3");
			lua.GetField(-1, "New");
			lua.Remove(-2);

			lua.PushNumber(vector.x);
			lua.PushNumber(vector.y);
			lua.PushNumber(vector.z);

			lua.Call(3, 1);
		}

		public static UnityEngine.Vector3 Get(ILuaState lua, int index) {
			float x = 0;
			float y = 0;
			float z = 0;
			if (lua.IsTable(index)) {
				lua.GetField(index, "x");
				x = (float)lua.ToNumber(-1);
				lua.GetField(index, "y");
				y = (float)lua.ToNumber(-1);
				lua.GetField(index, "z");
				z = (float)lua.ToNumber(-1);
				// Pops the three field values GetField pushed; since they pile up above the table,
				// index must be absolute.
				lua.Pop(3);
			}
			else {
				Debug.LogError("UniLuaHelper.UnityClasses.Vector3.Get() not table.");
			}
			return new UnityEngine.Vector3(x, y, z);
		}
	}
}
