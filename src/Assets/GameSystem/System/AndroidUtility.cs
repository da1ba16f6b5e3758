/// <summary>
/// Android 端末の情報
/// </summary>
public static class AndroidUtility
{
	/// <summary>
	/// 端末のモデル名(Android 端末でなければ空)
	/// </summary>
	public static string GetModelName()
	{
		return string.Empty;
	}
}
