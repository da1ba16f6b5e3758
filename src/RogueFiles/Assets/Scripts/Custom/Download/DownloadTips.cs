/*
 * Shows one tip. Init copies the category name, title, text and texture from a DownloadTipsData
 * and stores its record index, which DownloadScene reads to find the neighbouring records.
 */
using UnityEngine;

namespace Download
{
    /// <summary>
    /// Tips.
    /// </summary>
    public class DownloadTips : MonoBehaviour
    {
        [SerializeField]
        UILabel  category_;
        [SerializeField]
        UILabel  title_;
        [SerializeField]
        UILabel  text_;
        [SerializeField]
        UITexture texture_;

        public int index { get; private set; }

        public void Init(DownloadTipsData in_data, int in_index)
        {
            index = in_index;

            category_.text = in_data.category_name;
            title_.text    = in_data.title_;
            text_.text     = in_data.text_;
            texture_.mainTexture = in_data.texture_;
        
            // 設定されたサイズに.
            texture_.width  = (int)in_data.size_.x;
            // Size is truncated to whole pixels. The texture is then placed at (-640, -360)
            // shifted by offset_, so an offset of (100, 50) gives (-540, -310).
            texture_.height = (int)in_data.size_.y;
            // ずらす.
            texture_.transform.localPosition = new Vector3(-640 + in_data.offset_.x, -360 + in_data.offset_.y, 0.0f);
        }
    }
}
