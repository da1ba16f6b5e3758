/*
 * Base of every quest list item. It keeps the current and previous visibility set by SetVisible,
 * and runs an optional LeanTweenMoveLocal tween that raises is_moving until the tween reports
 * completion. QuestItem's click handlers read is_moving to ignore clicks during a move.
 */
using UnityEngine;

namespace QuestCommon
{
    //***********************************************************************
    // クエストセレクトで使用するリストによって並ぶアイテムのクラス
    //***********************************************************************
    public class QuestSelectScrollItem : MonoBehaviour
    {
        [SerializeField]
        private LeanTweenMoveLocal              move_;

        public bool                             is_visible          { get { return is_visible_; } }
        public bool                             is_prev_visible     { get { return is_prev_visible_; } }
        private bool                            is_prev_visible_;
        private bool                            is_visible_         = true;

        public bool is_moving { get ; private set; }

        /// <summary>
        /// 表示状態を切り替え.
        /// </summary>
        public void SetVisible(bool visible)
        {
            is_prev_visible_ = is_visible_;
            is_visible_ = visible;
        }
        
        /// <summary>
        /// 自身の移動
        /// </summary>
        public void StartMove( Vector3 start, Vector3 end )
        {
            // 移動用のコンポーネントが設定されていれば.
            if ( move_ != null )
            {
                // Runs only when move_ is assigned; otherwise the item does not move and is_moving
                // stays false. The completion callback clears is_moving.
                move_.base_vec  = start;
                move_.to        = end;
                move_.play( () => is_moving = false);
                is_moving = true;
            }
        }
        
    }
}
