/*
 * Zooms a model camera along its local z axis and scales a background. CameraZoom starts a single
 * tween and ignores later calls until ResetCameraZoom clears the is_once_ guard. CameraZoomUpdate
 * instead sets the camera position and background scale directly from a time value.
 * ResetCameraZoom cancels the tween and animates the camera back to the z saved by CameraZoom, and
 * the background back to unit scale.
 */
using UnityEngine;

/// <summary>
/// カメラ処理
/// </summary>
public class QuestCharaModelCamera : MonoBehaviour
{
    [SerializeField] private Camera _Camera = null;
    [SerializeField] private Transform _Background = null;

    private LTDescr camera_zoom_ltd_;
    float init_pos_z_;
    private float time_;
    private bool is_once_ = false;

    public void CameraZoom(float z_pos, float time, float val)
    {
        Debug.Log(val);
        if (is_once_ == false)
        {
            is_once_ = true;
            time_ = time;
            init_pos_z_ = _Camera.transform.localPosition.z;
            camera_zoom_ltd_ = LeanTween.moveLocal
            (_Camera.gameObject, new Vector3(_Camera.transform.localPosition.x,
            _Camera.transform.localPosition.y, z_pos), time_);
        }
    }

    public void CameraZoomUpdate(float z_pos,float time)
    {
        // Example: time 0.6 and z_pos 3 give zoom_z 0.05 and background scale 1.1. The z value is
        // then clamped to the range 0 to z_pos.
        var zoom_z = ((time / z_pos) * 0.25f);
        var back_scale = (time / 1.5f) * 0.25f + 1;
        Vector3 pos = _Camera.transform.localPosition;
        var val = new Vector3(pos.x, _Camera.transform.localPosition.y, Mathf.Clamp(zoom_z, 0, z_pos));
        var back_val = new Vector3(back_scale, back_scale,_Background.localScale.z);
        _Camera.transform.localPosition = val;
        _Background.localScale = back_val;
    }

    public void PauseCameraZoom()
    {
        if(camera_zoom_ltd_ != null)
        {
            camera_zoom_ltd_.pause();
        }
    }

    public void ResetCameraZoom()
    {
        is_once_ = false;
        if(camera_zoom_ltd_ != null)
        {
            LeanTween.cancel(camera_zoom_ltd_.uniqueId);
        }
        // If ResetCameraZoom runs before any CameraZoom, init_pos_z_ is still 0, so the camera
        // moves to z 0.
        LeanTween.moveLocal(_Camera.gameObject, new Vector3(
            _Camera.transform.localPosition.x,
            _Camera.transform.localPosition.y,
            init_pos_z_), 0.35f);
        LeanTween.scale(_Background.gameObject, Vector3.one, 0.35f);
    }
}
