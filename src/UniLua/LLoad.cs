namespace UniLua
{
	/// <summary>
	/// ILoadInfo
	/// </summary>
	public interface ILoadInfo
	{
		int ReadByte() ;
		int PeekByte() ;
	}
}
