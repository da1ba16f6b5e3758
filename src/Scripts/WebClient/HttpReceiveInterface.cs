using UnityEngine;

namespace WebClient
{
	/// <summary>
	/// 通信結果の受け取り口（ApiRequestBaseが実装する）
	/// </summary>
	public interface HttpReceiveInterface
	{
		/// <summary>
		/// 通信成功
		/// </summary>
		void Success(WWW www_);

		/// <summary>
		/// 通信失敗
		/// </summary>
		void Failure(WWW www_);

		/// <summary>
		/// タイムアウト
		/// </summary>
		void TimeOut();
	}
}
