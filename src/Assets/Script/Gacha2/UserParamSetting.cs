/*
 * Shows the user's two manadite counts, starting from the inspector debug values in Awake until
 * SetManadite writes the real ones.
 */
using UnityEngine;

namespace Gacha2
{
    public class UserParamSetting : MonoBehaviour
    {

        [SerializeField]
        private UILabel rareManadite;

        [SerializeField]
        private UILabel manadite;

        [SerializeField]
        private int debug_manadite_ = 100;

        [SerializeField]
        private int debug_rare_manadite_ = 100;

        private void Awake()
        {
            rareManadite.text = debug_rare_manadite_.ToString();
            manadite.text = debug_manadite_.ToString();
        }
        public void SetManadite(int rare_manadite_, int manadite_)
        {

            // The "#,0" format adds group separators and no decimals, e.g. 12345 shows as 12,345
            // under a culture that groups with commas.
            rareManadite.text = rare_manadite_.ToString("#,0");
            manadite.text = manadite_.ToString("#,0");

        }
    }
}
