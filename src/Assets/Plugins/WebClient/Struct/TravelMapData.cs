/*
 * Plain data classes for a travel map. TravelData describes one map, its neighbouring maps, its
 * areas as an array of TravelAreaData and the player's userData. Each TravelAreaData gives an
 * area's position, state, quest progress and up to three linked area ids. [Serializable] marks
 * each class for serialization.
 */
using System;
using UnityEngine;
using LitJson;

namespace WebClient.Struct
{
	[Serializable]
	// マップのデータ
	public class TravelData
	{
		public int id;
		public string name; // マップ名
		public int preMapId; // 前のマップID
		public int nextMapId; // 次のマップID
		public int preMapOpen;
		public int nextMapOpen;
		public string filePath; // マップへのファイルパス
		public int rewardId; // 報酬ID

		public int currentAreaId; // 現在どのエリアに居るか
		public int dominationRate; // マップ支配率
		public int mapEvent; //マップイベント
		public TravelAreaData[] travelAreaData; // マップ子のエリア情報格納
		public userData user; // ユーザーデータ

		public int partyType; // パーティのタイプ
	}


	[Serializable]
	public class TravelAreaData
	{
		public int id; // エリアのID
		public string name;
		public int status; // エリアの状態
		public int areaType; // エリアのタイプ
		public int positionX; // 座標
		public int positionY;
		public int round; // 行番号
		public int rewardId; // 報酬をもらっていたらそのID

		public int areaQuestNum; // エリアクエスト進捗状況
		public int crearQuestNum; // エリアクエスト完了数

		// リンクするエリア ID
		public int linkArea1;
		public int linkArea2;
		public int linkArea3;

	}

	[Serializable]
	public class userData
	{
		public int ap;
		public int maxAp;
		public int exp;
		public int lv;
		public int needExp;
		public int repairTime;
	}

}
