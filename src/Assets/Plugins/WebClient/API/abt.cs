namespace WebClient.API
{
	/// <summary>
	/// 時刻の送信データ {"time": ...}
	/// </summary>
	public class abt<T>
	{
		public T time;

		public abt(T in_time)
		{
			time = in_time;
		}
	}
}
