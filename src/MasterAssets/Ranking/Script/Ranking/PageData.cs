namespace Ranking
{
	// ページ表示データ
	public class PageData
	{
		// タブ表示
		public string tabLabel;

		// ヘッダー情報
		public Ranking.UI.HeaderInformation.Data headerData;

		// リスト要素
		public Ranking.UI.ListItem.Data[] itemData;
	}
}
