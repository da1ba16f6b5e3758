/*
 * Moves a UnityEngine.Color between C# and a Lua table with numeric fields r, g, b and a.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses.Convert {
	public class Color {
		public Color() {}

		public static void Push(ILuaState lua, UnityEngine.Color color) {
			lua.NewTable();

			lua.PushNumber(color.r);
			lua.SetField(-2, "r");

			lua.PushNumber(color.g);
			lua.SetField(-2, "g");

			lua.PushNumber(color.b);
			lua.SetField(-2, "b");

			lua.PushNumber(color.a);
			lua.SetField(-2, "a");
		}

		public static UnityEngine.Color Get(ILuaState lua, int index) {
			float r = 0;
			float g = 0;
			float b = 0;
			float a = 0;
			if (lua.IsTable(index)) {
				// The four GetField pushes stay on the stack until Pop(4), so index must be an
				// absolute position; a non-table logs an error and yields Color(0,0,0,0).
				lua.GetField(index, "r");
				r = (float)lua.ToNumber(-1);
				lua.GetField(index, "g");
				g = (float)lua.ToNumber(-1);
				lua.GetField(index, "b");
				b = (float)lua.ToNumber(-1);
				lua.GetField(index, "a");
				a = (float)lua.ToNumber(-1);
				lua.Pop(4);
			}
			else {
				Debug.LogError("UniLuaHelper.UnityClasses.Color.Pull() not table.");
			}
			return new UnityEngine.Color(r, g, b, a);
		}
	}
}
