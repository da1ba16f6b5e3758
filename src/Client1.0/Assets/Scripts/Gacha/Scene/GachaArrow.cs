/*
 * Replays the move tween from a fixed start: the first call records the target's local position,
 * and later calls reset it there before playing again.
 */
using UnityEngine;

namespace Gacha2
{
  public class GachaArrow : MonoBehaviour
  {
    [SerializeField] private LeanTweenMoveLocal move_;
    
    private bool initialized_ = false;
    private Vector3 init_pos_ = Vector3.zero;
    
    public void StartMove()
    {
      // 初期位置取得
      if (!initialized_)
      {
        init_pos_ = move_.transform.localPosition;
        initialized_ = true;
      }
      else
      {
        // 初期位置に戻す
        move_.transform.localPosition = init_pos_;
      }
      
      // アニメーション開始
      move_.play();
    }
  }

}
