/*
 * Exposes a background object's local position, rotation and scale to Lua, read and written
 * straight on its transform, with visible mapped to BgObj.is_active.
 */
using UnityEngine;

[UniLuaBinder.Class("Adventure.Bg")]
public class AdventureLuaBg : LuaTransformInterface
{
    private Adventure.BgObj bg_obj_;

    public AdventureLuaBg(Adventure.BgObj bg_obj)
    {
        bg_obj_ = bg_obj;
    }

    public Vector3 position
    {
        get { return bg_obj_.transform.localPosition; }
        set { bg_obj_.transform.localPosition = value; }
    }

    public Quaternion rotation
    {
        get { return bg_obj_.transform.localRotation; }
        set { bg_obj_.transform.localRotation = value; }
    }

    public Vector3 scale
    {
        get { return bg_obj_.transform.localScale; }
        set { bg_obj_.transform.localScale = value; }
    }

    public bool visible
    {
        get { return bg_obj_.is_active; }
        set { bg_obj_.is_active = value; }
    }
}
