/*
 * A clickable quest-select tab. Initialize binds the NGUI trigger's click to OnClickEvent, and
 * Open and Close swap the sprite between tab_00 and tab_01 while tracking IsOpen. A click reports
 * first to OpenEventHandller, then to ClickEventHandller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuestSelect
{
    public class QuestSelectTab : MonoBehaviour
    {
        [SerializeField]
        private QuestType _Type = QuestType.Main;
        [SerializeField]
        private UIEventTrigger _EventTrigger = null;
        [SerializeField]
        private UISprite _Sprite = null;
        [SerializeField]
        private UILabel _Label = null;

        public Action ClickEventHandller = null;
        public Action<QuestSelectTab> OpenEventHandller = null;

        public QuestSelectDummyData DummyData { get; set; }


        private bool is_open_ = false;
        public bool IsOpen { get { return is_open_; } }

        public QuestType TabType {
            get { return _Type; }
            set { _Type = value; }
        }

        public void Initialize() {
            // EventDelegate.Set replaces any delegates already in onClick, so calling Initialize
            // twice still leaves one handler bound.
            EventDelegate.Set(_EventTrigger.onClick, OnClickEvent);
        }

        public void Initialize(string text) {
            _Label.text = text;

            EventDelegate.Set(_EventTrigger.onClick, OnClickEvent);
        }

        public void Release() {
            EventDelegate.Remove(_EventTrigger.onClick, OnClickEvent);
        }


        public void Open() {
            _Sprite.spriteName = "tab_00";
            // MakePixelPerfect resizes the sprite to the new image's native size, and the box
            // collider follows that size.
            _Sprite.MakePixelPerfect();
            _Sprite.autoResizeBoxCollider = true;

            is_open_ = true;
        }

        public void Close() {
            _Sprite.spriteName = "tab_01";
            _Sprite.MakePixelPerfect();
            _Sprite.autoResizeBoxCollider = true;

            is_open_ = false;
        }

        private void OnClickEvent() {
            // The open handler runs first, so when the controller's ChengeTab is attached, a click
            // handler already sees this tab as CurrentTab.
            if (OpenEventHandller != null)
                OpenEventHandller(this);

            if (ClickEventHandller != null)
                ClickEventHandller();
        }
    }
}
