/*
 * Places the tutorial cursor and sizes its sprite.
 */
using UnityEngine;

public class Present_TutorialCursorCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform   _Cursor;

    public void SetParam( Vector3 vec , int width , int height )
    {
        this._Cursor.localPosition              = vec;
        // The cursor transform must carry a UISprite; width and height are set on that sprite, not
        // on the transform's scale.
        this._Cursor.GetComponent<UISprite>().width    = width;
        this._Cursor.GetComponent<UISprite>().height   = height;
    }
}
