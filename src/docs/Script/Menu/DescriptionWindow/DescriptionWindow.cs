/*
 * Declares a weapon-or-costume display type and an id-and-level status record, and keeps an end
 * flag that Show resets to false and isEndCheck returns.
 */
using UnityEngine;

public class DescriptionWindow : MonoBehaviour
{
    /// <summary>
    /// ・表示のタイプ
    /// </summary>
    public enum DispType
    {
        Weapon,
        Costume,
    };

    /// <summary>
    /// ・表示用ステータス
    /// </summary>
    public class DispState
    {
        public int unique_id;
        public int Lv;
    }
    
    private bool is_end = false;

    public void Show()
    { is_end = false; }

    public bool isEndCheck()
    { return is_end; }
}
