/*
 * Shows a title with a count and an optional maximum, hiding the maximum and its slash when maxNum
 * is zero or negative.
 */
using UnityEngine;

namespace TrainingSelect_Common
{
    public class BaseWindowMgr : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Title;
        [SerializeField]
        private UILabel _Num;
        [SerializeField]
        private GameObject _Slash;
        [SerializeField]
        private UILabel _MaxNum;

        public void Initialize(string title, int num, int maxNum)
        {
            if (title == null)
            {
                TextEnable(false);
            }
            else
            {
                TextEnable(true);
            }
            _Title.text = title;
            _Num.text = num.ToString();
            // Runs after TextEnable, so it decides the slash and maximum last: Initialize(null, 3,
            // 10) hides title and count but shows the slash and 10, while Initialize("x", 3, 0)
            // shows title and 3 only.
            if (maxNum > 0)
            {
                _MaxNum.gameObject.SetActive(true);
                _Slash.SetActive(true);
                _MaxNum.text = maxNum.ToString();
            }
            else
            {
                _MaxNum.gameObject.SetActive(false);
                _Slash.SetActive(false);
            }
        }

        private void TextEnable(bool flag)
        {
            _Title.gameObject.SetActive(flag);
            _MaxNum.gameObject.SetActive(flag);
            _Num.gameObject.SetActive(flag);
            _Slash.SetActive(flag);
        }
    } 
}
