/*
 * Turns raw distance formation records into typed rows. Each row is keyed by its five weapon types
 * joined with underscores, not by distanceFormationId. A lookup must give the five weapon types in
 * the same slot order, because the same types in another order form a different key. All numeric
 * fields are parsed from strings with Int32.TryParse, which gives 0 for null or malformed text.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterDistanceFormations : MasterDataBase<MasterDistanceFormationData, DistanceFormationData, string> {

    public override string file_name { get { return "3Z9pCNWMMjEn"; } }
    public override string master_name { get { return "masterDistanceFormation"; } }

    protected override void ConvertData(DistanceFormationData[] in_data)
    {
        // Null input returns before Clear, keeping the rows already loaded.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterDistanceFormationData result = new MasterDistanceFormationData();
            Int32.TryParse(data.distanceFormationId, out result.distanceFormationId);
            Int32.TryParse(data.weaponType1, out result.weaponType1);
            Int32.TryParse(data.weaponType2, out result.weaponType2);
            Int32.TryParse(data.weaponType3, out result.weaponType3);
            Int32.TryParse(data.weaponType4, out result.weaponType4);
            Int32.TryParse(data.weaponType5, out result.weaponType5);
            Int32.TryParse(data.targetParameter1, out result.targetParameter1);
            Int32.TryParse(data.targetParameter2, out result.targetParameter2);
            Int32.TryParse(data.multiplPoint1, out result.multiplPoint1);
            Int32.TryParse(data.multiplPoint2, out result.multiplPoint2);
            result.created = data.created;
            result.modified = data.modified;
            // The key is built from the parsed ints, not the raw text. Example: weapon types 1, 2,
            // 0, 0, 3 give "1_2_0_0_3". A slot whose text fails to parse contributes "0".
            var key = result.weaponType1.ToString() + "_" 
                + result.weaponType2.ToString() + "_" 
                + result.weaponType3.ToString() + "_" 
                + result.weaponType4.ToString() + "_" 
                + result.weaponType5.ToString();

            // distanceFormationId is stored in the row but is not part of the key.
            data_.Add(key, result);
        }
    }
}

[Serializable]
public class MasterDistanceFormationData
{
    public int distanceFormationId;
    public int weaponType1;
    public int weaponType2;
    public int weaponType3;
    public int weaponType4;
    public int weaponType5;
    public int targetParameter1;
    public int targetParameter2;
    public int multiplPoint1;
    public int multiplPoint2;
    public string created;
    public string modified;
}
