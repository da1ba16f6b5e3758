/*
 * Builds and pages through a gacha probability table. The list overload of SetData pairs the
 * server gachas with their lineups, then SetData with a group id builds hidden content pages for
 * that group from master data, and SetRootActive shows one page with its name, title, box count,
 * arrows and indicator. Pages and their titles are keyed by a "group_page" string built from the
 * shared currentType and currentPage fields: the builders advance these fields while creating
 * pages, and the arrow handlers change them while browsing. Limited gachas get a single page
 * filled from the server lineup. Other gachas get one page per step, or a normal page plus
 * optional first-time and daily pages, for every gacha in the group. Calls go list SetData, then
 * group SetData, then SetRootActive for the same group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gacha2.UI
{
    /// <summary>
    /// Uses contentDictionary, contentRoot, ContentData, Clear, ExistContentData, SavePosition,
    /// LoadPosition and the string overload of SetRootActive from ProbabilityScroll to hold and
    /// switch the pages built here.
    /// </summary>
    public class ProbabilityTable : ProbabilityScroll
    {

        /// <summary>
        /// Instantiated once per lottery section by CreateItem, and it must carry a
        /// Gacha.GachaProbability component, since CreateItem reads that component from each copy.
        /// </summary>
        [SerializeField]
        private GameObject itemPrefab;

        [SerializeField]
        private UILabel gachaNameLabel;

        [SerializeField]
        private UILabel lotteryTitleLabel;

        /// <summary>
        /// Shows "owned/total" only for gasha types 1 and 3, and stays blank for other types.
        /// </summary>
        [SerializeField]
        private UILabel boxCountLabel;

        /// <summary>
        /// Both arrows are hidden when the shown group has a single page, and their clicks are
        /// bound in Start.
        /// </summary>
        [SerializeField]
        private UIButton leftArrowButton;

        [SerializeField]
        private UIButton rightArrowButton;

        [SerializeField]
        private ScrollIndicator indicator;

        [SerializeField]
        private GameObject indicatorBg;


        // ----- ヘッダ指定のガシャ情報の保存用

        private Transform rootTransform;

        /// <summary>
        /// Server gachas paired with their lineups and sorted by groupLocalOrder descending, so the
        /// first entry of a group is its top gacha.
        /// </summary>
        private List<GachaData> gachaDatas;

        /// <summary>
        /// Zero-based page within currentType, and part of each content and title key, e.g. type 12
        /// and page 1 give "12_1".
        /// </summary>
        private int currentPage;
        /// <summary>
        /// Page count of the shown group as found by getPageMax, and the arrows wrap within 0 to
        /// currentPageMax-1.
        /// </summary>
        private int currentPageMax;
        private int currentType;

        /// <summary>
        /// Keeps a server gacha together with the lineup whose gashaId matched it.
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


        // ----- ページごとのタイトル情報用

        private Dictionary<string, TitleData> titleDictionary;

        /// <summary>
        /// Holds a page title id for normal pages, or summed box counts for a limited gacha, where
        /// it is keyed by the group id alone.
        /// </summary>
        private class TitleData
        {
            public int titleId;     //コンテンツのみの場合に保存
            public int boxCount;    //どちらかのみ利用
            public int userBoxCount;
            public TitleData(int inTitleId)
            {
                titleId = inTitleId;
            }
            public TitleData(int inBoxCount, int inUserBoxCount)
            {
                boxCount = inBoxCount;
                userBoxCount = inUserBoxCount;
            }
        }



        /// <summary>
        /// Clears the scroll and recreates both dictionaries, so pages built before are dropped and
        /// must be built again through SetData(int).
        /// </summary>
        public void SetData(List<GachaAPIData.Gasha_Data> gashas, List<GachaAPIData.GashaLineup_Data> gashaLineups)
        {
            Clear();

            contentDictionary = new Dictionary<string, ContentData>();
            titleDictionary = new Dictionary<string, TitleData>();

            leftArrowButton.gameObject.GetComponent<GachaArrow>().StartMove();
            rightArrowButton.gameObject.GetComponent<GachaArrow>().StartMove();

            gachaDatas = CreateGachaList(gashas, gashaLineups)
                .OrderByDescending(x=>x.lineup.groupLocalOrder)
                .ToList();
        }


        /// <summary>
        /// Builds each group only once. The builders start at page 0, so the key "type_0" exists
        /// once a group has been built.
        /// </summary>
        public void SetData(int type)
        {
            //登録済みなら後は処理は必要ない
            if (ExistContentData(type + "_0"))
            {
                return;
            }

            //選択したガシャを取得
            List<GachaData> data_list = gachaDatas.Where(c => c.gasha.gashaGroupId == type).ToList();
            // The choice rests on the group's top gacha, the one with the highest groupLocalOrder,
            // and types 1 and 3 take the box path.
            if (data_list[0].gasha.gashaType == 1 || data_list[0].gasha.gashaType == 3)
            {
                //限定ガシャは同時に表示できないから別で処理
                SetBox(type, data_list[0]);
            }
            else
            {
                Set(type, data_list);
            }
        }

        /// <summary>
        /// Returns the group's first entry, which is the one with the highest groupLocalOrder
        /// because of the sort in SetData.
        /// </summary>
        public GachaAPIData.Gasha_Data GetTopGasha(int gashaGroupId)
        {
            List<GachaData> data_list = gachaDatas.Where(c => c.gasha.gashaGroupId == gashaGroupId).ToList();

            return data_list[0].gasha;
        }

        /// <summary>
        /// Shows the first page of a group, or for a step-up gacha the page of the user's current
        /// step, and refreshes the labels, arrows and indicator to match.
        /// </summary>
        public void SetRootActive(int type)
        {
            currentType = type;
            currentPage = 0;

            // Recomputed on every call from the pages that exist, so it reflects whatever
            // SetData(int) built for this group.
            currentPageMax = getPageMax(type);

            bool ActiveButton = currentPageMax > 1;
            GachaAPIData.Gasha_Data gasha = GetTopGasha(type);

            //----ガシャ名を表示

            MasterGashaData masterGasha = GameSystem.instance.master_data_service.masterGashas[gasha.gashaId + "_" + gasha.userStepCount];

            // The name comes from the master entry keyed "gashaId_userStepCount" of the top gacha.
            gachaNameLabel.text = masterGasha.name;

            //----ステップアップの場合

            if (gasha.gashaType == 2)
            {
                //ステップの読み着手
                currentPage = gasha.userStepCount - 1;
            }

            // Keeps the step page in range, e.g. userStepCount 7 with 5 pages gives page 4, and
            // userStepCount 0 gives -1, clamped to 0.
            currentPage = Mathf.Clamp(currentPage, 0, currentPageMax-1);

            //タイトルを表示する。
            setLotteryTitleLabel();

            //コマ数を表示する。限定ガシャのみ
            boxCountLabel.text = string.Empty;
            // Box totals are looked up under the bare group id, e.g. "12", because SetBox stores
            // them there rather than under a page key.
            if (gasha.gashaType == 1 || gasha.gashaType == 3)
            {
                TitleData title;
                titleDictionary.TryGetValue(type.ToString(), out title);
                if(title != null)
                {
                    boxCountLabel.text = title.userBoxCount + "/" + title.boxCount;
                }
            }

            //移動ボタンの状態を変更
            leftArrowButton.gameObject.SetActive(ActiveButton);
            rightArrowButton.gameObject.SetActive(ActiveButton);

            indicatorBg.SetActive(currentPageMax > 1);
            indicator.SetIndicator(currentPageMax);
            indicator.SetCurrent(currentPage);

            // Passes the key of the chosen page, e.g. "12_2", to the base string overload so that
            // page is shown.
            SetRootActive(getCurrentContentName());
        }

        //限定ガシャ以外の登録
        private void Set(int type,List<GachaData> data_list)
        {
            // The top gacha decides the master entry and whether the step-up path is taken, and
            // the other gachas of the group are appended after it.
            GachaData masterData = data_list[0];

            // Set here because getCurrentContentName and addTitleDictionary read these fields to
            // key each new page.
            currentType = type;
            currentPage = 0;

            Vector3 position = Vector3.zero;


            //マスターデータの取得

            MasterGashaData masterGasha = GameSystem.instance.master_data_service.masterGashas[masterData.gasha.gashaId + "_" + masterData.gasha.userStepCount];

            //ステップアップの場合は、ガシャデータを作成して登録
            if (masterData.gasha.gashaType == 2)
            {
                // Adds one page per master step in ascending step order, e.g. steps 1 to 3 give
                // "type_0" to "type_2". Each page has a single section from that step's lottery
                // group and is titled by that step's normalTitleId.
                foreach (var tmpMasterGasha in GameSystem.instance.master_data_service.masterGashas.FindGashas(masterData.gasha.gashaId).OrderBy(x => x.step).ToList())
                {
                    CreateContentData(getCurrentContentName());

                    position = Vector3.zero;
                    addTitleDictionary(tmpMasterGasha.normalTitleId);

                    CreateAndSetItem(tmpMasterGasha.lotteryGroupId, 0, tmpMasterGasha.step, ref position, tmpMasterGasha.messageId);

                    currentPage++;
                }
            }
            //それ以外はmasterGashaからデータを作成
            else
            {
                CreateAndSetItems(masterGasha);
            }


            // ----- ガシャが複数ある場合は、それぞれのデータを登録するようにする。

            for (int i = 1; i < data_list.Count; i++)
            {
                // Appended gachas continue from the current page counter, so their pages follow
                // the pages of the top gacha.
                GachaData data = data_list[i];

                MasterGashaData appendMasterGacha = GameSystem.instance.master_data_service.masterGashas[data.gasha.gashaId + "_" + data.gasha.userStepCount];

                // When the master lookup gives null, the gacha is logged and skipped without
                // adding pages.
                if (appendMasterGacha == null)
                {
                    Debug.LogError("masterGasha none error : gashaId=" + data.gasha.gashaId + " step=" + data.gasha.userStepCount);
                    continue;
                }

                // A gacha whose lotteryGroupId is 0 adds no pages.
                if (appendMasterGacha.lotteryGroupId != 0)
                {
                    CreateAndSetItems(appendMasterGacha);
                }

            }


            //ページをもとに戻す
            currentPage = 0;
            // Both counters are zeroed after building, and SetRootActive sets them again before
            // anything is shown.
            currentType = 0;
        }

        //限定ガシャはボックス数を保存するようにする
        private void SetBox(int type,GachaData data)
        {
            // Builds the single page "type_0" for a limited gacha.
            currentType = type;
            currentPage = 0;

            CreateContentData(getCurrentContentName());

            //限定ガシャボックスは1種類しか存在しないので直接マスタを取ってくる。
            MasterGashaData masterGasha = GameSystem.instance.master_data_service.masterGashas[data.gasha.gashaId + "_" + data.gasha.userStepCount];
            // Only lineup objects with a positive boxCount are counted, e.g. boxCounts 3 and 2
            // with userBoxCounts 1 and 0 give totals of 5 and 1, shown as "1/5".
            var box_list =  data.lineup.objects.FindAll(x => x.boxCount > 0);

            int box_count = 0;
            int user_box_count = 0;

            for(int i=0; i<box_list.Count; i++)
            {
                box_count += box_list[i].boxCount;
                user_box_count += box_list[i].userBoxCount;
            }

            // 限定ガシャはタイトルがないので、仮に種類を入れておき、挿稿で入れるようにする。

            titleDictionary.Add(type.ToString(), new TitleData(box_count, user_box_count));


            // The page holds one item at the origin, filled straight from the server lineup rather
            // than from master lottery groups.
            Vector3 position = Vector3.zero;
            Gacha.GachaProbability item = CreateItem(position);
            item.AppearanceItemsSettingBox(masterGasha.messageId, data.lineup);
        }

        /// <summary>
        /// コンテンツを生成して、
        /// マスタデータから挿稿を含めて3ページのデータを作成して、
        /// スクロールに登録する。
        /// </summary>
        private void CreateAndSetItems(MasterGashaData masterGasha)
        {
            // A first, daily or N group is used only when it is set and differs from the main
            // lotteryGroupId, so a copy of the main group never adds a second page or section.
            bool isFirst = masterGasha.firstLotteryGroupId != 0 && masterGasha.firstLotteryGroupId != masterGasha.lotteryGroupId;
            bool isDaily = masterGasha.dailyLotteryGroupId != 0 && masterGasha.dailyLotteryGroupId != masterGasha.lotteryGroupId;
            bool isNormal = masterGasha.nLotteryGroupId != 0 && masterGasha.nLotteryGroupId != masterGasha.lotteryGroupId;
            
            Vector3 position = Vector3.zero;

            //----通常の開始を含めたコンテンツを生成

            CreateContentData(getCurrentContentName());

            addTitleDictionary(masterGasha.normalTitleId);

            // When an N section follows, the message goes on that last section and the main
            // section gets 0. Otherwise the main section carries it.
            CreateAndSetItem(masterGasha.lotteryGroupId, 0, 1, ref position, isNormal ? 0 : masterGasha.messageId);
            if (isNormal)
            {
                CreateAndSetItem(masterGasha.nLotteryGroupId, masterGasha.nLotteryTitleId, 1, ref position, masterGasha.messageId);
            }

            // Every following page gets the next key, so the normal page is always page 0 of this
            // gacha's run.
            currentPage++;

            //----初回ガシャを含めたコンテンツを生成

            if (isFirst)
            {
                CreateContentData(getCurrentContentName());

                position = Vector3.zero;
                addTitleDictionary(masterGasha.firstTitleId);

                CreateAndSetItem(masterGasha.firstLotteryGroupId, 0, 1, ref position, isNormal ? 0 : masterGasha.messageId);
                if (isNormal)
                {
                    CreateAndSetItem(masterGasha.nLotteryGroupId, masterGasha.nLotteryTitleId, 1, ref position, masterGasha.messageId);
                }

                currentPage++;
            }


            //----デイリーガシャを含めたコンテンツを生成

            if (isDaily)
            {
                CreateContentData(getCurrentContentName());

                position = Vector3.zero;
                addTitleDictionary(masterGasha.dailyTitleId);

                CreateAndSetItem(masterGasha.dailyLotteryGroupId, 0, 1, ref position, isNormal ? 0 : masterGasha.messageId);
                if (isNormal)
                {
                    CreateAndSetItem(masterGasha.nLotteryGroupId, masterGasha.nLotteryTitleId, 1, ref position, masterGasha.messageId);
                }

                currentPage++;

            }
        }

        /// <summary>
        /// コンテンツを生成して、スクロールに登録する。
        /// </summary>
        private void CreateContentData(string type)
        {
            // The new root becomes rootTransform, which CreateItem uses as the parent, so items
            // must be created after their page. Dictionary.Add throws if the key already exists.
            GameObject root = new GameObject(type);
            rootTransform = root.transform;
            rootTransform.SetParent(contentRoot, false);
            // Pages start hidden, and only the selected page is shown through the base
            // SetRootActive.
            root.gameObject.SetActive(false);

            ContentData data = new ContentData();
            data.contentRoot = root;
            contentDictionary.Add(type, data);
        }

        /// <summary>
        /// 与えられた抽選グループから、内容物を生成して、
        /// マスターデータと合わせて、必要な情報を設定し、
        /// スクロールに登録する。
        /// </summary>
        private void CreateAndSetItem(int lotteryGroupId, int titleId, int step, ref Vector3 position, int messageId = 0)
        {
            // A group id of 0 or less means the section is absent.
            if (lotteryGroupId <= 0)
            {
                return;
            }

            // A null lineup, from a missing master lottery group, adds no item and leaves the
            // position unchanged.
            GachaAPIData.GashaLineup_Data lineup = CreateLineup(lotteryGroupId, step);
            if (lineup != null)
            {
                Gacha.GachaProbability item = CreateItem(position);
                // Set on the lineup before it is handed to the item, so the message is part of
                // what the item is given.
                lineup.messageId = messageId;
                item.AppearanceItemsSetting(titleId, lineup);
                // Moves the next section of the same page down by this list's drawn size, e.g. a
                // first list of size 400 puts the second at y 400.
                position.y += item.DrawListSize();
            }
        }

        //初回とガシャのコンテンツを作成して、スクロールに渡す
        private Gacha.GachaProbability CreateItem(Vector3 position)
        {
            // The item keeps its prefab local position, offset by the given position.
            var tmpItem = Instantiate(itemPrefab).GetComponent<Gacha.GachaProbability>();
            tmpItem.transform.SetParent(rootTransform, false);
            tmpItem.transform.localPosition += position;
            return tmpItem;
        }


        //表示用のデータを作成する。
        private GachaAPIData.GashaLineup_Data CreateLineup(int lotteryGroupId, int step)
        {
            // Master lottery groups are keyed "lotteryGroupId_step".
            MasterLotteryGroupData masterlotteryGroup = GameSystem.instance.master_data_service.masterLotteryGroups[lotteryGroupId + "_" + step];

            if (masterlotteryGroup == null)
            {
                Debug.LogError("masterLotteryGroup none error : lotteryGroupId=" + lotteryGroupId + " step=" + step);
                return null;
            }

            GachaAPIData.GashaLineup_Data lineup = new GachaAPIData.GashaLineup_Data();

            // allRate is a float, so each tier rate divides without truncation. Each tier becomes
            // a percentage rounded to 4 decimals, e.g. n 1 and r 2 give 33.3333 and 66.6667.
            float allRate = masterlotteryGroup.nRate + masterlotteryGroup.rRate + masterlotteryGroup.hrRate + masterlotteryGroup.srRate + masterlotteryGroup.ssrRate;

            lineup.nRate = System.Math.Round(masterlotteryGroup.nRate / allRate * 100, 4);
            lineup.rRate = System.Math.Round(masterlotteryGroup.rRate / allRate * 100, 4);
            lineup.hrRate = System.Math.Round(masterlotteryGroup.hrRate / allRate * 100, 4);
            lineup.srRate = System.Math.Round(masterlotteryGroup.srRate / allRate * 100, 4);
            lineup.ssrRate = System.Math.Round(masterlotteryGroup.ssrRate / allRate * 100, 4);

            lineup.objects = new List<GachaAPIData.GachaItemData>();
            // Objects are appended from SSR down to N, which sets their listing order.
            SetLineupObjects(lineup, masterlotteryGroup.ssrLotteryId, masterlotteryGroup.ssrRate);
            SetLineupObjects(lineup, masterlotteryGroup.srLotteryId, masterlotteryGroup.srRate);
            SetLineupObjects(lineup, masterlotteryGroup.hrLotteryId, masterlotteryGroup.hrRate);
            SetLineupObjects(lineup, masterlotteryGroup.rLotteryId, masterlotteryGroup.rRate);
            SetLineupObjects(lineup, masterlotteryGroup.nLotteryId, masterlotteryGroup.nRate);

            return lineup;
        }

        /// <summary>
        /// ガシャ情報から、ページ数を取得する。
        /// </summary>
        private int getPageMax(int type)
        {
            // Counts consecutive pages from "type_1" and returns the index of the first missing
            // one, e.g. pages 0, 1 and 2 give 3, and page 0 alone gives 1.
            for (int i = 1; i < 100; i++)
            {
                if (!ExistContentData(type + "_" + i))
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// 現在のコンテンツタイプを取得
        /// </summary>
        private string getCurrentContentName()
        {
            // Keys pages as "type_page", e.g. currentType 12 and currentPage 0 give "12_0".
            return currentType + "_" + currentPage;
        }

        private void addTitleDictionary(int titleId)
        {
            string contentName = getCurrentContentName();
            // Dictionary.Add throws if this page already has a title.
            titleDictionary.Add(contentName, new TitleData(titleId));
        }

        /// <summary>
        /// Shows the title of the current page. Box pages have no entry under their page key, so
        /// their title stays empty.
        /// </summary>
        private void setLotteryTitleLabel()
        {
            string contentName = getCurrentContentName();

            lotteryTitleLabel.text = string.Empty;

            TitleData title;
            titleDictionary.TryGetValue(contentName, out title);
            if (title != null)
            {
                // The stored titleId is a key into the master messages, and that message is what
                // the label shows.
                MasterMessageData data = GameSystem.instance.master_data_service.masterMessages[title.titleId];

                if (data != null)
                {
                    lotteryTitleLabel.text = data.message;
                }
            }
        }

        private void SetLineupObjects(GachaAPIData.GashaLineup_Data lineup, int lotteryId, int rate)
        {
            // A tier with no lottery id or a zero rate adds no objects.
            if (lotteryId == 0 || rate == 0)
            {
                return;
            }

            // Only lottery rows with deleted equal to 0 are listed, and only their object id and
            // type are copied.
            var lottys = GameSystem.instance.master_data_service.masterLotterys.FindLotterys(lotteryId).Where(c => c.deleted == 0).ToList();
            foreach (var lotty in lottys)
            {
                var object_data = new GachaAPIData.GachaItemData();
                object_data.id = lotty.objectId;
                object_data.type = lotty.objectType;

                lineup.objects.Add(object_data);
            }
        }


        /// <summary>
        /// ガシャ情報をもとに、ガシャの登録情報を作成する。
        /// </summary>
        private List<GachaData> CreateGachaList(List<GachaAPIData.Gasha_Data> gashas, List<GachaAPIData.GashaLineup_Data> gashaLineups)
        {
            List<GachaData> gacha_list = new List<GachaData>();

            // Walks the lineups, so the result keeps the lineup order.
            gashaLineups.ForEach(lineup =>
            {
                //gashaと、gasha_lineupが混在しているため、一致するgashaとlineupを取得する。
                var gacha = gashas.Find(x => x.gashaId == lineup.gashaId);
                // Lineups without a matching gasha are dropped, and when several gashas share a
                // gashaId, Find takes the first.
                if (gacha != null)
                {
                    GachaData tmp_gacha = new GachaData(gacha, lineup);
                    gacha_list.Add(tmp_gacha);
                }

            });


            return gacha_list;


        }

        private void Start()
        {
            // EventDelegate.Set replaces the delegates already on each onClick list, so each arrow
            // calls only its handler.
            EventDelegate.Set(leftArrowButton.onClick, OnLeft);
            EventDelegate.Set(rightArrowButton.onClick, OnRight);
        }


        private void OnLeft()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

            currentPage--;
            
            // Wraps to the last page, e.g. with 3 pages, left from page 0 goes to page 2.
            if (currentPage < 0)
            {
                currentPage = currentPageMax - 1;
            }

            StartCoroutine(loadScrollCoroutine());
        }

        private void OnRight()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);

            currentPage++;

            // Wraps to the first page, e.g. with 3 pages, right from page 2 goes to page 0.
            if (currentPage >= currentPageMax)
            {
                currentPage = 0;
            }


            StartCoroutine(loadScrollCoroutine());
        }

        /// <summary>
        /// Saves the scroll position, switches to the new page, title and indicator, then applies
        /// the saved position after the next frame and once more a frame later.
        /// </summary>
        private IEnumerator loadScrollCoroutine()
        {
            //スクロールの位置を保存する。
            SavePosition();

            string contentName = getCurrentContentName();
            SetRootActive(contentName);

            //タイトルを表示
            setLotteryTitleLabel();

            indicator.SetCurrent(currentPage);

            // Waiting one frame lets the newly active page run through a frame update before
            // LoadPosition applies the saved position.
            yield return null;

            LoadPosition();

            yield return null;

            LoadPosition();
        }

    }
}
