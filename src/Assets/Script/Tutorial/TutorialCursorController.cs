/*
 * Exposes the tutorial cursor's serialized UISprite through a read-only property.
 */
using UnityEngine;

namespace Tutorial{
public class TutorialCursorController : MonoBehaviour
{
    [SerializeField]
    UISprite            sprite_ = null;

    public UISprite sprite
    {
        get
        {
            return sprite_;
        }
    }
}
}
