/*
 * Asset that holds one tip's category, title, text, image, image size and offset, and can be
 * created from the editor asset menu.
 */
using UnityEngine;

namespace Download
{
    [CreateAssetMenu(menuName = "ScriptableObject/Download/DownloadTipsData")]
    public class DownloadTipsData : ScriptableObject
    {
        public enum TipsCategory
        {
            kCharacter,
            kWorld,
            kTerm,
        }

        /// <summary>
        /// Names are indexed by TipsCategory value, so their order must match the enum: kCharacter
        /// 0, kWorld 1, kTerm 2.
        /// </summary>
        public static readonly string[] kTipsCategoryName = new string[]
        {
            "キャラクター紹介",
            "世界観紹介",
            "用語",
        };

        public TipsCategory category_;
        public string title_;
        [TextArea]
        public string text_;
        public Texture2D texture_;
        public Vector2 size_;
        public Vector2 offset_;
    
        public string category_name { get { return kTipsCategoryName[(int)category_]; } }
    }
}
