/*
 * Plays a short scripted talk during the reward effect. Load remembers the file name and starts
 * the loader. Once is_load is true, Initialize fetches that file's message data, builds the player
 * parameters with one character, prepares the first message's voice and returns the message count.
 * play then hands the data and parameters to the player, so Initialize must run before it.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 獲得演出時のセリフ
    public class TalkWindowCtrl : MonoBehaviour
    {
        [SerializeField]
        private Adventure.MessageDataLoader _Loader;//セリフデータファイル
        [SerializeField]
        private Adventure.MessagePlayer _Player;//演出再生
        string l_filename;
        Adventure.MessageData message_data;
        Adventure.MessagePlayer.Parameter player_param;

        /// <summary>
        /// トーク演出一覧が読み込み終わっているかどうか
        /// </summary>
        public bool is_load { get { return _Loader.is_load; } }

        /// <summary>
        /// トーク演出が再生中かどうか
        /// </summary>
        public bool is_play { get { return _Player.is_play; } }

        /// <summary>
        /// トーク演出ファイルを読み込む
        /// </summary>
        /// <param name="filename">トーク演出ファイル名</param>
        public void Load(string filename)
        {
            // Kept so that Initialize can fetch the same file's data from the loader.
            l_filename = filename;
            _Loader.load(string.Empty, filename);
        }

        /// <summary>
        /// キャラクタ情報の設定
        /// </summary>
        /// <param name="charaName">キャラクター名</param>
        /// <param name="charaCtrl">キャラクターコントローラー</param>
        public int Initialize(string charaName, CharaController charaCtrl)
        {
            message_data = _Loader.GetMessageData(l_filename);

            player_param = new Adventure.MessagePlayer.Parameter();
            // Messages advance manually, with screen skip enabled.
            player_param.auto_wait_time_ = 0.5f;
            player_param.is_auto_mode_ = false;
            player_param.is_screen_skip_ = true;

            player_param.character_list_ = new System.Collections.Generic.Dictionary<string, CharaController>();
            // The dictionary holds only this one character, keyed by the name passed in.
            player_param.character_list_.Add(charaName, charaCtrl);
            // Voice is prepared only from the first message entry, and only when both sheet and
            // cue are set; because this reads param[0], the file needs at least one entry.
            if (!string.IsNullOrEmpty(message_data.param[0].voice_sheet_) && !string.IsNullOrEmpty(message_data.param[0].voice_cue_))
            {
                GameSystem.instance.cri_manager.LoadACB(message_data.param[0].voice_sheet_);
                GameSystem.instance.cri_manager.SetVoiceData(message_data.param[0].voice_sheet_, message_data.param[0].voice_cue_, false);
            }

            return message_data.param.Count;
        }

        /// <summary>
        /// トーク演出を再生する
        /// </summary>
        /// <param name="in_messageCount">表示するテキストのカウント数</param>
        public void play(int in_messageCount)
        {
            _Player.Play(message_data, in_messageCount, player_param);
        }

    }
}
