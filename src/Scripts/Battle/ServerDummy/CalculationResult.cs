namespace Battle.ServerDummy
{
	/// <summary>
	/// 戦闘解決結果
	/// </summary>
	public class CalculationResult
	{
		/// <summary>
		/// サーバレスポンス
		/// </summary>
		public ServerResponse server_response_ = new ServerResponse();

		/// <summary>
		/// マスターデータ
		/// </summary>
		public MasterData master_data_ = new MasterData();
	}
}
