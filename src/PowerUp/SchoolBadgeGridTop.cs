/*
 * Fills an NGUI grid with school badge icons spawned from a pool, shows each badge's count and the
 * total number of icons, and records the badge the player taps. CreatePoolData must run before
 * ItemDataCreate. ItemDataCreate always clears the grid first, and DestoryPoolData clears it again
 * and then removes the pool. A tap raises a flag and stores the badge, which the owner polls with
 * GetDropState and collects with GetDropBondsData, which lowers the flag.
 */
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static WebClient.API.badgeListRespons;

namespace PowerUp
{
    /// <summary>
    /// パワーアップ画面ボンドアイテムグリッド制御プログラム
    /// </summary>
    public class SchoolBadgeGridTop : MonoBehaviour
    {
        [SerializeField]
        private GameObject _IconData;

        [SerializeField]
        private GameObject _Label;

        [SerializeField]
        /// <summary>
        /// アイテムのグリッド
        /// </summary>
        private GameObject _Grid;

        [SerializeField]
        private GameObject _ScrollBar;

        [SerializeField]
        private GameObject _ScrollView;

        [SerializeField]
        private UILabel _Num;

        /// <summary>
        /// The pool is named after the prefab's name. Create and Destroy both use _IconData.name,
        /// so the prefab must stay the same between the two calls.
        /// </summary>
        private SpawnPool spawn_pool_;

        private bool _DropState;        //初期引数ありのUIDragDropItem部分でtrue

        /// <summary>
        /// Badge from the last tap. It keeps its value after the flag is lowered.
        /// </summary>
        private BaseBadgeInfo _ItemData;

        /// <summary>
        /// データプールを生成する
        /// </summary>
        public void CreatePoolData()
        {
            if (_IconData != null)
            {
                spawn_pool_ = PoolManager.Pools.Create(_IconData.name);
                spawn_pool_.CreatePrefabPool(new PrefabPool(_IconData.transform));
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            _DropState = false;

            var grid = _Grid.GetComponent<UIGrid>();
            // Each child is removed from UIGrid's list before the GameObjects are destroyed, and
            // Reposition then lays out the empty grid.
            grid.GetChildList().ForEach(c =>
            {
                grid.RemoveChild(c);
            });
            //リストから削除してるけど、特殊なケースのため、後にも先にもこことGridの子供文削除を行っているTutorialBossの2以外は削除しないこと
            NGUITools.DestroyChildren(_Grid.transform);

            grid.Reposition();
        }

        public bool GetDropState()
        {
            return _DropState;
        }

        /// <summary>
        /// ドロップアイテムに紐付けされたアイテムに関する処理
        /// </summary>
        /// <returns></returns>
        public BaseBadgeInfo GetDropBondsData()
        {
            // Reading the badge lowers the flag, so each tap is collected once.
            _DropState = false;
            return _ItemData;
        }

        /// <summary>
        /// ボンドアイテムカテゴリーのデータを生成する
        /// </summary>
        /// <param name="_data"></param>
        public void ItemDataCreate(List<BaseBadgeInfo> _data)
        {
            Reset();

            // Null or empty input leaves the grid empty after Reset, sets the count label to 0 and
            // shows the no-badge label.
            if (_data == null || _data.Count<=0)
            {
                _Num.text = "0";
                //アイテムがいないので、ないことをしらせる
                _Label.SetActive(true);
                _Label.GetComponent<UILabel>().text = "選択できる校章がありません";
                _ScrollBar.SetActive(false);
                return;
            }

            _Label.SetActive(false);

            //スクロールバー用
            bool scroll = false;
            // More than 6 badges turns on drag-scrolling for every icon.
            if (_data.Count > 6) scroll = true;

            _DropState = false;

            // The master badge table, indexed by masterBadgeId, supplies the school id used for
            // each icon image.
            var bmaster = GameSystem.instance.master_data_service.masterBaseBadges;

            foreach (var a in _data)
            {
                Transform trans = spawn_pool_.Spawn(_IconData.transform);
                trans.transform.SetParent(_Grid.transform);
                trans.GetComponent<UIDragScrollView>().scrollView = _ScrollView.GetComponent<UIScrollView>();
                trans.GetComponent<UIDragScrollView>().enabled = scroll;
                //絆ランクのparentを無効にしておく
                trans.FindChild("BondsBase").gameObject.SetActive(false);

                trans.GetComponent<PresentItem>().enabled = false;

                ItemCtrl it = trans.FindChild("ItemNum").GetComponent<ItemCtrl>();
                // The number shown on the icon is the entry's count, for example 12 for a stack of
                // twelve.
                it.SetParam(a.count);

                var comp = trans.GetComponent<PresentItem>();
                comp.SetData(Common.ItemIcon.ItemCategory.Emblem, bmaster[a.masterBadgeId].characterSchoolId, 0, 0);
                trans.transform.localScale = Vector3.one;
                trans.transform.localPosition = Vector3.zero;

                // Each icon gets its own copy captured by its tap handler, so each icon stores its
                // own badge.
                var action_data = a;
                EventDelegate.Set(trans.GetComponent<UIButton>().onClick, () =>
                {
                    GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");     //タップ時のSE処理

                    _DropState = true;
                    _ItemData = action_data;
                });
            }

            // One icon is spawned per entry, so the label equals the number of entries passed in.
            _Num.text = _Grid.GetComponent<UIGrid>().GetChildList().Count.ToString();
            //スクロールの初期化
            InitializeScroll();

            //ソートを有効にする
            _Grid.GetComponent<UIGrid>().enabled = true;
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
            _Label.SetActive(false);
        }


        /// <summary>
        /// データプールをディストロイする
        /// </summary>
        public void DestoryPoolData()
        {
            Reset();
            PoolManager.Pools.Destroy(_IconData.name);
        }
        
        /// <summary>
        /// アイテム数が少ない場合はスクロールバーを非表示にする
        /// </summary>
        private void InitializeScroll()
        {
            var list = _Grid.GetComponent<UIGrid>().GetChildList();

            // Fewer than 6 icons hides the bar. With 6 or more the bar is left unchanged.
            if (list.Count < 6)
            {
                _ScrollBar.SetActive(false);
            }
        }
    }
}
