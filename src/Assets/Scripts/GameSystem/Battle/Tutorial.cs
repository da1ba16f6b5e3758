/*
 * Holds inspector-set layout and text for tutorial battles and turns battle events into tutorial
 * steps. GetCoroutine maps server_response.tutorial plus 1 and an event type to a step: battle 1
 * has initialize, confront, first-log, second-log and result steps; battle 2 has initialize and
 * confront. Initialize steps run at once and return null, as does any event with no step, so
 * callers check for null. Every coroutine step shows a popup that holds the battle time scale at 0
 * until OK is pressed, and the confront and first-log steps also highlight a region with Box.
 */
using System.Collections;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// バトルチュートリアル全般。ID毎に処理を分ける。
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/Tutorial", fileName = "Tutorial")]
    public class Tutorial : ScriptableObject
    {
        /// <summary>
        /// Seconds waited, with battle time already at 0, before the popup opens.
        /// </summary>
        [SerializeField]
        [Header("popup")]
        private float popup_wait_;

        /// <summary>
        /// Texture for the eight half-transparent cells that dim everything around a highlight.
        /// </summary>
        [SerializeField]
        [Header("box")]
        [Space]
        private Texture box_texture_;

        /// <summary>
        /// Pixels added to the frame's width and height at the peak of its pulse.
        /// </summary>
        [SerializeField]
        private int box_animation_size_;

        /// <summary>
        /// Seconds the frame takes to reach its peak; at 0 or below it stays at peak size.
        /// </summary>
        [SerializeField]
        private float box_animation_time_;

        /// <summary>
        /// Box positions and sizes are in the local space of the battle UI, where Box parents the
        /// highlight.
        /// </summary>
        [SerializeField]
        [Header("battle1 confront")]
        [Space]
        private float battle1_confront_box_center_x_;

        [SerializeField]
        private float battle1_confront_box_center_y_;

        [SerializeField]
        private int battle1_confront_box_width_;

        [SerializeField]
        private int battle1_confront_box_height_;

        [SerializeField]
        private string battle1_confront_title_;

        [SerializeField, Multiline]
        private string battle1_confront_body_;

        [SerializeField]
        [Header("battle1 log1")]
        [Space]
        private float battle1_log1_box_center_x_;

        [SerializeField]
        private float battle1_log1_box_center_y_;

        [SerializeField]
        private int battle1_log1_box_width_;

        [SerializeField]
        private int battle1_log1_box_height_;

        [SerializeField]
        private string battle1_log1_title_;

        [SerializeField, Multiline]
        private string battle1_log1_body_;

        [SerializeField]
        private float battle1_log1_box2_center_x_;

        [SerializeField]
        private float battle1_log1_box2_center_y_;

        [SerializeField]
        private int battle1_log1_box2_width_;

        [SerializeField]
        private int battle1_log1_box2_height_;

        [SerializeField]
        private string battle1_log1_title2_;

        [SerializeField, Multiline]
        private string battle1_log1_body2_;

        [SerializeField]
        [Header("battle1 log2")]
        [Space]
        private string battle1_log2_title_;

        [SerializeField, Multiline]
        private string battle1_log2_body_;

        [SerializeField]
        [Header("battle1 result")]
        [Space]
        [ShowEnumDescription]
        private Definitions.CharacterID battle1_result_messege_character_id_;

        [SerializeField, Multiline]
        private string battle1_result_character_message_;

        [SerializeField]
        private float battle1_result_message_time_;

        [SerializeField]
        private string battle1_result_title_;

        [SerializeField, Multiline]
        private string battle1_result_body_;

        [SerializeField]
        [Header("battle2 confront")]
        [Space]
        private float battle2_confront_box_center_x_;

        [SerializeField]
        private float battle2_confront_box_center_y_;

        [SerializeField]
        private int battle2_confront_box_width_;

        [SerializeField]
        private int battle2_confront_box_height_;

        [SerializeField]
        private string battle2_confront_title_;

        [SerializeField, Multiline]
        private string battle2_confront_body_;

        /// <summary>
        /// Initialize changes settings at once; the other events may return a coroutine for the
        /// caller to wait on.
        /// </summary>
        public enum EventType
        {
            kInitialize,
            kConfront,
            kLog,
            kResult,
        };

        /// <summary>
        /// tutorial_id is server_response.tutorial plus 1, so a server value of -1 means no
        /// tutorial and 0 selects battle 1. For kLog, parameter must be the ServerResponse.Log
        /// being played, and its position in the logs array plus 1 picks the step. Example: logs A,
        /// B, C and parameter B give index 1, so log_index 2 runs Battle1_Log2. A missing or
        /// non-Log parameter gives -1, hence 0, and no step.
        /// </summary>
        public IEnumerator GetCoroutine(BattleSystem system, EventType type, object parameter = null)
        {
            int tutorial_id = system.server_response.tutorial + 1;
            if (tutorial_id > 0)
            {
                switch (tutorial_id)
                {
                // B1-1
                case 1:
                    switch (type)
                    {
                    case EventType.kInitialize: this.Battle1_Initialize(system); break;
                    case EventType.kConfront: return this.Battle1_Confront(system);
                    case EventType.kLog:
                        {
                            // Positions count every log, including types MainLoop plays no action
                            // for.
                            int log_index = this.LogIndex(system, parameter as ServerResponse.Log) + 1;
                            switch (log_index)
                            {
                            case 1: return this.Battle1_Log1(system);
                            case 2: return this.Battle1_Log2(system);
                            }
                        }
                        break;
                    case EventType.kResult: return this.Battle1_Result(system);
                    }
                    break;
                // B1-2
                case 2:
                    switch (type)
                    {
                    case EventType.kInitialize: this.Battle2_Initialize(system); break;
                    case EventType.kConfront: return this.Battle2_Confront(system);
                    }
                    break;
                }
            }
			return null;
        }

        // B1-1
        private void Battle1_Initialize(BattleSystem system)
        {
            // This keeps MainLoop's skip button and Result's replay button hidden, and delays
            // Result's next button until the result step ends.
            system.cant_skip_and_replay = true;
        }

        private IEnumerator Battle1_Confront(BattleSystem system)
        {
            // The highlight stays while the popup is open and is destroyed once OK closes it.
            GameObject box = this.Box(system, this.battle1_confront_box_center_x_, this.battle1_confront_box_center_y_, this.battle1_confront_box_width_, this.battle1_confront_box_height_);

            yield return this.Popup(system, this.battle1_confront_title_, this.battle1_confront_body_);

            Object.Destroy(box);
        }

        private IEnumerator Battle1_Log1(BattleSystem system)
        {
            yield return new Updater.CoroutineWait(1);

            GameObject box = this.Box(system, this.battle1_log1_box_center_x_, this.battle1_log1_box_center_y_, this.battle1_log1_box_width_, this.battle1_log1_box_height_);

            yield return this.Popup(system, this.battle1_log1_title_, this.battle1_log1_body_);

            Object.Destroy(box);

            GameObject box2 = this.Box(system, this.battle1_log1_box2_center_x_, this.battle1_log1_box2_center_y_, this.battle1_log1_box2_width_, this.battle1_log1_box2_height_);

            yield return this.Popup(system, this.battle1_log1_title2_, this.battle1_log1_body2_);

            Object.Destroy(box2);
        }

        private IEnumerator Battle1_Log2(BattleSystem system)
        {
            yield return new Updater.CoroutineWait(1);

            yield return this.Popup(system, this.battle1_log2_title_, this.battle1_log2_body_);
        }

        private IEnumerator Battle1_Result(BattleSystem system)
        {
            // The cheer plays on the left party's UI and finishes before the popup opens.
            UI.Party party_ui = system.ui.parties[0];
            party_ui.SetCheerData(this.battle1_result_messege_character_id_, this.battle1_result_character_message_, this.battle1_result_message_time_);
            while (party_ui.IsCheerAnimationRunning())
            {
                yield return null;
            }

            yield return this.Popup(system, this.battle1_result_title_, this.battle1_result_body_);
        }

        // B1-2
        private void Battle2_Initialize(BattleSystem system)
        {
            system.cant_skip_and_replay = true;
        }

        private IEnumerator Battle2_Confront(BattleSystem system)
        {
            GameObject box = this.Box(system, this.battle2_confront_box_center_x_, this.battle2_confront_box_center_y_, this.battle2_confront_box_width_, this.battle2_confront_box_height_);

            yield return this.Popup(system, this.battle2_confront_title_, this.battle2_confront_body_);

            Object.Destroy(box);
        }

        // Util
        private IEnumerator Popup(BattleSystem system, string title, string body)
        {
            // The OK callback sets this flag, which the loop below polls each step.
            bool callbacked = false;

            EventDelegate.Callback callback = delegate () {
                callbacked = true;
            };

            var button_list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            button_list.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, callback));

            // Battle time freezes before the delay and returns to 1, not to any earlier value,
            // after OK.
            system.system_time_scale = 0;

            yield return this.UnityCoroutineWait(system, this.popup_wait_);

            GameSystem.instance.common_popup_window.Open(title, body, button_list, false);

            while (!callbacked) yield return null;

            system.system_time_scale = 1;
        }

        /// <summary>
        /// Lets an enumerator-driven caller wait on Unity's WaitForSeconds: a Unity coroutine on
        /// the given behaviour sets a flag when the time passes, and this enumerator yields until
        /// it sees it.
        /// </summary>
        private IEnumerator UnityCoroutineWait(MonoBehaviour behaiour, float time)
        {
            bool callbacked = false;
            behaiour.StartCoroutine(this.UnityCoroutineWaitCoroutine(time, delegate() { callbacked = true; }));
            while (!callbacked) yield return null;
        }

        private IEnumerator UnityCoroutineWaitCoroutine(float time, System.Action callback)
        {
            yield return new WaitForSeconds(time);

            if (callback != null) callback();
        }

        /// <summary>
        /// Matches with ==, so only the very Log object held in the logs array is found, as
        /// MainLoop passes its enumerator's Current; null or an unknown log gives -1.
        /// </summary>
        private int LogIndex(BattleSystem system, ServerResponse.Log log)
        {
            if (log != null)
            {
                ServerResponse.Log[] logs = system.server_response.logs;
                for (int i = 0; i < logs.Length; ++i)
                {
                    if (logs[i] == log) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds a highlight around a window rectangle under the battle UI and returns its root,
        /// so destroying the root removes it all. A 3x3 grid spans from minus to plus the UI
        /// widget's localSize on each axis; the eight outer cells get half-transparent textures at
        /// depth 100, and the centre cell, index 4, is left empty so the window stays clear. A
        /// yellow sliced frame at depth 101 outlines the window.
        /// </summary>
        private GameObject Box(BattleSystem system, float center_x, float center_y, int width, int height)
        {
            GameObject root = new GameObject("Box");
            Transform root_transform = root.transform;
            root_transform.SetParent(system.ui.transform, false);
            root.layer = system.ui.gameObject.layer;

            UITexture[] textures = new UITexture[9];
            for (int i = 0; i < textures.Length; ++i)
            {
                if (i == 4) continue;
                UITexture texture = NGUITools.AddWidget<UITexture>(root, 100);
                texture.name = "texture" + i;
                texture.mainTexture = this.box_texture_;
                texture.alpha = 0.5f;
                textures[i] = texture;
            }

            UIWidget widget = system.ui.GetComponent<UIWidget>();
            Vector2 size = widget.localSize;

            Rect container = new Rect(-size, size * 2);
            Rect window = new Rect(center_x - width * 0.5f, center_y - height * 0.5f, width, height);

            // Grid lines per axis are: container edge, window edge, window edge, container edge.
            // Example: localSize 1000 by 600 and a 200 by 100 window centred at (0, 0) give x =
            // -1000, -100, 100, 1000 and y = -600, -50, 50, 600.
            int[] x = new int[4] {
                Mathf.FloorToInt(container.xMin),
                Mathf.FloorToInt(window.xMin),
                Mathf.FloorToInt(window.xMax),
                Mathf.FloorToInt(container.xMax),
            };

            int[] y = new int[4] {
                Mathf.FloorToInt(container.yMin),
                Mathf.FloorToInt(window.yMin),
                Mathf.FloorToInt(window.yMax),
                Mathf.FloorToInt(container.yMax),
            };

            // Cell i uses column i % 3 and row i / 3; the counters also advance past the skipped
            // centre so later cells stay aligned. In the example, cell 0 spans x -1000 to -100 and
            // y -600 to -50, a 900 by 550 texture centred at (-550, -325).
            int index0 = 0, index1 = 0;
            for (int i = 0; i < textures.Length; ++i)
            {
                UITexture texture = textures[i];
                if (texture != null)
                {
                    int texture_x = x[index0];
                    int texture_width = x[index0 + 1] - texture_x;
                    int texture_y = y[index1];
                    int texture_height = y[index1 + 1] - texture_y;
                    texture.transform.localPosition = new Vector3(texture_x + texture_width * 0.5f, texture_y + texture_height * 0.5f, 0);
                    texture.SetDimensions(texture_width, texture_height);
                }

                ++index0;
                if (index0 >= 3)
                {
                    index0 = 0;
                    ++index1;
                }
            }

            UISprite sprite = system.CreateSprite("support_select_frame");
            sprite.type = UIBasicSprite.Type.Sliced;
            sprite.transform.SetParent(root_transform, false);
            sprite.transform.localPosition = new Vector3(center_x, center_y);
            sprite.SetDimensions(width, height);
            sprite.depth = 101;
            sprite.color = Color.yellow;
            // The pulse runs on the frame sprite, a child of the root, so destroying the box ends
            // it with the sprite.
            sprite.StartCoroutine(this.BoxFrameAnimationCoroutine(sprite, width, height));
            return root;
        }

        /// <summary>
        /// Pulses forever: the frame grows linearly from the given size to size plus
        /// box_animation_size_ over box_animation_time_, holds the peak for one frame, then
        /// restarts at the base size. Example: width 200, size 20, time 0.5: at 0.25 seconds t is
        /// 0.5, giving width 210.
        /// </summary>
        private IEnumerator BoxFrameAnimationCoroutine(UISprite sprite, int width, int height)
        {
            float timer = 0;
            while (true)
            {
                while (timer < this.box_animation_time_)
                {
                    float t = timer / this.box_animation_time_;
                    sprite.SetDimensions(
                    (int)Mathf.Lerp(width, width + this.box_animation_size_, t),
                    (int)Mathf.Lerp(height, height + this.box_animation_size_, t));
                    yield return null;
                    timer += Time.deltaTime;
                }
                sprite.SetDimensions(width + this.box_animation_size_, height + this.box_animation_size_);
                yield return null;
                timer = 0;
            }
        }
    }
}
