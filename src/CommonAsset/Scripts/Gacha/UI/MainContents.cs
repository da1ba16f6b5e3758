/*
 * Builds the gacha list tabs. SetData groups entries by tabType, keeps each group sorted by
 * descending order, and calls CreateContent once per tab. Each call stacks item prefabs vertically
 * under an inactive root and registers that root in contentDictionary under its tab key. Scroll
 * positions from the previous dictionary are carried over for tabs that still exist. Item clicks
 * are forwarded through this class's events.
 */
namespace Gacha.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class MainContents : Contents
    {
        /// <summary>
        /// Vertical slot heights for the three prefab kinds, used to space item centres.
        /// </summary>
        const float itemSize = 350f;
        const float specialItemSize = 600f;
        const float boxItemSize = 650f;

        [SerializeField] GameObject itemPrefab;
        [SerializeField] GameObject specialItemPrefab;
        [SerializeField] GameObject boxItemPrefab;

        public event Action<ContentItem> onItemClick;
        public event Action<ContentItem> onContentsClick;
        public event Action<ContentItem> onResetClick;

        public void SetData(List<GachaAPIData.Gasha_Data> data, GachaAPIData.Point_List_Data pointList, List<GachaAPIData.GashaLineup_Data> gashaLineups, AssetLoader assetLoader)
        {
            // The previous dictionary is captured before Clear so its scroll positions can be
            // restored below.
            var beforeDictionary = contentDictionary;
            Clear();

            var list = new Dictionary<int, List<GachaAPIData.Gasha_Data>>();
            // Sorting before grouping keeps each tab's list in descending order, highest first.
            foreach (var item in data.OrderByDescending(x => x.order))
            {
                List<GachaAPIData.Gasha_Data> temp;
                if (!list.TryGetValue(item.tabType, out temp))
                {
                    temp = new List<GachaAPIData.Gasha_Data>();
                    list.Add(item.tabType, temp);
                }
                temp.Add(item);
            }

            contentDictionary = new Dictionary<int, ContentData>();
            // Tabs are created in descending key order into a new dictionary; keys come from the
            // grouping, so Add never meets a duplicate.
            foreach (var keyValue in list.OrderByDescending(x => x.Key))
            {
                CreateContent(keyValue.Key, keyValue.Value, pointList, gashaLineups, assetLoader);
            }

            if (beforeDictionary != null)
            {
                foreach (var item in contentDictionary)
                {
                    ContentData data2;
                    if (beforeDictionary.TryGetValue(item.Key, out data2))
                    {
                        // Only the scroll position carries over; roots and items are always newly
                        // created.
                        item.Value.scrollPosition = data2.scrollPosition;
                    }
                }
            }
        }

        /// <summary>
        /// Creates one tab: a root named after the type under contentRoot, with one item per entry
        /// placed downward from y = 0.
        /// </summary>
        void CreateContent(int type, List<GachaAPIData.Gasha_Data> list, GachaAPIData.Point_List_Data pointList, List<GachaAPIData.GashaLineup_Data> gashaLineups, AssetLoader assetLoader)
        {
            var root = new GameObject(type.ToString());
            var rTransform = root.transform;
            rTransform.SetParent(contentRoot, false);

            var position = Vector3.zero;
            var offset = 0f;
            foreach (var data in list)
            {
                GachaAPIData.GashaLineup_Data gashaLineup = null;
                var prefab = itemPrefab;
                var size = itemSize;
                // gashaType 2 uses the special prefab; types 1 and 3 use the box prefab with the
                // lineup whose gashaId matches, or null when none does.
                if (data.gashaType == 2)
                {
                    prefab = specialItemPrefab;
                    size = specialItemSize;
                }
                else if (data.gashaType == 1 || data.gashaType == 3)
                {
                    prefab = boxItemPrefab;
                    size = boxItemSize;
                    gashaLineup = gashaLineups.Find((x) => x.gashaId == data.gashaId);
                }

                // Moves down half the previous height plus half the current one. A normal item
                // (350) followed by a box item (650) puts the centres at -175 and -175 - (350 +
                // 650) / 2 = -675.
                position.y -= (offset + size) * 0.5f;
                var obj = Instantiate(prefab);
                obj.name = prefab.name;
                obj.transform.SetParent(rTransform, false);
                obj.transform.localPosition = position;
                offset = size;

                var item = obj.GetComponent<ContentItem>();
                item.Initialize(scrollView);
                // Every item forwards onClick; reset and contents clicks are wired only for box
                // types 1 and 3.
                item.onClick += OnItemClick;
                
                if (data.gashaType == 1 || data.gashaType == 3)
                {
                    item.onResetClick += OnResetClick;
                    item.onContentsClick += OnContentsClick;
                }

                item.SetData(data, pointList, gashaLineup, assetLoader);
            }
            // The root is created inactive.
            root.gameObject.SetActive(false);
            
            var d = new ContentData();
            d.contentRoot = root;
            contentDictionary.Add(type, d);
        }

        /// <summary>
        /// The three forwarders re-raise the item event only when a handler is subscribed.
        /// </summary>
        void OnItemClick(ContentItem item)
        {
            if (onItemClick != null)
            {
                onItemClick(item);
            }
        }
        void OnContentsClick(ContentItem item)
        {
            if (onContentsClick != null)
            {
                onContentsClick(item);
            }
        }
        void OnResetClick(ContentItem item)
        {
            if (onResetClick != null)
            {
                onResetClick(item);
            }
        }
    }
}
