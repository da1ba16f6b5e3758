/*
 * Builds a row of tally markers in a UIGrid and crosses them off as bosses are defeated.
 * Initialize clones the template once per boss, then resets every grid child, so markers already
 * in the grid are reset too and repeated calls add more. Every child needs a RemBossItem
 * component. BossCrushing crosses out the first n children in grid order, so n must not exceed the
 * child count.
 */
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// チンピラを倒した数を見せるために実装
    /// </summary>
    public class RemBossCount : MonoBehaviour
    {
        [SerializeField] private GameObject _ItemOrigin;
        [SerializeField] private UIGrid _Grid;

        /// <summary>
        /// 指定された個数分のチンピラを倒した数の表示で使うオブジェクトを生成する
        /// </summary>
        public void Initialize(int boss_num)
        {
            for (int i = 0; i < boss_num; i++)
            {
                var boss_item = GameObject.Instantiate(_ItemOrigin);
                boss_item.SetActive(true);
                _Grid.AddChild(boss_item.transform);
            }

            _Grid.GetChildList().ForEach(
                delegate (Transform c)
                {
                    c.localScale = Vector3.one;
                    var rem_boss_item = c.GetComponent<RemBossItem>();
                    rem_boss_item.Initialize();
                });
        }

        /// <summary>
        /// 倒した数の分だけバツマークを表示して、チンピラを倒した数をマーク表示を行う
        /// </summary>
        public void BossCrushing(int bos_num)
        {
            for (int i = 0; i < bos_num; i++)
            {
                var rem_boss_item = _Grid.GetChildList()[i].GetComponent<RemBossItem>();
                rem_boss_item.Crushing();
            }

        }

    }
}
