namespace WebClient
{
	/// <summary>
	/// HttpRequestのステータス
	/// </summary>
	public enum HttpRequestStatus
	{
		IDLE,			// 待機中
		BUZY,			// 通信中
		SUCCESS,		// 成功
		ERROR,			// 失敗
		TIME_OUT,		// タイムアウト
		DISCONNECT,		// 切断
	}
}
