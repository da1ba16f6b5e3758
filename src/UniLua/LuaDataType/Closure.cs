namespace UniLua
{
	/// <summary>
	/// ClosureType
	/// </summary>
	public enum ClosureType
	{
		LUA = 0,
		CSHARP
	}

	/// <summary>
	/// CSharpFunctionDelegate
	/// </summary>
	public delegate int CSharpFunctionDelegate(ILuaState state);

}
