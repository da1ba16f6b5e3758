using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Serializable shapes for the exchange list: the player's held materials, the entries that each
/// cost up to two materials for a target item, and the background and event id.
/// </summary>
public class TradeAPIData
{
    [System.Serializable]
    public class BaseItemCnt
    {
        // 素材のItemId
        public int itemId;

        // 素材の種類
        public int itemType;

        // 素材を使用する数
        public int cnt;
    }


    // データ構造
    [System.Serializable]
    public class MarketItemList
    {
        /// <summary>
        /// Here cnt is the amount the player holds, shown in the point window.
        /// </summary>
        public BaseItemCnt userBaseItemCntA;

        public BaseItemCnt userBaseItemCntB;

        // マーケット交換情報のリスト
        public List<MarketItem> marketData;

        // 背景
        public string bg;

        // 進行させるイベントID
        public int advId;
    }

    /// <summary>
    /// When compared with limitCount, exchangeCount acts as the number already exchanged: a limit
    /// of 5 with 3 exchanged leaves 2.
    /// </summary>
    [System.Serializable]
    public class MarketItem
    {
        // 選択肢の交換素材1
        public BaseItemCnt baseItemA;
        // 選択肢の交換素材2
        public BaseItemCnt baseItemB;

        // 交換できるアイテム
        public BaseItemCnt targetItem;

        // 交換できる上限回数　0、描かれていない時は無限値数
        public int limitCount;

        // 交換したい数 デフォルトは1
        public int exchangeCount;

        // ID
        public int marketId;

        //終了日時
        public string endTime;
    }
}
