/*
 * Shows an item icon with its current and maximum level for a weapon or a costume. The icon object
 * is made from the prefab on the first Initialize and reused afterwards. Each call looks up the
 * character id and rarity in the master table for the category, then redraws the icon.
 */
using UnityEngine;
using Common;

public class DiscriptionIconData : MonoBehaviour
{
    [SerializeField]
    GameObject _IconDataPrefab;
    GameObject _IconData = null;

    [SerializeField]
    UILabel _NowNum;
    [SerializeField]
    UILabel _MaxNum;



    public class IconData
    {
        public int lv;
        public int max_lv;
        public int id;
        public int evol;
        public int charaId;
        public int rare;
        public int range;
    }

    public void Initialize(IconData _iconData, Common.ItemIcon.ItemCategory category)
    {
        // Created lazily, so repeated calls reuse one icon child per panel instead of adding more.
        if (null == _IconData)
        {
            _IconData = GameObject.Instantiate(_IconDataPrefab);
            var _transform = _IconData.transform;
            // Passing false keeps the prefab's local transform, so the position and scale set next
            // are relative to this panel.
            _transform.SetParent(this.transform, false);
            _transform.localPosition = new Vector3(13f, -151f, 0f);
            _transform.localScale = new Vector3(1f, 1f, 1f);
        }

        var instID = _IconData.GetComponent<Common.ItemIcon>();
        // For any category other than Weapon or Costume, both values stay 0 when passed to the
        // icon.
        int charaId = 0;
        int rarity = 0;
        if(category == ItemIcon.ItemCategory.Weapon)
        {
            var master = GameSystem.instance.master_data_service.masterCharacterWeapons[_iconData.id];
            charaId = master.characterId;
            rarity = master.rarity;
        }
        else if(category == ItemIcon.ItemCategory.Costume)
        {
            var master = GameSystem.instance.master_data_service.masterCharacterCostumes[_iconData.id];
            charaId = master.characterId;
            rarity = master.rarity;
        }
        instID.chanageIcon(category, _iconData.id, _iconData.lv, _iconData.evol, charaId, rarity);

        _IconData.GetComponent<Common.ItemIcon>().setShadow(false);

        _NowNum.text = _iconData.lv.ToString();
        _MaxNum.text = _iconData.max_lv.ToString();
    }
}
