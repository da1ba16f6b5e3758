/*
 * Shows an entered birth date in the age confirmation window's label.
 */
using UnityEngine;

public class InputAgeConfirmation : WindowBase
{
	[SerializeField]
	UILabel label_;
	
    public void SetBirthDay(int year, int month, int day)
    {
        label_.text = string.Format("{0}年{1}月{2}日", year, month, day);
    }
}
