/*
 * Reveals a clear title sprite by sprite. TitleInitialize empties every sprite's fill, sets the
 * number image from the stage's master data and shows the object. FillUpdate then fills each
 * sprite from 0 to 1 in turn, and AlphaUpdate fades each from 1 to 0 in turn, both stepping
 * through fill_counter_.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Quest
{
    public class QuestClearTitle : MonoBehaviour
    {
        /* Difine -------------- */
        [SerializeField]
        private List< UISprite > _SpriteList = new List< UISprite >();
        /// <summary>
        /// Index of the sprite the running tween writes to; shared by FillUpdate and AlphaUpdate
        /// and reset to 0 after the last sprite.
        /// </summary>
        private int fill_counter_;

        public void TitleInitialize( int stage_id )
        {
            /* Fill AmountをDef */
            _SpriteList.ForEach( c =>
            {
                c.fillAmount = 0;
            });
            
            _SpriteList.ForEach( c =>
            {
                // Matched by object name; the second list entry gets "quest_text_blue_" plus the
                // stage's questSectionId, so section 3 yields quest_text_blue_3.
                if( c.name == "Num" )
                {
                    // stage_id is used directly as the key into masterQuestStages.
                    var data = GameSystem.instance.master_data_service.masterQuestStages[ stage_id ];
                    _SpriteList[1].spriteName = "quest_text_blue_" + data.questSectionId;
                }
            });
            
            /* 表示 */
            gameObject.SetActive( true );
        }

        public void FillUpdate( Action end_ev )
        {
            // The full fill lasts 0.25 s split evenly, so with five sprites each fills over 0.05
            // s.
            LeanTween.value
            (
                gameObject,
                FillVal,
                0, 1,
                0.25f / _SpriteList.Count
            )
            .setOnComplete( () =>
            {
                ++fill_counter_;

                // Recurses to the next sprite; after the last one the counter returns to 0 and
                // end_ev, if given, runs.
                if( fill_counter_ < _SpriteList.Count )
                { FillUpdate( end_ev ); }
                else
                {
                    fill_counter_ = 0;

                    if( end_ev != null )
                    { end_ev(); }
                }
            });
        }

        public void AlphaUpdate( float time )
        {
            LeanTween.value
            (
                gameObject,
                AlphaVal,
                1, 0,
                time / _SpriteList.Count
            )
            .setOnComplete( () =>
            {
                ++fill_counter_;

                // Same stepping as FillUpdate, but it ends by resetting the counter without a
                // callback.
                if( fill_counter_ < _SpriteList.Count )
                { AlphaUpdate( time ); }
                else
                {
                    fill_counter_ = 0;
                }
            });
        }

        private void FillVal( float val ) { _SpriteList[ fill_counter_ ].fillAmount = val; }
        private void AlphaVal( float val ) { _SpriteList[ fill_counter_ ].alpha = val; }
    }
}
