/*
 * Each frame it scales shrink_target_ uniformly so it fits inside size_reference_, and never
 * enlarges it. A 200x50 target with a 100x100 reference gives min(1, 0.5, 2) = 0.5. An axis of
 * zero size is ignored.
 */
using UnityEngine;

namespace Battle {
	namespace UI {
		public class ShrinkWidget : MonoBehaviour {
			[SerializeField]
			UIWidget shrink_target_ = null;
			[SerializeField]
			UIWidget size_reference_ = null;

			public void Update() {
				if (shrink_target_ != null && size_reference_ != null) {
					var size_reference = size_reference_.localSize;
					var shrink_target = shrink_target_.localSize;
					float scale = 1.0f;
					if (shrink_target.x > 0.0f) {
						scale = Mathf.Min(scale, size_reference.x / shrink_target.x);
					}
					if (shrink_target.y > 0.0f) {
						scale = Mathf.Min(scale, size_reference.y / shrink_target.y);
					}
					shrink_target_.transform.localScale = Vector3.one * scale;
				}
			}
		}
	}
}
