/*
 * Looks up a character's master record by id and copies that record's profile text into one label.
 */
using UnityEngine;
using WebClient.Struct;

namespace TrainingSelect_CharaDetail
{
    public class BottomProfileCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Profile = null;


        // ======================================================
        //	パブリックメソッド
        // ======================================================
        /// <summary>
        /// プロフィールのデータをセットする
        /// </summary>
        public void SetParam( int in_characterId )
        {
            // The id indexes the master character collection directly, so callers must pass an id
            // that collection holds.
            MasterCharacterData masterData = GameSystem.instance.master_data_service.masterCharacters[in_characterId];

            _Profile.text = masterData.characterProfile;
        }


    }
}
