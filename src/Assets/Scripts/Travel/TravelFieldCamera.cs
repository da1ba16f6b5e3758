/*
 * Pans the map camera. Initialize sizes the tap collider to the field. Each tap inside the field
 * then moves the camera by the tap's offset from screen center, clamped so the view stays inside
 * the field. With scroll_ off, the component disables itself and the setter ignores writes.
 */
namespace Travel
{
	public class TravelFieldCamera : UnityEngine.MonoBehaviour {
		[UnityEngine.SerializeField]
		private UnityEngine.Camera		base_camera_;
		[UnityEngine.SerializeField]
		private UnityEngine.BoxCollider2D	tap_collider_;
		[UnityEngine.SerializeField]
		private UIRoot			field_root_;
		[UnityEngine.SerializeField]
		private bool scroll_;

		/// <summary>
		/// This stays zero until Initialize is called, so the clamp range is wrong before that.
		/// </summary>
		private UnityEngine.Vector2 field_size_=UnityEngine.Vector2.zero;
		public void Initialize(UnityEngine.Vector2 in_size)
		{
			field_size_=in_size;
			tap_collider_.size = field_size_;
		}
		public UnityEngine.Vector2 camera_position
		{
		    set
            {
                if (scroll_)
                {
                    UnityEngine.Vector2 pos = value;
                    // The clamp range is half of how much the field exceeds the UI root. For
                    // example, a 2048-wide field with manualWidth 1136 limits x to ±456.
                    UnityEngine.Vector2 option_size = new UnityEngine.Vector2(field_size_.x - field_root_.manualWidth, field_size_.y - field_root_.manualHeight);
                    pos.x = UnityEngine.Mathf.Clamp(pos.x, -option_size.x / 2, option_size.x / 2);
                    pos.y = UnityEngine.Mathf.Clamp(pos.y, -option_size.y / 2, option_size.y / 2);

                    base_camera_.gameObject.transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y, base_camera_.gameObject.transform.localPosition.z);
                }
            }
            get
            {
                return base_camera_.gameObject.transform.localPosition;
            }
		}

		void Awake()
		{
			// Disabling the component stops Update, so taps never pan the camera when scrolling is
			// off.
			this.enabled=scroll_;
		}
		void Update()
		{
			if(UnityEngine.Input.GetMouseButtonDown(0))
			{
				var m=base_camera_.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
				if(tap_collider_.OverlapPoint(m))
				{
					// The tap's pixel offset from screen center is added directly to the position.
					// For example, a tap at x=800 on a 1136-pixel-wide camera moves the view +232.
					camera_position=new UnityEngine.Vector2(camera_position.x+UnityEngine.Input.mousePosition.x-base_camera_.pixelWidth/2,camera_position.y+UnityEngine.Input.mousePosition.y-base_camera_.pixelHeight/2);
				}
			}
		}
    }
}
