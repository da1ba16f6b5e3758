namespace WebClient
{
	/// <summary>
	/// HTTPメソッド
	/// </summary>
	public enum MethodType
	{
		GET,
		POST,
		PUT,
		DELETE,
		HEAD,
	}
}
