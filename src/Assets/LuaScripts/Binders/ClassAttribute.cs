/*
 * ClassAttribute marks a class for binding under a Lua library name, and NotBindAttribute marks
 * members to leave out.
 */
using System;

namespace UniLuaBinder
{
	/// <summary>
	/// Luaにクラスとしてバインドする（名前はLua側のライブラリ名）
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class ClassAttribute : Attribute
	{
		public string name { get; private set; }

		public ClassAttribute( string name )
		{
			this.name = name;
		}
	}

	/// <summary>
	/// バインドしないメンバー
	/// </summary>
	public class NotBindAttribute : Attribute
	{
	}
}
