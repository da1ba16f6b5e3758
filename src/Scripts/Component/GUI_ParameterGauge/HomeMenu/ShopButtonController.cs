/*
 * Turns the shop button on or off in one call, switching its tint to white or gray and its
 * collider on or off together.
 */
using UnityEngine;

namespace HomeMenu
{
	public class ShopButtonController : MonoBehaviour
	{
		#region SerializeField
		[SerializeField]
		private UISprite sprite_;

		[SerializeField]
		private BoxCollider collider_;
		#endregion
		
		#region public method
		public void setColliderEnable(bool in_enabled)
		{
			sprite_.color = in_enabled ? Color.white : Color.gray;
			collider_.enabled = in_enabled;
		}
		#endregion
	}
}
