/*
 * Contract for C# handles to Lua values that can push their value onto a stack.
 */
using UniLua;

namespace UniLuaHelper
{
	/// <summary>
	/// Luaの値を参照しているC#のオブジェクト（Utility.PushObjectは参照先の値を積む）
	/// </summary>
	public interface ILuaReference
	{
		void Push( ILuaState lua );
	}
}
