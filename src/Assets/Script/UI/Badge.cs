/*
 * Drives a badge that shows either an exclamation sprite with its label hidden or a numeric label
 * capped at limit_, and hides itself when the count is zero or less.
 */
using UnityEngine;

/// <summary>
/// バッジ.
/// </summary>
public class Badge : MonoBehaviour
{
  /// <summary>
  /// 背景.
  /// </summary>
  [SerializeField]
  private UISprite sprite_;

  /// <summary>
  /// ラベル.
  /// </summary>
  [SerializeField]
  private UILabel label_;

  /// <summary>
  /// ラベルリミット.
  /// </summary>
  [SerializeField]
  private int limit_ = 999;

  private string badge_normal_ = "home_icon_badge02";
  private string badge_exclamation_ = "home_icon_badge";

  /// <summary>
  /// 黄色い「!」のバッジ.
  /// </summary>
  public void setExclamationBadge()
  {
    this.sprite_.spriteName = this.badge_exclamation_;
    this.label_.gameObject.SetActive(false);
    gameObject.SetActive(true);
  }

  /// <summary>
  /// 赤い数字のバッジ.
  /// </summary>
  /// <param name="in_count"></param>
  public void setNumLabel(int in_count)
  {
    if (in_count <= 0)
    {
      label_.gameObject.SetActive(false);
      gameObject.SetActive(false);
      return;
    }

    string num = string.Empty;
    // Counts above the cap show the cap itself; with the default 999, a count of 1500 displays
    // 999.
    if (in_count > limit_)
    {
      num = limit_.ToString();
    }
    else
    {
      num = in_count.ToString();
    }

    label_.text = num;
    sprite_.spriteName = badge_normal_;
    label_.gameObject.SetActive(true);
    gameObject.SetActive(true);
  }
}
