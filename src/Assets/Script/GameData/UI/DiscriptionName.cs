/*
 * Writes the given name string into a single label.
 */
using UnityEngine;

public class DiscriptionName : MonoBehaviour
{
    [SerializeField]
    UILabel _Label;

    public void Initialize(string name)
    {
        _Label.text = name;
    }

}
