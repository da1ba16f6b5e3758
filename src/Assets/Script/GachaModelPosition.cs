/*
 * Places the gacha result model's target transform for a character shown in an outfit or with a
 * weapon, choosing among six local positions set in the inspector. Each coroutine sets a fixed Y
 * rotation, 180 for the character view and 150 for the weapon view. It then picks the normal,
 * special or special charaID 6 position and waits one frame before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaModelPosition : MonoBehaviour
{
    [SerializeField]
    GameObject target;
    [SerializeField]
    Vector3 nomalCharaPosition = Vector3.zero;
    [SerializeField]
    Vector3 specalCharaposition = Vector3.zero;
    [SerializeField]
    Vector3 specalCharaposition_papet = Vector3.zero;
    [SerializeField]
    Vector3 weaponNomalCharaPosition = Vector3.zero;
    [SerializeField]
    Vector3 weaponSpecalCharaposition = Vector3.zero;
    [SerializeField]
    Vector3 weaponSpecalCharaposition_papet = Vector3.zero;
    public IEnumerator CharaPositionSetting(bool specal = false, int charaID = 0)
    {
        target.transform.localRotation = Quaternion.Euler(0, 180, 0);
        if(specal)
        {
            // Among special characters only charaID 6 uses the _papet position; the ID is ignored
            // when specal is false.
            if(charaID == 6)
            {
                target.transform.localPosition = specalCharaposition_papet;
            }
            else
            {
                target.transform.localPosition = specalCharaposition;
            }
                
        }
        else
        {
            target.transform.localPosition = nomalCharaPosition;
        }
        yield return null;
    }

    public IEnumerator CharaWeaponPositionSetting(bool specal = false, int charaID = 0)
    {
        target.transform.localRotation = Quaternion.Euler(0, 150, 0);
        if (specal)
        {
            if (charaID == 6)
            {
                target.transform.localPosition = weaponSpecalCharaposition_papet;
            }
            else
            {
                target.transform.localPosition = weaponSpecalCharaposition;
            }
        }
        else
        {
            target.transform.localPosition = weaponNomalCharaPosition;
        }
        yield return null;
    }
}
