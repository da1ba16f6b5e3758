/*
 * Converts Unity Vector4 values to Lua through the global Vector4.New(x, y, z, w) and back by
 * reading the x, y, z and w fields of a table.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses.Convert {
	public static class Vector4 {
		public static void Push(ILuaState lua, UnityEngine.Vector4 vector) {

			lua.GetGlobal("Vector4");
			lua.GetField(-1, "New");
			lua.Remove(-2);

			lua.PushNumber(vector.x);
			lua.PushNumber(vector.y);
			lua.PushNumber(vector.z);
			lua.PushNumber(vector.w);

			// Call(4, 1) consumes New and its four arguments and leaves the single result as the
			// pushed value.
			lua.Call(4, 1);
		}

		public static UnityEngine.Vector4 Get(ILuaState lua, int index) {
			float x = 0;
			float y = 0;
			float z = 0;
			float w = 0;
			if (lua.IsTable(index)) {
				lua.GetField(index, "x");
				x = (float)lua.ToNumber(-1);
				lua.GetField(index, "y");
				y = (float)lua.ToNumber(-1);
				lua.GetField(index, "z");
				z = (float)lua.ToNumber(-1);
				lua.GetField(index, "w");
				w = (float)lua.ToNumber(-1);
				lua.Pop(4);
			}
			else {
				Debug.LogError("UniLuaHelper.UnityClasses.Vector4.Get() not table.");
			}
			return new UnityEngine.Vector4(x, y, z, w);
		}
	}
}
