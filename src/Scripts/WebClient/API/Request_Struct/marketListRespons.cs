/*
 * Parsed market list reply: one MarketItemList with the normal and rare base item counts, two
 * lists of MarketItem offers, bg and atlas strings, and an advId.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class marketListRespons : ApiStructBase
    {

        public MarketItemList marketItemList;

        [System.Serializable]
        public class MarketItemList
        {
            public BaseItemCnt normalBaseItemCnt;
            public BaseItemCnt rareBaseItemCnt;
            public List<MarketItem> normalMarket;
            public List<MarketItem> rareMarket;
            public string bg;
            public string atlas;
            public int advId;
        }

        [System.Serializable]
        public class BaseItemCnt
        {
            public int itemId;
            public int itemType;
            public int cnt;
        }

        /// <summary>
        /// Each entry pairs a base item id, type and count with a target item id, type and count,
        /// plus limitCount, exchangeCount and its marketId.
        /// </summary>
        [System.Serializable]
        public class MarketItem
        {
            public int baseItemId;
            public int baseItemType;
            public int baseItemCnt;
            public int targetItemId;
            public int targetItemType;
            public int targetItemCnt;
            public int limitCount;
            public int exchangeCount;
            public int marketId;
        }

    }
}
