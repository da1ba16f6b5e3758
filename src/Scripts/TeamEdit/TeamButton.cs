/*
 * Wraps one team tab button. push plays the select sound and passes button_id_ to the
 * TeamListManager, and setEnableButton swaps the sprite and collider state together.
 * forcedColliderEnable sets only the collider and leaves the sprite as it is.
 */
using UnityEngine;

namespace TeamEdit
{
    public class TeamButton : MonoBehaviour {

        [SerializeField]
        private UISprite sprite_;

        [SerializeField]
        private UILabel button_name_;

        [SerializeField]
        private TeamListManager team_list_manager_;

        [SerializeField]
        private BoxCollider collider_;

        [SerializeField]
        private int button_id_;

        [SerializeField]
        private string select_image_name_ = string.Empty;

        [SerializeField]
        private string unselect_image_name_ = string.Empty;

        public void push()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            team_list_manager_.selectTeam(button_id_);
        }

        public void setEnableButton(bool in_enabled)
        {
            // Passing true shows the select image and turns the collider off, so the button
            // ignores further taps. Passing false restores the unselect image and makes the button
            // pushable again.
            if (in_enabled)
            {
                collider_.enabled = false;
                sprite_.spriteName = select_image_name_;
            }
            else
            {
                collider_.enabled = true;
                sprite_.spriteName = unselect_image_name_;
            }
        }

        public void changeName(string in_name)
        {
            button_name_.text = in_name;
        }

        public void forcedColliderEnable(bool in_enable)
        {
            collider_.enabled = in_enable;
        }
    }
}
