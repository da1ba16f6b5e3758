/*
 * Represents one tally marker. Initialize shows the on sprite and hides the cross, and Crushing
 * swaps to the off sprite and shows the cross.
 */
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// チンピラを倒した数の表示に使っているオブジェクトに関するクラス
    /// </summary>
    public class RemBossItem : MonoBehaviour
    {
        [SerializeField] private UISprite _PlantSprite;
        [SerializeField] private GameObject _CrossObj;
        [SerializeField] private string _OnSpriteName = string.Empty;
        [SerializeField] private string _OffSpriteName = string.Empty;


        public void Initialize()
        {
            _CrossObj.SetActive(false);
            _PlantSprite.spriteName = _OnSpriteName;
        }

        public void Crushing()
        {
            // The cross starts at double size, waits 0.45 seconds, then shrinks to normal size
            // over 0.15 seconds. Calling Crushing again restarts it from double size.
            _CrossObj.transform.localScale = new Vector3(2, 2, 1);
            _CrossObj.SetActive(true);
            _PlantSprite.spriteName = _OffSpriteName;
            LeanTween.scale(_CrossObj, Vector3.one, 0.15f).setDelay(0.45f);
        }

    }
}
