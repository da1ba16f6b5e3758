/*
 * Puts a login bonus sheet on top of the adventure message screen. SetLoginBonus returns early
 * when the data, its list or the list's entries are missing. Otherwise it switches the message
 * object into login-bonus mode through LoginSetting, creates the sheet prefab and fills it, and
 * starts its animation after 2.2 seconds. LoginActionEnd then clears the login flag when no
 * further sheet follows and pushes the login bonus screen.
 */
using UnityEngine;
using static WebClient.API.titleHomeRespons.Loginbonus;

namespace Adventure
{
    public class LoginCtl : MonoBehaviour
    {
        [SerializeField]
        public GameObject login_root_;
        [SerializeField]
        private MessageObj message_;

        [SerializeField]
        private AdventureLogin login_prefab_;

        public MessageObj message_data
        {
            set
            {
                this.message_ = value;
            }
        }

        public void SetLoginBonus(LoginBonusDatas login_data_list_, FadeController fade)
        {
            if (login_data_list_ == null)
            {
                return;
            }

            if (login_data_list_.data == null)
            {
                return;
            }

            if (login_data_list_.data.Count == 0)
            {
                return;
            }

            LoginSetting(login_data_list_.type);

            var prefab = GameObject.Instantiate(login_prefab_);

            // The sheet is parented to login_root_'s parent, so it becomes a sibling of the root
            // and not its child.
            prefab.transform.SetParent(login_root_.transform.parent);
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;

            var login_prefab = prefab.transform.GetComponent<AdventureLogin>();
            login_prefab.SheetSetting(login_data_list_);

            LeanTween.delayedCall(2.2f, () => {
                login_prefab.ActionStart(LoginActionEnd);
            });
        }

        public void LoginSetting(int type)
        {
            message_.LoginWindowSetting(type);
            message_.is_login_bouns = true;
            return;
        }

        public void LoginActionEnd(bool isNext)
        {
            if (!isNext)
            {
                message_.is_login_bouns = false;
            }

            message_.LoginBonusScreenPush();
            return;
        }
    }
}
