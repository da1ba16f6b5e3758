/*
 * Converts Unity quaternions to Lua by calling the Lua global Quaternion.New(x, y, z, w), and back
 * by reading the x, y, z and w fields of a table.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses.Convert {
	public static class Quaternion {
		public static void Push(ILuaState lua, UnityEngine.Quaternion quaternion) {

			lua.GetGlobal("Quaternion");
			lua.GetField(-1, "New");
			// Removing the Quaternion table leaves New below its four arguments, as Call expects;
			// its one result replaces them all.
			lua.Remove(-2);
			
			lua.PushNumber(quaternion.x);
			lua.PushNumber(quaternion.y);
			lua.PushNumber(quaternion.z);
			lua.PushNumber(quaternion.w);
			
			lua.Call(4, 1);
		}

		public static UnityEngine.Quaternion Get(ILuaState lua, int index) {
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
				Debug.LogError("UniLuaHelper.UnityClasses.Quaternion.Get() not table.");
			}
			return new UnityEngine.Quaternion(x, y, z, w);
		}
	}
}
