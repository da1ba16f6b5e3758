/*
 * Holds a reinforce point total and an array of badge records, and DataLoad builds a new instance
 * filled with fixed values. Each record carries ids, a stack count, rarity, a school id, a point
 * limit and several flags stored as ints.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresentItemData
{
    public int reinforcePoint;
    public baseBadgeInfo[] _baseBadgeInfo;

    /// <summary>
    /// Plain field container. The flags are ints, and DataLoad sets them only to 1 or 0.
    /// </summary>
    public class baseBadgeInfo
    {
        public int      gameUserBaseBadgeId;
        public int      masterBadgeId;
        public int      count;
        public int      rare;
        public int      characterSchoolId;
        public int      pointLimit;
        public int      struggleFlg;
        public int      enduranceFlg;
        public int      planaFlg;
        public int      limitedFlg;
    }

    /// <summary>
    /// パワーアップ調整用おじさんデータ
    /// </summary>
    /// <returns></returns>
    public PresentItemData DataLoad()
    {
        // Builds and returns a separate object. The instance DataLoad is called on is neither read
        // nor changed.
        PresentItemData ret = new PresentItemData();
        ret.reinforcePoint = 8920000;

        // The four entries rise in rarity (1, 3, 4, 5) with point limits of 500, 2000, 5000 and
        // 10000. Only the last entry has limitedFlg set to 1.
        var BadgeInfos = new List<baseBadgeInfo>();

        // A new record is created for each entry so the list items do not share one object.
        var setting = new baseBadgeInfo();
        setting.gameUserBaseBadgeId = 1;
        setting.masterBadgeId = 1;
        setting.count = 5;
        setting.rare = 1;
        setting.characterSchoolId = 1;
        setting.pointLimit = 500;
        setting.struggleFlg = 1;
        setting.enduranceFlg = 1;
        setting.planaFlg = 0;
        setting.limitedFlg = 0;
        BadgeInfos.Add(setting);

        setting = new baseBadgeInfo();
        setting.gameUserBaseBadgeId = 3;
        setting.masterBadgeId = 13;
        setting.count = 12;
        setting.rare = 3;
        setting.characterSchoolId = 1;
        setting.pointLimit = 2000;
        setting.struggleFlg = 1;
        setting.enduranceFlg = 1;
        setting.planaFlg = 1;
        setting.limitedFlg = 0;
        BadgeInfos.Add(setting);

        setting = new baseBadgeInfo();
        setting.gameUserBaseBadgeId = 4;
        setting.masterBadgeId = 19;
        setting.count = 20;
        setting.rare = 4;
        setting.characterSchoolId = 1;
        setting.pointLimit = 5000;
        setting.struggleFlg = 1;
        setting.enduranceFlg = 1;
        setting.planaFlg = 1;
        setting.limitedFlg = 0;
        BadgeInfos.Add(setting);

        setting = new baseBadgeInfo();
        setting.gameUserBaseBadgeId = 5;
        setting.masterBadgeId = 25;
        setting.count = 25;
        setting.rare = 5;
        setting.characterSchoolId = 1;
        setting.pointLimit = 10000;
        setting.struggleFlg = 1;
        setting.enduranceFlg = 1;
        setting.planaFlg = 1;
        setting.limitedFlg = 1;
        BadgeInfos.Add(setting);

        // The list is converted because _baseBadgeInfo is an array field.
        ret._baseBadgeInfo = BadgeInfos.ToArray();

        return ret;
    }
}
