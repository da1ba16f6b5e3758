/*
 * Fills one reward row of a ranking screen. SetItem creates an icon for each reward under the
 * matching slot and looks up its display name in master data by reward type. The type argument
 * then decides how the rank or score label is written and whether the "current" and achieved
 * markers turn on. Markers are only ever switched on here, never off.
 */
using UnityEngine;
using System.Collections.Generic;
using Master;

public class RankingCell : MonoBehaviour
{
    /// <summary>
    /// Digit-count threshold: a rank of 10000 or more has five digits and wraps the range label
    /// onto a second line.
    /// </summary>
    private const int RANKING_MAX_LONG = 5;

    [SerializeField]
    GameObject itemPrefab;
    [SerializeField]
    List<GameObject> itemBase;
    [SerializeField]
    List<UILabel> itemNameLabel;
    [SerializeField]
    List<UILabel> itemNumLabel;
    [SerializeField]
    UILabel scoreLabel;
    [SerializeField]
    UISprite nowIcon;
    [SerializeField]
    UILabel nowLabel;
    [SerializeField]
    UISprite getImage;

    [SerializeField]
    UITexture boxImage;

    [SerializeField]
    Color getColor = Color.white;

    Vector3 itemScale = new Vector3(0.6f, 0.6f, 0.6f);

    /// <summary>
    /// Itemの設定
    /// </summary>
    public void SetItem(List<MasterRewardData> itemList, string word, int type, int nowScore, int scoreStart, int scoreEnd = 0 ,Texture box = null)
    {
        // itemList must be no longer than itemBase, itemNameLabel and itemNumLabel, because all
        // four are indexed by idx.
        for (int idx = 0; idx < itemList.Count; idx++)
        {
            Common.ItemIcon icon = Instantiate(itemPrefab).GetComponent<Common.ItemIcon>();
            icon.transform.SetParent(itemBase[idx].transform);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = itemScale;

            string Name = string.Empty;

            // Type 1 names come from weapons and type 2 from costumes, both keyed by itemId. Any
            // other type uses masterItems keyed by "itemId_type", so itemId 15 with type 3 looks
            // up "15_3".
            if (itemList[idx].type == 1)
            {
                MasterCharacterWeaponsData weaponData = GameSystem.instance.master_data_service.masterCharacterWeapons[itemList[idx].itemId];
                Name = weaponData.weaponName;
            }

            else if (itemList[idx].type == 2)
            {
                MasterCharacterCostumeData costumeData = GameSystem.instance.master_data_service.masterCharacterCostumes[itemList[idx].itemId];
                Name = costumeData.costumeName;
            }
            else
            {
                MasterItemData item = GameSystem.instance.master_data_service.masterItems[itemList[idx].itemId.ToString() + "_" + itemList[idx].type.ToString()];
                Name = item.itemName;
            }
            
            itemNumLabel[idx].text = itemList[idx].cnt.ToString();
            itemNumLabel[idx].gameObject.SetActive(true);
            itemNameLabel[idx].text = Name;
            // The same reward type value is cast to ItemCategory to pick the icon.
            icon.chanageIcon((Common.ItemIcon.ItemCategory)itemList[idx].type, itemList[idx].itemId);
        }

        // Type 0 is a rank range, inclusive at both ends. With start 1000 and end 10000, the
        // five-digit end adds a line break after the tilde, and a nowScore of 5000 shows the "own"
        // marker.
        if (type == 0)
        {
            string cut = string.Empty;

            if (scoreStart.ToString().Length >= RANKING_MAX_LONG || scoreEnd.ToString().Length >= RANKING_MAX_LONG)
                cut = "\n";

            if (scoreStart != scoreEnd)
                scoreLabel.text = scoreStart.ToString() + "～" + cut + scoreEnd.ToString() + "位";
            else
                scoreLabel.text = scoreStart.ToString() + "位";

            if (scoreStart <= nowScore && scoreEnd >= nowScore)
            {
                nowIcon.spriteName = "duel_own";
                nowLabel.gameObject.SetActive(true);
                nowIcon.MakePixelPerfect();
                nowIcon.gameObject.SetActive(true);
            }
        }
        else if (type == 1)
        {
            scoreLabel.text = word + "\n" + scoreEnd.ToString();
            if (nowScore >= scoreStart)
            {
                nowIcon.spriteName = "duel_achievement";
                nowIcon.MakePixelPerfect();
                nowIcon.gameObject.SetActive(true);
                getImage.color = getColor;
            }
        }
        else if (type == 2)
        {
            boxImage.mainTexture = box;
            boxImage.gameObject.SetActive(true);
            scoreLabel.gameObject.SetActive(false);

            if (nowScore >= scoreStart)
            {
                nowIcon.gameObject.SetActive(true);
                getImage.color = getColor;
            }
        }
        else if (type == 3)
        {
            scoreLabel.text = word + scoreStart.ToString();
            if (scoreStart == nowScore)
            {
                nowIcon.spriteName = "duel_own";
                nowLabel.gameObject.SetActive(true);
                nowIcon.MakePixelPerfect();
                nowIcon.gameObject.SetActive(true);
            }
            
        }
    }

}
