/*
 * Contract for a binder that registers its members into a given Lua state through LoadTo.
 */
using UniLua;

namespace UniLuaBinder
{
	/// <summary>
	/// Luaにバインドするクラス（UniLuaGlue.*）の共通インターフェース
	/// UniLuaHelper.LuaState.Require<T>()がLoadToを呼ぶ
	/// </summary>
	public interface BindInterface
	{
		void LoadTo( ILuaState lua );
	}
}
