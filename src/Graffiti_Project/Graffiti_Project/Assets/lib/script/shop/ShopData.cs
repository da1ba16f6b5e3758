using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class ShopData {
	#region 商品所有数データ
	/// <summary>
	/// 所持データ.
	/// </summary>
	public class Shop_Possession_Data :Shop_Data_Base{
		public int itemId;
		public int extensible;	/// 1 = 喋れる
		public string extensibleId;	/// 1 = 喋れる
	}

	/// <summary>
	/// ショップ商品データ
	/// </summary>
	public class Shop_Item_Data :Shop_Data_Base{
		public int eventId;
		public int eventPoint;	/// もらえるポイント
		public int itemId;
		public int itemType;
		public int reamanadites;
		public int limitedTime;
		public string limitedDate;		/// 期間限定の終了日
		public int limitedSales;	/// 1 = 　制限付き購入
		public int maxSalesCount;	/// 購入制限数
		public int salesCount;	/// 購入済み数
		public int itemCount;	/// アイテム個数
	}
	#endregion
	/// <summary>
	/// リアマナダイト　商品リスト.
	/// </summary>
	public class Shop_ReaManadite_Items {
		public List<Shop_ReaManadite_Data> reamanadites;
		public int userReamanadite;
		public int isFirst;
		public string birthday;
		public int isBuyable;	/// ０：購入不可　１：購入可
		public int payments;	/// 購入済み回数
	}

	/// <summary>
	/// リアマナダイト　データ
	/// </summary>
	public class Shop_ReaManadite_Data {
		public int itemId;
		public string productId;
		public int price;
		public int count;
		public string description;
		public int rewardId;
		public Product product;
		public int bounusLimit;
	}

	/// <summary>
	/// ショップ情報.
	/// </summary>
	public class ShopDatas {
		public List<Shop_Possession_Data> possession;
		public List<Shop_Item_Data> items;

		public Shop_ReaManadite_Items rearManadite;
	}

	/// <summary>
	/// ショップ商品基本情報
	/// </summary>
	public class Shop_Data_Base {
		public int shopItemId;
	}

	public enum EPISODE_TYPE {
		MAIN = 1,		/// 1:メインストーリー
		PERSONAL,		/// 2:キャラ別ストーリー
		TRAINING,		/// 3:茜とサシエ
		FRIENDSHIP,		/// 4:NPC別ストーリー
		EVENT,			/// 5:イベントストーリー
		CAMPAING,		/// 6：税キャン
	}
}
