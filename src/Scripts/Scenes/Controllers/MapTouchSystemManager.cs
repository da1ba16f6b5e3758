/*
 * Turns pointer input from the linked ViewController into events that carry the map object under
 * the pointer, found by casting a ray from the screen point through the map camera against
 * obj_mask. Touch, tap and drag handlers return early while the pointer is over the UI; drag start
 * and drag end do not check this. CheckRayCast stores its hit in selected_object_, and each
 * handler reads it right after. A touch remembers its object in touch_object_, and a later tap
 * fires the charge events only when that same object is still hit.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// マップタッチ管理クラス
/// </summary>
public class MapTouchSystemManager : MonoBehaviour
{
  public event System.Action<GameObject> OnTouchEvent;
  public event System.Action<GameObject> OnTapEvent;
  public event System.Action<GameObject> OnDragStartEvent;
  public event System.Action<GameObject> OnDragEvent;
  public event System.Action<GameObject> OnDragEndEvent;
  /// <summary>
  /// Fired on tap with the nearest hit object, only if it equals the object recorded at touch.
  /// </summary>
  public event System.Action<GameObject> action_charge_obj_;
  /// <summary>
  /// Fired on tap with every object along the ray, only if the touched object is among them.
  /// </summary>
  public event System.Action<GameObject[]> action_charge_objs_;
  public event System.Action<GameObject> action_long_tap_obj_;

  [SerializeField]
  private Camera myCamera = null;
  /// <summary>
  /// Only colliders on these layers count as hits; the default 0 matches no layer.
  /// </summary>
  public LayerMask obj_mask = 0;
  private Ray ray;
  private RaycastHit hit;
  /// <summary>
  /// Object hit at the last touch, kept so that a later tap can check it is the same object.
  /// </summary>
  private GameObject touch_object_ = null;
  /// <summary>
  /// Set only by CheckRayCast, then read and cleared by whichever handler called it.
  /// </summary>
  private GameObject selected_object_ = null;

  [SerializeField]
  private ViewController control;

  public void SetMapCamera(Camera map_camera)
  {
    myCamera = map_camera;
  }

  /// <summary>
  /// Subscriptions follow the component's enabled state, so a disabled manager raises no events.
  /// </summary>
  private void OnEnable()
  {
    control.OnTouch += OnTouch;
    control.OnTap += OnTap;
    control.OnDragStart += OnDragStart;
    control.OnDrag += OnDrag;
    control.OnDragEnd += OnDragEnd;
  }

  private void OnDisable()
  {
    control.OnTouch -= OnTouch;
    control.OnTap -= OnTap;
    control.OnDragStart -= OnDragStart;
    control.OnDrag -= OnDrag;
    control.OnDragEnd -= OnDragEnd;
  }
  /// <summary>
  /// Stores the hit object in touch_object_ even when no one listens, so a tap can compare against
  /// it.
  /// </summary>
  private void OnTouch(Vector2 touchPosition)
  {
    if (UICamera.isOverUI)
    {
      return;
    }
    if (CheckRayCast(touchPosition, obj_mask))
    {
      touch_object_ = selected_object_;
      if (OnTouchEvent != null)
      {
        OnTouchEvent(touch_object_);
      }
      selected_object_ = null;
    }
  }
  private void OnTap(Vector2 pos)
  {
    if (UICamera.isOverUI)
    {
      return;
    }
    if (action_charge_obj_ != null)
    { //接触したオブジェクトを取得（上のオブジェクトのみ）
      if (CheckRayCast(pos, obj_mask))
      {
        // A tap counts only on the object pressed at touch time; sliding onto another object
        // cancels it.
        if (touch_object_ == selected_object_)
        {
          action_charge_obj_(selected_object_);
          selected_object_ = null;
          touch_object_ = null;
        }
      }
    }
    if (action_charge_objs_ != null)
    {
      // Null only when no camera is set; with no hits an empty array comes back and the loop does
      // nothing.
      RaycastHit[] raycast = CheckRayCastAll(pos, obj_mask);
      if (raycast != null)
      {
        //接触したオブジェクトを取得（すべて）
        bool is_touch = false;
        GameObject[] touch_objs = new GameObject[raycast.Length];
        for (int i = 0; i < raycast.Length; i++)
        {
          if (!is_touch && raycast[i].transform.gameObject == touch_object_)
          {
            is_touch = true;
          }
          touch_objs[i] = raycast[i].transform.gameObject;
        }
        if (is_touch)
        {
          action_charge_objs_(touch_objs);
        }
        // Cleared whenever the cast ran, so one touch can trigger the multi-object event at most
        // once.
        touch_object_ = null;
      }
    }
  }
  /// <summary>
  /// Passes null when nothing is hit, so listeners still learn a drag began.
  /// </summary>
  private void OnDragStart(Vector2 pos)
  {
    if (OnDragStartEvent != null)
    {
      if (CheckRayCast(pos, obj_mask))
      {
        OnDragStartEvent(selected_object_);
        selected_object_ = null;
      }
      else
      {
        OnDragStartEvent(null);
      }
    }
  }
  private void OnDrag(Vector2 delta_pos, Vector2 pos)
  {
    if (UICamera.isOverUI)
    {
      return;
    }
    if (OnDragEvent != null)
    {
      if (CheckRayCast(pos, obj_mask))
      {
        OnDragEvent(selected_object_);
        selected_object_ = null;
      }
      else
      {
        OnDragEvent(null);
      }
    }
  }
  private void OnDragEnd(Vector2 pos)
  {
    if (OnDragEndEvent != null)
    {
      //接触したオブジェクトを取得（上のオブジェクトのみ）
      if (CheckRayCast(pos, obj_mask))
      {
        OnDragEndEvent(selected_object_);
        selected_object_ = null;
      }
      else
      {
        OnDragEndEvent(null);
      }
    }
  }
  private void onDoubleTap(Vector2 pos) { }
  private IEnumerator TapCoroutine(Vector2 pos)
  {
    yield return new WaitForSeconds(0.1f);
    if (action_charge_obj_ != null)
    {
      if (CheckRayCast(pos, obj_mask))
      {
        action_charge_obj_(selected_object_);
      }
    }
  }
  //長押し
  private void OnLongTap(Vector3 pos)
  {
    if (action_long_tap_obj_ != null)
    { //接触したオブジェクトを取得（上のオブジェクトのみ）
      if (CheckRayCast(pos, obj_mask))
      {
        if (touch_object_ == selected_object_)
        {
          action_long_tap_obj_(selected_object_);
          selected_object_ = null;
          touch_object_ = null;
        }
      }
    }
  }
  /// <summary>
  /// Returns true and sets selected_object_ to the nearest hit collider's GameObject; returns false
  /// and leaves it unchanged when the camera is missing or nothing is hit.
  /// </summary>
  private bool CheckRayCast(Vector2 pos, LayerMask mask)
  {
    if (myCamera == null) { return false; }
    ray = myCamera.ScreenPointToRay(pos);
    if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
    {
      selected_object_ = hit.collider.gameObject;
      return true;
    }
    return false;
  }
  /// <summary>
  /// Returns null only when no camera is set.
  /// </summary>
  private RaycastHit[] CheckRayCastAll(Vector2 pos, LayerMask mask)
  {
    if (myCamera == null) { return null; }
    ray = myCamera.ScreenPointToRay(pos);
    return Physics.RaycastAll(ray, Mathf.Infinity, mask);
  }
}
