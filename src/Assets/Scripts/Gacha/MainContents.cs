/*
 * Builds the main gacha carousel from API data and relays item clicks and scroll moves through its
 * own events. SetData clears earlier content, orders the gashas by descending group id and puts
 * them all under key 0. It then hands that list to CreateContent, which instantiates one prefab
 * per gasha group and subscribes to each item's click events. Box-type groups use a larger prefab,
 * and the first one's index is kept in raidIndex, which SetData copies to currentPosition when
 * raidStart is set. The moving flag pairs a move start with a single onMoveFinished report.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Gacha2.UI
{
    public class MainContents : Contents
    {
        #region Fields

        [SerializeField] private GameObject itemPrefab;
        [SerializeField] private GameObject boxItemPrefab;
        /// <summary>
        /// Copied into every UICenterOnChild that CreateContent adds.
        /// </summary>
        [SerializeField] private float nextPageThreshold;
        /// <summary>
        /// When true during SetData, the carousel starts on the first box item; SetupPosition
        /// clears it again, so it applies to one setup only.
        /// </summary>
        [System.NonSerialized] public bool raidStart;
        /// <summary>
        /// Vertical slot sizes. Two neighbours are spaced by half of each size added together.
        /// </summary>
        private const float itemSize = 350.0f;
        private const float specialItemSize = 600.0f;
        private const float boxItemSize = 650.0f;
        /// <summary>
        /// Index of the first box item within the built content, or -1 when there is none.
        /// </summary>
        private int raidIndex;
        /// <summary>
        /// Set when a move starts from a button or a drag, and cleared once a finish is handled, so
        /// finish callbacks with no started move are ignored.
        /// </summary>
        private bool moving;

        #endregion


        #region Events

        /// <summary>
        /// Re-raised from each ContentItem. onContentsClick and onResetClick only come from items
        /// whose gashaType is 1 or 3.
        /// </summary>
        public event System.Action<ContentItem> onItemClick;
        public event System.Action<ContentItem> onContentsClick;
        public event System.Action<ContentItem> onResetClick;
        public event System.Action<ContentItem> onMoveFinished;
        public event System.Action onMoveStarted;

        #endregion


        #region Methods

        /// <summary>
        /// Because key is fixed at 0, every gasha lands in one list and one content root named "0"
        /// is built. With empty data no content is created and contentDictionary stays empty.
        /// </summary>
        public void SetData( List<GachaAPIData.Gasha_Data> data, GachaAPIData.Point_List_Data pointList, List<GachaAPIData.GashaLineup_Data> gashaLineups, Gacha.AssetLoader assetLoader )
        {
            this.Clear();
            // Clears a move left over from earlier content, so it is not reported against the new
            // items.
            this.moving = false;

            var groupDictionary = new Dictionary<int, List<GachaAPIData.Gasha_Data>>();

            // ソート
            foreach ( var gasha in data.OrderByDescending(x => x.gashaGroupId) )
            {
                List<GachaAPIData.Gasha_Data> list;
                int key = 0;
                if ( !groupDictionary.TryGetValue(key, out list) )
                {
                    list = new List<GachaAPIData.Gasha_Data>();
                    groupDictionary.Add(key, list);
                }

                list.Add(gasha);
            }

            // Must be reset before CreateContent, which only records a box index while this is
            // still negative.
            this.raidIndex = -1;
            this.contentDictionary = new Dictionary<int, ContentData>();

            foreach ( var list in groupDictionary )
            {
                this.CreateContent(list.Key, list.Value, pointList, gashaLineups, assetLoader);
            }

            // currentPosition changes only when raidStart is set and a box item exists; otherwise
            // it keeps its earlier value.
            if ( this.raidStart )
            {
                if ( this.raidIndex >= 0 )
                {
                    this.currentPosition = this.raidIndex;
                }
            }
        }

        /// <summary>
        /// On a raid start, SavePosition is skipped and the flag is consumed. Root 0 is then
        /// activated and LoadPosition is called.
        /// </summary>
        public void SetupPosition()
        {
            if ( !this.raidStart ) this.SavePosition();
            else this.raidStart = false;
            this.SetRootActive(0);
            this.LoadPosition();
        }

        /// <summary>
        /// Does nothing when no content is active. Only active children are updated, and each is
        /// expected to carry a ContentItem.
        /// </summary>
        public void SetButtonAlpha( float alpha )
        {
            if ( this.activeContent != null && this.activeContent.contentRoot != null )
            {
                Transform trans = this.activeContent.contentRoot.transform;
                for ( int i = 0; i < trans.childCount; i++ )
                {
                    Transform item = trans.GetChild(i);
                    if ( item.gameObject.activeSelf )
                    {
                        item.gameObject.GetComponent<ContentItem>().SetButtonAlpha(alpha);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps to the last child: with 5 children and index 0 centered, -1 becomes 4.
        /// OnMoveStarted sets moving, so the later center finish is reported.
        /// </summary>
        public void _pushPrevItem()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

            Transform centered = this.activeContent.centerChild.centeredObject.transform;
            int index = centered.GetSiblingIndex() - 1;
            if ( index < 0 )
            {
                index = centered.parent.childCount - 1;
            }

            this.activeContent.centerChild.CenterOn(centered.parent.GetChild(index));
            this.OnMoveStarted();
        }

        /// <summary>
        /// Wraps to the first child: with 5 children and index 4 centered, 5 equals childCount and
        /// becomes 0.
        /// </summary>
        public void _pushNextItem()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

            Transform centered = this.activeContent.centerChild.centeredObject.transform;
            int index = centered.GetSiblingIndex() + 1;
            if ( centered.parent.childCount <= index )
            {
                index = 0;
            }

            this.activeContent.centerChild.CenterOn(centered.parent.GetChild(index));
            this.OnMoveStarted();
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Items are stacked downward by local y. Each step moves by half the previous size plus
        /// half the current one. So the first normal item sits at -175, and a normal item after a
        /// box goes (650 + 350) / 2 = 500 lower.
        /// </summary>
        private void CreateContent( int type, List<GachaAPIData.Gasha_Data> list, GachaAPIData.Point_List_Data pointList, List<GachaAPIData.GashaLineup_Data> gashaLineups, Gacha.AssetLoader assetLoader )
        {
            GameObject contentRoot = new GameObject(type.ToString());

            // Instantiate
            Transform contentRootTransform = contentRoot.transform;
            contentRootTransform.SetParent(this.contentRoot, false);

            Vector3 position = Vector3.zero;

            var grid = contentRoot.AddComponent<UIGrid>();
            grid.cellWidth = 1280f;

            float prevItemSize = 0f;
            int index = 0;

            var groupDictionary = GachaUtility.CreateGroupDictionary(list);

            // One carousel item is created per group returned by
            // GachaUtility.CreateGroupDictionary.
            foreach ( var gasha in groupDictionary )
            {
                // ガシャをorder順にソート
                var contents = gasha.Value.OrderByDescending(x => x.order).ToList();

                // The group's first entry, taken before the order sort, decides the prefab and
                // which click handlers are attached.
                var gashaData = gasha.Value[0];

                var prefab = itemPrefab;
                var currentItemSize = itemSize;

                var gashaLineup = this.ExtractLineup(contents, gashaLineups);

                // 箱タイプ
                if ( GachaUtility.IsBoxPrefab(gashaData) )
                {
                    prefab = boxItemPrefab;
                    currentItemSize = boxItemSize;

                    // Only the first box item is recorded. index counts groups in creation order.
                    if ( this.raidIndex < 0 )
                    {
                        this.raidIndex = index;
                    }
                }

                // prevItemSize starts at 0, so the first step is only half the current item's
                // size.
                position.y -= (prevItemSize + currentItemSize) * 0.5f;

                var item = GameObject.Instantiate(prefab);
                item.name = prefab.name;
                item.transform.SetParent(contentRootTransform, false);
                item.transform.localPosition = position;

                prevItemSize = currentItemSize;

                var itemScript = item.GetComponent<ContentItem>();

                itemScript.Initialize(this.scrollView);

                itemScript.onClick += this.OnItemClick;
                // Reset and contents clicks are only subscribed for gashaType 1 or 3.
                if ( gashaData.gashaType == 1 || gashaData.gashaType == 3 )
                {
                    itemScript.onResetClick += this.OnResetClick;
                    itemScript.onContentsClick += this.OnContentsClick;
                }

                itemScript.SetData(contents, pointList, gashaLineup, assetLoader);

                index++;
            }

            // The root stays hidden until a content is chosen by type.
            contentRoot.gameObject.SetActive(false);

            var content = new ContentData();
            content.contentRoot = contentRoot;

            // A drag on the shared scroll view counts as a move start, just like the prev/next
            // buttons.
            this.scrollView.onDragStarted += this.OnMoveStarted;
            content.centerChild = contentRoot.AddComponent<UICenterOnChild>();
            content.centerChild.nextPageThreshold = this.nextPageThreshold;
            // Centering updates the indicator, and a finished centering ends the current move.
            content.centerChild.onCenter += this.indicator.SetCurrent;
            content.centerChild.onFinished += this.OnMoveFinished;
            content.wrapContent = contentRoot.AddComponent<UIWrapContent2>();
            // The wrap spacing matches the grid's 1280 cell width.
            content.wrapContent.itemSize = (int) grid.cellWidth;
            content.wrapContent.cullContent = false;
            this.contentDictionary.Add(type, content);

            grid.Reposition();
        }

        /// <summary>
        /// Keeps the order of datas. A gasha with no lineup is skipped, and Find takes only the
        /// first lineup for each gashaId.
        /// </summary>
        private List<GachaAPIData.GashaLineup_Data> ExtractLineup( List<GachaAPIData.Gasha_Data> datas, List<GachaAPIData.GashaLineup_Data> gashaLineups )
        {
            var result = new List<GachaAPIData.GashaLineup_Data>();

            foreach ( var data in datas )
            {
                var lineup = gashaLineups.Find(x => x.gashaId == data.gashaId);
                if ( lineup != null )
                {
                    result.Add(lineup);
                }
            }

            return result;
        }

        /// <summary>
        /// These handlers forward only when someone is subscribed.
        /// </summary>
        private void OnItemClick( ContentItem item )
        {
            if ( this.onItemClick != null ) this.onItemClick(item);
        }

        private void OnContentsClick( ContentItem item )
        {
            if ( this.onContentsClick != null ) this.onContentsClick(item);
        }

        private void OnResetClick( ContentItem item )
        {
            if ( this.onResetClick != null ) this.onResetClick(item);
        }

        private void OnMoveStarted()
        {
            this.moving = true;
            if ( this.onMoveStarted != null )
            {
                this.onMoveStarted();
            }
        }

        /// <summary>
        /// Without a started move, nothing is reported. If the centered object has no ContentItem,
        /// no event is raised, but moving is still cleared.
        /// </summary>
        private void OnMoveFinished()
        {
            if ( this.moving )
            {
                GameObject centerObject = this.GetCenterObject();
                ContentItem item = centerObject.GetComponent<ContentItem>();
                if ( this.onMoveFinished != null && item != null )
                    this.onMoveFinished(item);
                this.moving = false;
            }
        }

        #endregion
    }
}
