/*
 * Builds and clears the scrollable list of owned items from pooled row instances, and loads its
 * background texture from an asset bundle. Awake creates the spawn pool, so it has to run before
 * createItemList or clearItemList. Each build despawns the previous rows, spawns one row per item,
 * relays row pushes through on_item_, and then refreshes the grid and scroll view. loadBg keeps
 * the caller's callback and calls it once the bundle load reports back, whether or not a texture
 * was found.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using System;

namespace ItemList
{
    public class ItemListManager : MonoBehaviour
    {
		public System.Action<WebClient.Struct.Item> on_item_;

        [SerializeField]
        private Transform item_prefab_;
        [SerializeField]
        private UIGrid container_;
        [SerializeField]
        private UIScrollView scroll_view_;

        [SerializeField]
        private GameObject zero_item_label_;

        [SerializeField]
        private UITexture bg_texture_;

        //所有アイテム表示部分のアイテム
        List<ItemInformationItem> time_list_ = new List<ItemInformationItem>();
        private SpawnPool spawn_pool_;

        [SerializeField]
        private ItemSellWindow item_count_window_;

        public ItemSellWindow item_count_window { get { return item_count_window_; } }

        /// <summary>
        /// Callback handed to loadBg, held until the asset bundle loader calls _loadBgAsset.
        /// </summary>
        private System.Action finish_action_;//asyncを使用しない用のflag立て;

        /// <summary>
        /// リストを作成
        /// </summary>
        /// <param name="in_item_list"></param>
        public void createItemList(List<WebClient.Struct.Item> in_item_list)
        {
            //プレハブクリア
            scroll_view_.enabled = false;
            spawn_pool_.DespawnAll();

            for (int i = 0; i < in_item_list.Count; ++i)
            {
                Transform instance = spawn_pool_.Spawn(item_prefab_.name);
                container_.AddChild(instance);
				instance.localScale = new Vector3(1, 1, 1);
				ItemInformationItem item_data = instance.GetComponent<ItemInformationItem>();
                item_data.setItemData(in_item_list[i]);
				// Each spawned row is subscribed to _pushItem, which forwards the item to
				// on_item_.
				item_data.on_push_ += _pushItem;

                time_list_.Add(item_data);
            }
            // The grid is repositioned before the scroll view is re-enabled and its bounds
            // recalculated, so the bounds reflect the new rows.
            container_.Reposition();
            scroll_view_.enabled = true;
            scroll_view_.InvalidateBounds();
            // shouldMoveVertically is false when the content fits, e.g. three rows in a view tall
            // enough for five, so the view snaps back to its start.
            if (!scroll_view_.shouldMoveVertically)
            {
                //下にデータがない場合はポジションをリセットする
                scroll_view_.ResetPosition();
            }
            else
            {
                //上にもう一つ要素があるので、高さが変わっていると要素がかぶるのでリセット
                //これがないと要素がかぶる
                scroll_view_.UpdatePosition();
            }
        }

        /// <summary>
        /// リストをクリア
        /// </summary>
        public void clearItemList()
        {
            spawn_pool_.DespawnAll();
            //これを忘れるとスクロールビューだと正しくレイアウトされない。
            scroll_view_.InvalidateBounds();
            //位置を戻しておく。
            scroll_view_.ResetPosition();
        }

        /// <summary>
        /// 0文字表示を有効化
        /// </summary>
        public void setActiveZeroItemEnable()
        {
            zero_item_label_.SetActive(true);
        }

        /// <summary>
        /// BGを読み込む(1つのSEで統一してるので読み込むBGは統一する必要あり)
        /// </summary>
        /// <param name="in_action"></param>
        public void loadBg(System.Action in_action)
        {
            finish_action_ = in_action;
            // The bundle name is fixed, so every caller gets the same background.
            GameSystem.instance.assetbundle_loader.LoadAssetBundle("bg_courtyard", _loadBgAsset);


        }

        private void _loadBgAsset(AssetBundle in_asset)
        {
            if (in_asset != null)
            {
                bg_texture_.mainTexture = _loadAsset(in_asset);
            }
            else
            {
                Debug.LogError(" _loadBgAsset in in_asset is null ");
            }

            // Called after a null bundle as well as after success, so the caller carries on even
            // without a background.
            finish_action_();


        }

        /// <summary>
        /// アセットからBGを読み込む
        /// </summary>
        /// <param name="in_asset"></param>
        /// <returns></returns>
        private Texture _loadAsset(AssetBundle in_asset)
        {
            if (in_asset == null)
            {
                return null;
            }

            Texture noize_tex2d = null;
            string[] strAssetList = in_asset.GetAllAssetNames();
            // Only the first asset name in the bundle is loaded, and it is loaded as a Texture.
            noize_tex2d = in_asset.LoadAsset<Texture>(strAssetList[0]);

            return noize_tex2d;
        }

        private void _pushItem(WebClient.Struct.Item in_item)
        {
            if (on_item_ != null)
                on_item_(in_item);
        }

        /// <summary>
        /// 起動時
        /// </summary>
        void Awake()
        {
            //リスト管理するデータのプレハブを作成
            spawn_pool_ = PoolManager.Pools.Create(item_prefab_.GetType().Name);
            // The pool holds instances of item_prefab_, which createItemList spawns by the
            // prefab's name.
            spawn_pool_.CreatePrefabPool(new PrefabPool(item_prefab_.transform));
        }

        void OnDestroy()
        {
            spawn_pool_.DespawnAll();
        }

    }
}
