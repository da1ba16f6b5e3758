/*
 * Holds content roots keyed by type string in one vertical NGUI scroll view, and converts between
 * the scroll bar value and a pixel offset. SetRootActive picks the active content. SavePosition
 * records its offset and hides it, while LoadPosition shows it and scrolls to the top. Clear
 * destroys every root and drops the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gacha2.UI
{
    public class ProbabilityScroll : MonoBehaviour
    {
        #region Fields

        [SerializeField] protected UIScrollView scrollView;
        [SerializeField] protected Transform contentRoot;
        /// <summary>
        /// Null after Clear until assigned again; SetRootActive and ExistContentData need it set.
        /// </summary>
        [System.NonSerialized] public Dictionary<string, ContentData> contentDictionary;
        protected ContentData activeContent;

        #endregion


        #region Methods

        /// <summary>
        /// Does nothing when the dictionary is null. Otherwise it destroys every content root and
        /// clears both references.
        /// </summary>
        public void Clear()
        {
            if ( this.contentDictionary != null )
            {
                if ( this.activeContent != null )
                {
                    this.activeContent.scrollPosition = this.GetScrollPosition();
                }

                foreach ( var content in this.contentDictionary.Values )
                {
                    Destroy(content.contentRoot);
                }

                this.contentDictionary = null;
                this.activeContent = null;
            }
        }

        /// <summary>
        /// An unknown key leaves the current active content in place.
        /// </summary>
        public void SetRootActive( string type )
        {
            ContentData content;
            this.contentDictionary.TryGetValue(type, out content);
            if ( content != null )
            {
                this.activeContent = content;
            }
        }

        public bool ExistContentData( string type )
        {
            ContentData content;
            this.contentDictionary.TryGetValue(type, out content);
            return ( content != null );
        }

        public void SavePosition()
        {
            if ( this.activeContent != null )
            {
                this.activeContent.scrollPosition = this.GetScrollPosition();
                this.activeContent.contentRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Bounds are invalidated first so shouldMoveVertically reflects the current content. The
        /// scroll bar is shown only when the content can move.
        /// </summary>
        public void LoadPosition()
        {
            scrollView.InvalidateBounds();

            if ( this.activeContent != null )
            {
                this.activeContent.contentRoot.SetActive(true);
                this.SetScrollPosition(0.0f);
            }

            this.scrollView.verticalScrollBar.gameObject.SetActive(this.scrollView.shouldMoveVertically);
        }

        /// <summary>
        /// Offset equals bar value times overflow. For content 1500, area 1000 and bar 0.4, that
        /// gives 0.4 * 500 = 200. Content shorter than the area returns 0.
        /// </summary>
        protected float GetScrollPosition()
        {
            var areaHeight = this.scrollView.panel.finalClipRegion.w;
            var contentHeight = this.scrollView.bounds.size.y;

            if ( contentHeight < areaHeight )
            {
                return 0.0f;
            }

            var barY = this.scrollView.verticalScrollBar.value;
            var scrollPosition = barY * (contentHeight - areaHeight);
            return scrollPosition;
        }

        /// <summary>
        /// The inverse of GetScrollPosition: position 200 with content 1500 and area 1000 gives a
        /// bar value of 200 / 500 = 0.4. Content shorter than the area scrolls to 0.
        /// </summary>
        protected void SetScrollPosition( float position )
        {
            var barY = 0f;
            var areaHeight = this.scrollView.panel.finalClipRegion.w;
            var contentHeight = this.scrollView.bounds.size.y;

            if ( contentHeight >= areaHeight )
            {
                barY = position / (contentHeight - areaHeight);
            }

            this.scrollView.SetDragAmount(0f, barY, false);
        }

        #endregion


        #region Class

        public class ContentData
        {
            public GameObject contentRoot;
            public float scrollPosition;
        }

        #endregion
    }
}
