/*
 * Builds one character face icon in the member list and records when the player picks it.
 * SetFaceData must run first, because it creates the _data icon that SetEnableFace later shows
 * again with a level, a type and a tap callback. That callback stores the id and sets isEnd for a
 * caller to poll. During the tutorial, colliders and drag scrolling are switched off so that only
 * chosen icons react.
 */
using UnityEngine;
using Common;

namespace TrainingSelect_MemberList
{
    public class MemberListLoad
    {
        GameObject _data;
        int _charaId;
        bool is_end = false;

        #region Property
        public int CharaId { get { return _charaId; } }
        public bool isEnd { get { return is_end; } set { is_end = value; } }
        #endregion

        public void SetFaceData(int CharaID, string name, GameObject in_faceData, GameObject in_parent)
        {
            _data = NGUITools.AddChild(in_parent, in_faceData);
            // The name is offset by one, so CharaID 1 gives "FaceIcon_0".
            _data.name = "FaceIcon_" + (CharaID - 1).ToString();
            _data.SetActive(true);

            // The first display passes level -1, type NONE and no callback, so taps do nothing
            // until SetEnableFace runs.
            _data.GetComponent<CharacterIconCtrl>().Show(CharaID, -1, CharacterIconCtrl.CharaIconType.NONE, null);

            // チュートリアル中はキャラクター詳細イベント確認モーダルを表示しないよう制御する
            if(GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                _data.GetComponent<BoxCollider>().enabled = false;
            }
        }

        public void SetEnableFace(int id, int lv, CharacterIconCtrl.CharaIconType type, bool in_flag =false)
        {
            _data.GetComponent<CharacterIconCtrl>().Show(id, lv, type, () =>
            {
                // This runs only on a tap, and nothing here sets is_end back to false; a caller
                // has to clear it through the isEnd setter.
                _charaId = id;
                is_end = true;
                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.cri_manager.PlaySE("common_se", "next");
            });
            // チュートリアルフラグ
            if( GameSystem.instance.user_parameter_.user_data_.isTutorial()) {
                // In the tutorial, in_flag decides whether this icon can be tapped, and scrolling
                // is always blocked.
                _data.GetComponent<BoxCollider>().enabled = in_flag;
                _data.GetComponent<UIDragScrollView>().enabled = false;
            }
        }
    }
}
