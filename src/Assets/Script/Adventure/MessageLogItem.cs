/*
 * One row of the message log, holding a name label, a message label and a separator line.
 * setMessage fills both labels and hides the line. MessageLog.addMessage then shows the line on
 * the row before it.
 */
using UnityEngine;

namespace Adventure
{
    public class MessageLogItem : ScrollListItem
    {
        bool	is_voice_ = false;

        [SerializeField]
        GameObject		body_;
        [SerializeField]
        UILabel			label_message_;
        [SerializeField]
        UILabel			label_name_;
        [SerializeField]
        GameObject      name_;
        [SerializeField]
        GameObject      line_;

        // ---------	----------	----------	----------	----------	----------
        /// <summary>
        /// ボイス起動中
        /// </summary>
        public bool		is_voice { get { return is_voice_; } }
        /// <summary>
        /// アクティブ状態の設定
        /// </summary>
        public bool				is_active				{ get { return body_.activeSelf; } set { body_.SetActive(value); } }
        /// <summary>
        /// ライン
        /// </summary>
        public GameObject line { get { return line_; } }
        /*
            メッセージ
        */
        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="in_name"></param>
        /// <param name="in_message"></param>
        public void setMessage(string in_name, string in_message)
        {
            label_name_.text = in_name;
            label_message_.text = in_message;
            // The name block appears only for a non-empty name, as with narration. in_name must
            // not be null, because its Length is read.
            name_.SetActive((in_name.Length > 0));
            // Hidden by default; the next added message turns it on.
            line_.SetActive(false);
        }
    }
}
