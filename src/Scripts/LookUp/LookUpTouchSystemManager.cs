/*
 * Turns screen-space gestures from LookUpViewController into raycasts against objects in obj_mask,
 * then re-raises them as GameObject events. CheckRayCast stores the hit in selected_object_, and
 * the handlers read and clear it. touch_object_ remembers the object under the touch, so a tap
 * fires only when it lands on that same object. Touch, tap and drag are ignored while the pointer
 * is over NGUI UI; drag start and drag end are not.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LookUpMapTouchSystemManager : MonoBehaviour {

	[SerializeField]
	Camera myCamera; //マップを描画してるカメラ
	public LayerMask obj_mask;

	Ray ray;
	RaycastHit hit;

	//タッチ判定されたオブジェクト
	public event System.Action<GameObject> OnTouchEvent;
	GameObject touch_object_;

	//ドラッグ開始地点のオブジェクト
	public event System.Action<GameObject> OnDragStartEvent;
	//ドラッグ地点のオブジェクト
	public event System.Action<GameObject> OnDragEvent;
	//ドラッグ終了地点のオブジェクト
	public event System.Action<GameObject> OnDragEndEvent;

	GameObject selected_object_;


	/// シンプルタップでの発火ハンドラ
	public event System.Action<GameObject> action_charge_obj_;

	/// シンプルタップでの発火ハンドラ
	public event System.Action<GameObject[]> action_charge_objs_;

	/// ロングタップでの発火ハンドラ
	public event System.Action<GameObject> action_long_tap_obj_;

	public void SetMapCamera(Camera map_camera){
		myCamera = map_camera;
	}

	[SerializeField]
	LookUpViewController control;
	
	/// <summary>
	/// Subscriptions made here are undone in OnDisable, so events flow only while the component is
	/// enabled; control must be assigned before enabling.
	/// </summary>
	void OnEnable() {
		control.OnTouch += OnTouch;
		control.OnTap  += OnTap;
		control.OnDragStart += OnDragStart;
		control.OnDrag += OnDrag;
		control.OnDragEnd += OnDragEnd;
	}
	
	void OnDisable() {
		control.OnTouch -= OnTouch;
		control.OnTap  -= OnTap;
		control.OnDragStart -= OnDragStart;
		control.OnDrag -= OnDrag;
		control.OnDragEnd -= OnDragEnd;
	}
	
	private void OnTouch(Vector2 touchPosition) {

		if (UICamera.isOverUI){		
			return;		
		}
		// On a hit, CheckRayCast has just stored the object in selected_object_; it is copied to
		// touch_object_ for the later tap comparison.
		if (CheckRayCast (touchPosition, obj_mask)) {
			touch_object_ = selected_object_;
			if(OnTouchEvent != null){
				OnTouchEvent(touch_object_);
			}
			selected_object_ = null;
		}
	}

	private void OnTap(Vector2 pos)
	{
		if (UICamera.isOverUI) {		
			return;		
		}
		if (action_charge_obj_ != null) {
			// The single-object handler fires only when the tap hits the same object the touch
			// started on; both fields are then cleared.
			if (CheckRayCast (pos, obj_mask) && touch_object_ == selected_object_) {
				action_charge_obj_ (selected_object_);
				selected_object_ = null;
				touch_object_ = null;
			}
		}
		// 複数取得
		if(action_charge_objs_ != null)
		{
			// Collects every hit along the ray. If any of them is the touched object, the whole
			// array is passed on. touch_object_ is cleared even when nothing matches, because a
			// miss yields an empty array, not null.
			RaycastHit[] hits = CheckRayCastAll(pos,obj_mask);
			if(hits != null)
			{
				bool isHit = false;
				GameObject[] objs = new GameObject[hits.Length];
				for(int i = 0 ; i < hits.Length ; ++i){
					if(!isHit && hits[i].transform.gameObject == touch_object_){
						isHit = true;	
					}
					objs[i] = hits[i].transform.gameObject;
				}
				if(isHit){
					action_charge_objs_(objs);	
				}
				touch_object_ = null;
			}
		}
	}

	private void OnDragStart(Vector2 pos)
	{
		// Drag events pass null when nothing is hit, so listeners can tell a miss from a hit.
		if(OnDragStartEvent != null){
			if(CheckRayCast(pos,obj_mask)){
				OnDragStartEvent(selected_object_);
				selected_object_ = null;
			}else{
				OnDragStartEvent(null);
			}
		}

	}
	
	private void OnDrag(Vector2 delta_pos, Vector2 pos)
	{
		// Of the drag events, only the drag step checks for UI under the pointer.
		if (UICamera.isOverUI){		
			//カーソルの下にUIがあった時は移動処理をしない
			return;		
		}

		if(OnDragEvent != null){
			if(CheckRayCast(pos,obj_mask)){
				OnDragEvent(selected_object_);
				selected_object_ = null;
			}else{
				OnDragEvent(null);
			}
		}
	}
	private void OnDragEnd(Vector2 pos)
	{
		if(OnDragEndEvent != null){
			if(CheckRayCast(pos,obj_mask)){
				OnDragEndEvent(selected_object_);
				selected_object_ = null;
			}else{
				OnDragEndEvent(null);
			}
		}
	}
	
	void onDoubleTap(Vector2 pos){

	}

	/// <summary>
	/// Waits 0.1 seconds, then raycasts the original position and fires without comparing against
	/// touch_object_ or clearing selected_object_.
	/// </summary>
	IEnumerator TapCoroutine(Vector2 pos) {

		yield return new WaitForSeconds (0.1f);

		if (action_charge_obj_ != null) {
			if(CheckRayCast(pos,obj_mask)){
				action_charge_obj_ (selected_object_);
			}
		}
	}
	
	void OnLongTap(Vector3 pos){
		if (action_long_tap_obj_ != null) {
			// The Vector3 position converts implicitly to Vector2, dropping z.
			if(CheckRayCast(pos,obj_mask) && touch_object_ == selected_object_){
				action_long_tap_obj_(selected_object_);
				selected_object_ = null;
				touch_object_ = null;
			}
		}
	}


	/// <summary>
	/// Casts with unlimited distance. It returns false when there is no camera or no hit, and a
	/// miss leaves selected_object_ unchanged.
	/// </summary>
	bool CheckRayCast(Vector2 pos , LayerMask mask){
		if (myCamera != null) {
			ray = myCamera.ScreenPointToRay(pos);
			if(Physics.Raycast(ray,out hit,float.PositiveInfinity,mask)){
				selected_object_ = hit.collider.gameObject;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null only when no camera is set; otherwise it returns the hits along the ray, which
	/// may be empty.
	/// </summary>
	RaycastHit[] CheckRayCastAll(Vector2 pos , LayerMask mask)
	{
		if(myCamera == null)
		{
			return null;
		}
		ray = myCamera.ScreenPointToRay(pos);
		return Physics.RaycastAll (ray, float.PositiveInfinity , mask);
	}
}
