/*
 * Builds the probability table views from gacha list API data. SetData rebuilds every container.
 * Gachas that are neither BOX nor DREAM share one container keyed by the GASHA tab type, while
 * each BOX or DREAM gacha gets its own container keyed by its gashaId. Every container starts
 * inactive and is registered in the inherited contentDictionary. Scroll positions from the
 * previous dictionary are copied over by key, so a rebuild keeps the player's place.
 * CreateGachaList pairs gachas with their lineups.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

namespace Gacha.UI
{
    /// <summary>
    /// 確率提供表記表を生成/表示するクラス
    /// </summary>
    public class ProbabilityTable : Contents
    {
        /// <summary>
        /// Each instance is looked up for a GachaProbability component right after instantiation.
        /// </summary>
        [SerializeField]
        private GameObject itemPrefab;

        /// <summary>
        /// ガシャのデータ一組
        /// </summary>
        private class GachaData
        {
            public GachaAPIData.Gasha_Data gasha;

            public GachaAPIData.GashaLineup_Data lineup;

            public GachaData(GachaAPIData.Gasha_Data gasha, GachaAPIData.GashaLineup_Data lineup)
            {
                this.gasha = gasha;
                this.lineup = lineup;
            }
        }

        public void SetData(List<GachaAPIData.Gasha_Data> gashas, List<GachaAPIData.GashaLineup_Data> gashaLineups)
        {
            // The old dictionary is kept before Clear and replaced with a fresh one, so saved
            // scroll positions can be copied onto the new containers afterwards.
            var li_ = contentDictionary;

            Clear();

            contentDictionary = new Dictionary<int, ContentData>();

            var list = gashas.Where(x => x.gashaType != (int)GachaAPIData.GASHA_TYPE_.BOX
                                         && x.gashaType != (int)GachaAPIData.GASHA_TYPE_.DREAM).ToList();
            var gachaList = CreateGachaList(list, gashaLineups);

            Set((int)GashaSceneController.TabInfo.TABTYPE_.GASHA, gachaList);

            list = gashas.Where(x => x.gashaType == (int)GachaAPIData.GASHA_TYPE_.BOX
                                     || x.gashaType == (int)GachaAPIData.GASHA_TYPE_.DREAM).ToList();
            gachaList = CreateGachaList(list, gashaLineups);
            foreach (var data in gachaList)
            {
                // Box containers share one dictionary with the GASHA tab entry. Dictionary.Add
                // throws on a repeated key, so gashaIds must be unique and differ from that tab
                // value.
                SetBox(data.gasha.gashaId, data);
            }

            if (li_ != null)
            {
                foreach (var kv in contentDictionary)
                {
                    ContentData contentData;
                    // Only keys present in both the old and the new dictionary get their position
                    // restored. New containers keep their default.
                    if (li_.TryGetValue(kv.Key, out contentData))
                    {
                        kv.Value.scrollPosition = contentData.scrollPosition;
                    }
                }
            }
        }

        private void Set(int type, List<GachaData> data_list)
        {
            //タブ種別のオブジェクトを作る
            var container = new GameObject(type.ToString());
            var containerTf = container.transform;
            containerTf.SetParent(contentRoot, false);
            container.gameObject.SetActive(false);

            var contentData = new ContentData();
            contentData.contentRoot = container;
            contentDictionary.Add(type, contentData);

            // Sorted by the type of the lineup's first object, then by gacha order, both
            // descending, so each lineup needs at least one object.
            var gachaDataList = data_list.OrderByDescending(x => x.lineup.objects[0].type).ThenByDescending(x => x.gasha.order).ToList();

            var pos = Vector3.zero;
            foreach (var data in gachaDataList)
            {
                var lineupCmp = Object.Instantiate(itemPrefab).GetComponent<GachaProbability>();
                lineupCmp.transform.SetParent(containerTf, false);
                lineupCmp.transform.localPosition += pos;
                lineupCmp.AppearanceItemsSetting(data.lineup.name, data.lineup);
                //リストとリストの間隔を大きくしておく
                pos.y += lineupCmp.DrawListSize();
            }
        }

        private void SetBox(int type, GachaData data)
        {
            //ガシャIDのオブジェクトを作る
            var container = new GameObject(type.ToString());
            var containerTf = container.transform;
            containerTf.SetParent(contentRoot, false);
            container.gameObject.SetActive(false);

            var contentData = new ContentData();
            contentData.contentRoot = container;
            contentDictionary.Add(type, contentData);
            //ガシャ一覧を作成する
            var lineupCmp = Object.Instantiate(itemPrefab).GetComponent<GachaProbability>();
            lineupCmp.transform.SetParent(containerTf, false);
            // A box container holds exactly one list, placed at the prefab's own position with no
            // offset.
            lineupCmp.AppearanceItemsSettingBox(data.lineup.name, data.lineup); 
        }

        /// <summary>
        /// APIでもらったデータから確率提供表記表のガシャデータリストを作成
        /// </summary>
        private List<GachaData> CreateGachaList(List<GachaAPIData.Gasha_Data> gashas,List<GachaAPIData.GashaLineup_Data> gashaLineups)
        {
            var gacha_list = new List<GachaData>();

            // Output order follows the lineups, not the gachas. A lineup with no matching gacha in
            // the filtered list is dropped, and a gacha with no lineup never appears.
            gashaLineups.ForEach(lineup =>
            {
                var gasha = gashas.Find(x => x.gashaId == lineup.gashaId);

                //見つからなければ対象外
                if (gasha == null)
                {
                    return;
                }
                else
                {
                    var data = new GachaData(gasha,lineup);
                    gacha_list.Add(data);
                }
            });

            return gacha_list;
        }
    }
}
