/*
 * One ranking page button. Setting stores its 1-based page index and click callback and labels it
 * with the first rank on that page. ButtonEnabled switches it between the clickable look and the
 * selected look, which shows an arrow.
 */
using System;
using UnityEngine;

public class DuelRankingButton : MonoBehaviour
{
    private Action<int> onClick;
    [SerializeField]
    private UIButton button;
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private UISprite button_sprite;
    [SerializeField]
    private GameObject select_arrow;
    private readonly string on_sprite_name = "duel_segmented_control_01";
    private readonly string off_sprite_name = "duel_segmented_control_00";
    private readonly string title = "{0}位～";
    public int index { get; private set; }
    public void Setting(int index, int capacity, Action<int> onClick)
    {
        button_sprite.spriteName = on_sprite_name;
        this.index = index;
        // First rank on the page, e.g. index 3 with capacity 100 gives 201.
        label.text = string.Format(title, (index - 1) * capacity + 1);
        this.onClick = onClick;
    }
    // ボタンを押せるか
    public void ButtonEnabled(bool isEnabled)
    {
        button.enabled = isEnabled;
        select_arrow.SetActive(!isEnabled);
        button_sprite.spriteName = isEnabled ? on_sprite_name : off_sprite_name;
    }
    public void OnButtonClick()
    {
        // Marks itself selected before notifying the callback.
        ButtonEnabled(false);
        if (onClick != null)
        {
            onClick(index);
        }
    }
}
