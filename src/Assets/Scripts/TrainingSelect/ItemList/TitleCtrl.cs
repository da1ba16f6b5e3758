/*
 * Shows a title, activating the object before writing the text so that a hidden title appears.
 */
using UnityEngine;

namespace TrainingSelect_ItemList
{
    public class TitleCtrl : MonoBehaviour
    {
        #region Serialize
        [SerializeField]
        UILabel _Label;
        #endregion

        public void SetParam(string str)
        {
            gameObject.SetActive(true);
            _Label.text = str;
        }
    }
}
