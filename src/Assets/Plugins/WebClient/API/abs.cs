namespace WebClient.API
{
	/// <summary>
	/// 既読にするIDの送信データ {"reads": ...}
	/// </summary>
	public class abs<T>
	{
		public T reads;

		public abs(T in_reads)
		{
			reads = in_reads;
		}
	}
}
