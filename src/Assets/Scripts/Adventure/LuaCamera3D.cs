/*
 * Exposes the 3D camera's local transform to Lua through a Transform cached at construction.
 * camera_3d_ is public so that character wrappers can aim heads and eyes at the camera.
 */
using UnityEngine;

[UniLuaBinder.Class("Adventure.Camera3D")]
public class AdventureLuaCamera3D : LuaTransformInterface
{
    public Camera camera_3d_;

    private Transform transform_;

    public AdventureLuaCamera3D(Camera camera_3d)
    {
        camera_3d_ = camera_3d;
        transform_ = camera_3d_.transform;
    }

    public Vector3 position
    {
        get { return transform_.localPosition; }
        set { transform_.localPosition = value; }
    }

    public Quaternion rotation
    {
        get { return transform_.localRotation; }
        set { transform_.localRotation = value; }
    }

    public Vector3 scale
    {
        get { return transform_.localScale; }
        set { transform_.localScale = value; }
    }
}
