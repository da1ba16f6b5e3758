/*
 * A Lua wrapper for an adventure character. The transform properties act on the parent of the
 * controller's object, so the whole container moves. Position and rotation changes reset the
 * controller's springs. Each Look method sets a head or eye target and then enables looking, and
 * NoLook disables it. The immediate flag is passed through unchanged.
 */
using UnityEngine;

[UniLuaBinder.Class("Adventure.Character")]
public class AdventureLuaCharacter : LuaTransformInterface
{
    private CharaController chara_controller_;

    private Transform transform_;

    public AdventureLuaCharacter(CharaController chara_controller)
    {
        chara_controller_ = chara_controller;
        // The controller's object must have a parent, because every transform property goes
        // through it.
        transform_ = chara_controller_.transform.parent;
    }

    public Vector3 position
    {
        get { return transform_.localPosition; }
        set
        {
            transform_.localPosition = value;
            // Springs are reset after a position or rotation jump. Scale changes do not reset
            // them.
            chara_controller_.ResetSpring();
        }
    }

    public Quaternion rotation
    {
        get { return transform_.localRotation; }
        set
        {
            transform_.localRotation = value;
            chara_controller_.ResetSpring();
        }
    }

    public Vector3 scale
    {
        get { return transform_.localScale; }
        set { transform_.localScale = value; }
    }

    public CharaController chara_controller { get { return chara_controller_; } }

    /// <summary>
    /// Toggles the controller's own object, not the parent whose transform the other properties
    /// use.
    /// </summary>
    public bool visible
    {
        get { return chara_controller_.gameObject.activeSelf; }
        set { chara_controller_.gameObject.SetActive(value); }
    }

    public void PlayAnimation(string name)
    {
        chara_controller_.PlayAnimation(name, float.NegativeInfinity, null);
    }

    public void ChangeFace(string name)
    {
        chara_controller_.ChangeFace(name);
    }

    /// <summary>
    /// The camera and character variants pass a Transform as the target, and the position variants
    /// pass a fixed Vector3.
    /// </summary>
    public void LookHeadCamera(AdventureLuaCamera3D camera, bool immediate = false)
    {
        chara_controller_.SetHeadTarget(camera.camera_3d_.transform);
        chara_controller_.LookHeadTarget(true, immediate);
    }
    public void LookEyeCamera(AdventureLuaCamera3D camera, bool immediate = false)
    {
        chara_controller_.SetEyeTarget(camera.camera_3d_.transform);
        chara_controller_.LookEyeTarget(true, immediate);
    }
    public void LookHeadPosition(Vector3 position, bool immediate = false)
    {
        chara_controller_.SetHeadTarget(position);
        chara_controller_.LookHeadTarget(true, immediate);
    }
    public void LookEyePosition(Vector3 position, bool immediate = false)
    {
        chara_controller_.SetEyeTarget(position);
        chara_controller_.LookEyeTarget(true, immediate);
    }
    public void LookHeadCharacter(AdventureLuaCharacter target, bool immediate = false)
    {
        // The target is the other character's head transform, found through GetHead.
        chara_controller_.SetHeadTarget(target.chara_controller_.GetHead().transform);
        chara_controller_.LookHeadTarget(true, immediate);
    }
    public void LookEyeCharacter(AdventureLuaCharacter target, bool immediate = false)
    {
        chara_controller_.SetEyeTarget(target.chara_controller_.GetHead().transform);
        chara_controller_.LookEyeTarget(true, immediate);
    }
    public void NoLookHead(bool immediate = false)
    {
        chara_controller_.LookHeadTarget(false, immediate);
    }
    public void NoLookEye(bool immediate = false)
    {
        chara_controller_.LookEyeTarget(false, immediate);
    }
}
