/*
 * Fills a window with one item per weapon. It first destroys the widget's existing children, then
 * instantiates the prefab for each entry, spaced evenly across the widget's width and centered on
 * its origin, and hands each item its data.
 */
using UnityEngine;

namespace GvG2.UI
{
    /// <summary>
    /// 武器ウインドウ
    /// </summary>
    public class WeaponWindow : MonoBehaviour
    {
        [SerializeField]
        private GameObject item_prefab_;

        // ウインドウ全体
        [SerializeField]
        private UIWidget widget_;

        /// <summary>
        /// 武器のデータを設定する
        /// </summary>
        /// <param name="weapon_data">武器のデータ</param>
        public void SetWeaponData(WebClient.API.eventGvgGetGuildListResponse.UserData.WeaponData[] weapon_data)
        {
            ResetWeaponData();

            Vector2 window_size = widget_.localSize;
            // Width is split into count + 1 slots. Example: width 400 and 3 weapons give 100 per
            // step.
            float weapon_size_x = window_size.x / (1f + weapon_data.Length);

            Vector3 pos = Vector3.zero;
            // Starts half the total span left of center. In the same example the start is -100,
            // giving items at -100, 0 and 100, and a single weapon sits at 0.
            pos.x -= weapon_size_x * 0.5f * (weapon_data.Length - 1);

            Transform parent = widget_.transform;
            foreach (var data_tmp in weapon_data)
            {
                GameObject inst = Instantiate(item_prefab_);
                inst.name = item_prefab_.name;
                inst.SetActive(true);
                // worldPositionStays is false, so the localPosition set next is relative to the
                // widget.
                inst.transform.SetParent(parent, false);
                inst.transform.localPosition = pos;

                pos.x += weapon_size_x;

                WeaponWindowItem item = inst.GetComponent<WeaponWindowItem>();
                item.SetWeaponData(data_tmp);
            }
        }

        /// <summary>
        /// 武器のデータをリセットする
        /// </summary>
        private void ResetWeaponData()
        {
            foreach (Transform child in widget_.transform)
            {
                // Unity delays Destroy until the end of the frame, so old children remain under
                // the widget while the new ones are added.
                Destroy(child.gameObject);
            }
        }
    }
}
