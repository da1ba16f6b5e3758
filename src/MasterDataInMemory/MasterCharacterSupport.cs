/*
 * Turns raw character support records into typed rows and groups them by characterId, so each key
 * in the table maps to a list of rows. Numeric fields arrive as strings and are parsed with
 * Int32.TryParse. ConvertData collects the groups in a temporary list of SupportDataContainer
 * pairs. A new pair is made through _convertToSupportDataContainer the first time a characterId
 * appears. Once all input is read, the pairs are copied into data_. The base class's generic
 * arguments are, in order, the stored value, the raw record type and the key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebClient.Struct;

[Serializable]
public class MasterCharacterSupports : MasterDataBase<List<MasterCharacterSupportData>,CharacterSupportData, int>
{

    public override string file_name { get { return "6CitNqajycpe"; } }
    public override string master_name { get { return "masterCharacterSupport"; } }

    protected override void ConvertData(CharacterSupportData[] in_data)
    {
        // A null array returns before Clear, so any rows already loaded stay in place.
        if (in_data == null)
            return;

        data_.Clear();

        List<SupportDataContainer> data_container = new List<SupportDataContainer>();

        foreach (var data in in_data)
        {
            MasterCharacterSupportData result = new MasterCharacterSupportData();;
            
            // Int32.TryParse sets the field to 0 when the text is null or not an integer, so a bad
            // characterId files its row under key 0.
            Int32.TryParse(data.skillLevelId,out result.skillLevelId);
            Int32.TryParse(data.characterId,out result.characterId);
            Int32.TryParse(data.needLevel,out result.needLevel);
            Int32.TryParse(data.characterIdSupport,out result.characterIdSupport);
            Int32.TryParse(data.needLevelSupport,out result.needLevelSupport);

            result.comment = data.comment;
            result.registerDatetime = data.registerDateTime;
            result.modifiedDatetime = data.modifiedDateTime;

            bool is_exist = false;

            // A container is only created when no key matches, so at most one container can match
            // here. Example: characterIds 3, 5, 3 give 3 -> [first, third] and 5 -> [second], with
            // rows kept in input order.
            for (int i = 0; i < data_container.Count; i++)
            {
                if(data_container[i].key == result.characterId){

                    data_container[i].value.Add(result);
                    is_exist = true;
                }
            }

            if (!is_exist) {

                data_container.Add(_convertToSupportDataContainer(result));
            }
            
        }

        // The copy happens only after grouping, so each characterId is added to data_ just once,
        // with its complete list.
        foreach (var data in data_container)
        {
            data_.Add(data.key, data.value);
        }
    }

    /// <summary>
    /// Starts a group keyed by the row's characterId, with a list holding only this row.
    /// </summary>
    private SupportDataContainer _convertToSupportDataContainer(MasterCharacterSupportData in_data){
        
        SupportDataContainer container = new SupportDataContainer();
        container.key = in_data.characterId;
        container.value = new List<MasterCharacterSupportData>();
        container.value.Add(in_data);

        return container;
    }
}

/// <summary>
/// A key and list pair that ConvertData uses only while grouping. Only its key and list are copied
/// into data_.
/// </summary>
[Serializable]
public class SupportDataContainer
{
    public int key;
    public List<MasterCharacterSupportData> value;
}

[Serializable]
public class MasterCharacterSupportData
{
    public int skillLevelId;
    public int characterId;
    public int needLevel;
    public int characterIdSupport;
    public int needLevelSupport;
    public string comment;
    public string registerDatetime;
    public string modifiedDatetime;
}
