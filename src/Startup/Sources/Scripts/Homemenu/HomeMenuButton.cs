/*
 * Wraps a home-menu button so callers can set its badge to a number or an exclamation mark, show
 * or hide the badge, make it tappable by toggling its collider, and tint its sprite white when
 * enabled or gray when not.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;

namespace HomeMenu
{
	public class SceneMenuButton : MonoBehaviour {
		[SerializeField] private Badge badge_ = default(Badge);
		[SerializeField] private BoxCollider collider_ = default(BoxCollider);
		[SerializeField] private UISprite sprite_ = default(UISprite);

		public void setBadgeCount(int in_count){
			badge_.setNumLabel (in_count);
		}

		public void setExclamationBadge(){
			badge_.setExclamationBadge ();
		}

		public void setBadgeEnable(bool in_enabled){
			badge_.gameObject.SetActive (in_enabled);
		}

		public void setColliderEnable(bool in_enabled){
			collider_.enabled = in_enabled;
		}

		public void setColorEnable(bool in_enabled){
			sprite_.color = in_enabled ? Color.white : Color.gray;
		}
	}
}
