/*
 * A tab item that shows a number in its label and shows or hides a separate tab object.
 */
using UnityEngine;

public class FriendTabItem : TabItem
{
    [SerializeField]
    private GameObject tab;

    [SerializeField]
    private UILabel tab_label;

    public void SetNum(int num)
    {
        tab_label.text = string.Format("{0}", num);
    }

    public void Show()
    {
        tab.SetActive(true);
    }

    public void Hide()
    {
        tab.SetActive(false);
    }
}
