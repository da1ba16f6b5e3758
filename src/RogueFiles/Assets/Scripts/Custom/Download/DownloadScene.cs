/*
 * Runs the download scene as a state machine. Start enters DownloadInitState, which creates three
 * tip panels and hooks the centring callbacks. DownloadMainState then downloads each pending
 * resource one at a time, and DownloadEndState moves on to the login bonus or home scene. The
 * three panels form a carousel over tips_data_list_: whenever one is centred, OnCenter refills the
 * other two with the previous and next records, wrapping at both ends, so any number of tips
 * cycles through three objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Download
{
    /// <summary>
    /// ダウンロードシーンステートマシン.
    /// </summary>
    public class DownloadScene : StateMachineBase<DownloadScene>
    {
        [SerializeField]
        DownloadTips tips_;
        [SerializeField]
        List<DownloadTipsData> tips_data_list_;

        [SerializeField]
        Transform scroll_content_;
        [SerializeField]
        UIPanel panel_;

        [SerializeField]
        UICenterOnChild center_of_child_;
        [SerializeField]
        UIScrollView scroll_view_;

        [SerializeField]
        UIProgressBar download_bar_;
        [SerializeField]
        UILabel download_count_;

        /// <summary>
        /// Index into tips_list_ of the panel that is currently centred.
        /// </summary>
        int current_ = 0;

        List<DownloadTips> tips_list_ = new List<DownloadTips>();

        /// <summary>
        /// 左に動かす.
        /// </summary>
        public void PushLeft()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            current_--;
            if(current_ < 0)
            {
                // Wraps left, so 0 becomes 2 with three panels.
                current_ = tips_list_.Count - 1;
            }
            center_of_child_.CenterOn(tips_list_[current_].transform);
        }

        /// <summary>
        /// 右に動かす.
        /// </summary>
        public void PushRight()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            // Wraps right, so 2 becomes (2+1)%3 = 0.
            current_ = (current_ + 1) % tips_list_.Count;
            center_of_child_.CenterOn(tips_list_[current_].transform);
        }

        /// <summary>
        /// 初期化(仮).
        /// </summary>
        protected override void Start()
        {
            // ステートをセットする.
            SetState<DownloadInitState>();
        }

        /// <summary>
        /// 中央に置く処理が終わった時に呼ばれるメソッド.
        /// </summary>
        private void OnFinishMove()
        {
            // 整え直す(Panel中央位置).
            float x = panel_.transform.localPosition.x;
            // Moves the panel's x offset onto each tip, then zeroes the panel position and clip
            // offset. Tips stay where they appear on screen while the panel returns to the origin.
            for(int i = 0; i < tips_list_.Count; ++i)
            {
                tips_list_[i].transform.localPosition += new Vector3(x, 0.0f);
            }

            var offset = panel_.clipOffset;
            offset.x = 0.0f;
            panel_.clipOffset = offset;
            panel_.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// オブジェクトが中央に置かれた時の処理.
        /// </summary>
        private void OnCenter(GameObject obj)
        {
            // data_index is the tips_data_list_ record shown on the centred panel, and tips_index
            // is that panel's position among the three objects.
            int data_index = obj.GetComponent<DownloadTips>().index;

            int tips_index = 0;
            for(int i = 0; i < tips_list_.Count; ++i)
            {
                if(tips_list_[i].gameObject == obj){ tips_index = i; }
            }

            current_ = tips_index;

            int index = 0;
            // The other two panels get the neighbouring records. For example, with 5 records and
            // panel 1 showing record 0, panel 0 gets record 4 and panel 2 gets record 1.
            if(tips_index == 0)
            {
                index = GetTipsIndex(data_index + 1);
                tips_list_[1].Init(GetTipsData(index), index);
                index = GetTipsIndex(data_index - 1);
                tips_list_[2].Init(GetTipsData(index), index);
            }
            else if(tips_index == 1)
            {
                index = GetTipsIndex(data_index - 1);
                tips_list_[0].Init(GetTipsData(index), index);
                index = GetTipsIndex(data_index + 1);
                tips_list_[2].Init(GetTipsData(index), index);
            }
            else if(tips_index == 2)
            {
                index = GetTipsIndex(data_index + 1);
                tips_list_[0].Init(GetTipsData(index), index);
                index = GetTipsIndex(data_index - 1);
                tips_list_[1].Init(GetTipsData(index), index);
            }
        }

        /// <summary>
        /// 補正込みのTipsIndexを取得する.
        /// </summary>
        /// <returns>The tips index.</returns>
        /// <param name="index">上下限チェック前のレコードインデックス.</param>
        private int GetTipsIndex(int index)
        {
            // 下限.
            if (0 > index)
            {
                // Adds one count to negative input, so with 5 records -1 becomes 4, and the modulo
                // below turns 5 into 0.
                index += tips_data_list_.Count;
            }

            // 上限.
            return index % tips_data_list_.Count;
        }

        private DownloadTipsData GetTipsData(int index)
        {
            return(tips_data_list_[index]);
        }

        /// <summary>
        /// ダウンロード終了.
        /// </summary>
        public class DownloadEndState : StateBase<DownloadScene>
        {
            private float timer_ = 0.0f;
            private bool next_ = false;

            public override void OnEnter()
            {
                // Common resources are reloaded as soon as the downloads end.
                GameSystem.instance.ReloadCommonResource();
            }

            public override void OnUpdate()
            {
                if (next_) { return; }

                timer_ += Time.deltaTime;

                // Waits just over one second before switching scenes. next_ stops the switch from
                // happening twice.
                if (timer_ > 1.0f)
                {
                    next_ = true;
                    // ログインボーナス出力文章がある場合はそちらに移動する.
                    if (LoginADV.LoginADVParam.eventData != null && LoginADV.LoginADVParam.eventData.Count > 0)
                    {
                        // Login ADV event data takes priority: the first event's information id is
                        // stored and the LoginBonus scene loads. Pending login bonuses alone also
                        // go there; otherwise the home menu loads.
                        LoginADV.LoginADVParam.EventInfomation = LoginADV.LoginADVParam.eventData[0].informationId;
                        GameSystem.instance.scene_manager.NextScene(SceneName.LoginBonus);
                    }
                    else if (LoginBonus.LoginBonusParam.LoginBonus != null && LoginBonus.LoginBonusParam.LoginBonus.Count > 0)
                    {
                        GameSystem.instance.scene_manager.NextScene(SceneName.LoginBonus);
                    }
                    else
                    {
                        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                    }
                }
            }
        }

        /// <summary>
        /// ダウンロード前の初期化状態.
        /// </summary>
        public class DownloadInitState : StateBase<DownloadScene>
        {
            public override void OnEnter()
            {
                int index = 0;
                // Exactly three panels are created and filled with records 0, 1 and 2, wrapped by
                // GetTipsIndex, so with two records the third panel shows record 0.
                for(int i = 0; i < 3; ++i)
                {
                    // 生成.
                    var obj = Instantiate(state_machine_.tips_);
                    state_machine_.tips_list_.Add(obj);
                    // 値設定(このオブジェクトがのidxが欲しいため).
                    index = state_machine_.GetTipsIndex(i);
                    obj.Init(state_machine_.GetTipsData(index), index);

                    // 親の設定 左から並ぶように.
                    var t = obj.transform;
                    // Panels are placed 2560 units apart in x, left to right. SetParent with false
                    // keeps this value as the local position.
                    t.localPosition = new Vector3(2560 * i, 0.0f);
                    t.SetParent(state_machine_.scroll_content_, false);
                }

                // Callbacks are hooked only after the panels exist, because OnCenter indexes all
                // three.
                state_machine_.center_of_child_.onFinished = state_machine_.OnFinishMove;
                state_machine_.center_of_child_.onCenter   = state_machine_.OnCenter;

                GameSystem.instance.scene_manager.StartScene(null);

                // Moves straight to the download state from inside OnEnter.
                state_machine_.SetState<DownloadMainState>();
            }
        }

        /// <summary>
        /// ダウンロード中.
        /// </summary>
        public class DownloadMainState : StateBase<DownloadScene>
        {
            /// <summary>
            /// total_ and current_ count the resources, and current_ also indexes list_ for the
            /// next download.
            /// </summary>
            int total_   = 0;
            int current_ = 0;
            /// <summary>
            /// Counts download callbacks between forced collections.
            /// </summary>
            int gc_count_ = 0;

            List<ResourceData> list_ = new List<ResourceData>();

            public override void OnEnter()
            {
                // Uses the higher frame rate unless IsThermalRunawayDevice flags the device.
                // OnExit restores 30 and the normal sleep timeout.
                if (!GameSystem.instance.IsThermalRunawayDevice())
                {
                    Application.targetFrameRate = 60;
                }
                else
                {
                    Application.targetFrameRate = 15;
                }

                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                // Frees memory before the download loop starts.
                System.GC.Collect();
                Resources.UnloadUnusedAssets();

                var resource_list = GameSystem.instance.GetUpdateResource(GameSystem.ResorceType.All);
                for(int i = 0; i < resource_list.Count; ++i)
                {
                    var data = new ResourceData(resource_list[i]);
                    list_.Add(data);
                }

                total_   = list_.Count;
                current_ = 0;

                // With nothing to download, the bar is filled and the end state is entered
                // directly.
                if (total_ == 0)
                {
                    state_machine_.download_bar_.Set(1.0f, false);
                    state_machine_.SetState<DownloadEndState>();
                    return;
                }

                state_machine_.StartCoroutine(Connect());
            }

            public override void OnExit()
            {
                Application.targetFrameRate = 30;
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            private IEnumerator Connect()
            {
                // Waits one frame before each request, so the next download starts from a
                // coroutine rather than inside the previous callback.
                yield return null;
                GameSystem.instance.download_manager.Download(list_[current_], EndDownload);
            }

            // エラー等があったら渡されるストリング 改行して表示するようにしてね.
            private void EndDownload(string message)
            {
                gc_count_++;

                // Forces a collection on every 21st callback, failures included.
                if (gc_count_ > 20)
                {
                    gc_count_ = 0;
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();
                }

                if(string.IsNullOrEmpty(message))
                {
                    current_++;
                    // For example, 3 of 12 done sets the bar to 0.25 and the label to 3/12.
                    state_machine_.download_bar_.Set((float)current_ / (float)total_, true);
                    state_machine_.download_count_.text = current_ + "/" + total_;
                    if (total_ <= current_)
                    {
                        state_machine_.SetState<DownloadEndState>();
                    }
                    else
                    {
                        state_machine_.StartCoroutine(Connect());
                    }
                }
                else
                {
                    // On error the scroll view is released and disabled while the error window is
                    // open.
                    state_machine_.scroll_view_.Press(false);
                    state_machine_.scroll_view_.enabled = false;

                    WebClient.API.ErrorClass error = new WebClient.API.ErrorClass(9999, message);
                    GameSystem.instance.error_window.Open(error, false, true, EndError);
                }
            }

            private void EndError(bool result)
            {
                state_machine_.scroll_view_.enabled = true;
                // After the error window closes, the same resource is retried because current_ was
                // not advanced. The result flag is ignored.
                state_machine_.StartCoroutine(Connect());
            }
        }
    }
}
