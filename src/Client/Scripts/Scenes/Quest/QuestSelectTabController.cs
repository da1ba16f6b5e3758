/*
 * Collects tabs from the inspector list, or instantiates one prefab per data asset, and tracks the
 * current tab. Each tab's open handler points to ChengeTab, which closes the current tab and opens
 * the clicked one. Both Initialize overloads end by opening the Main tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuestSelect
{
    public class QuestSelectTabController : MonoBehaviour
    {
        public enum TabType {
            Left = 0,
            Up = 1,
        }

        [SerializeField]
        private GameObject _TabPrefab = null;

        private QuestSelectTab current_tab_ = null;
        public  QuestSelectTab CurrentTab { get { return current_tab_; } }

        [SerializeField]
        private List<QuestSelectTab> _TabList = new List<QuestSelectTab>();
        private List<QuestSelectTab> tab_list_ = new List<QuestSelectTab>();

        public void Initialize() {
            _TabList.ForEach(c => {
                c.Initialize();
                c.OpenEventHandller = ChengeTab;
                tab_list_.Add(c);
            });

            StartOpen(QuestType.Main);
        }

        public void Initialize(List<QuestSelectDummyData> data_list,Action click_ev = null ) {
            data_list.ForEach(c =>
            {
                var prefab = Instantiate(_TabPrefab);
                var tab = prefab.GetComponent<QuestSelectTab>();

                tab.Initialize(QuestTypeExtension.GetTypeName(c.quest_type_));
                tab.TabType = c.quest_type_;
                tab.DummyData = c;
                tab.OpenEventHandller = ChengeTab;
                tab.ClickEventHandller = click_ev;

                // SetParent keeps world placement by default, so scale and position are reset
                // afterwards to place the tab at this object's origin at unit size.
                tab.transform.SetParent(transform);
                tab.transform.localScale = Vector3.one;
                tab.transform.localPosition = Vector3.zero;

                tab_list_.Add(tab);
            });

            StartOpen(QuestType.Main);
        }

        public void StartOpen(QuestType type) {
            // Find returns the first match or null, so the list must contain a tab of that type or
            // Open throws.
            current_tab_ = tab_list_.Find(c => c.TabType == type);
            current_tab_.Open();
        }

        private void ChengeTab( QuestSelectTab tab ) {
            // current_tab_ must already be set by StartOpen. Clicking the tab that is already open
            // closes and reopens it.
            current_tab_.Close();

            current_tab_ = tab;
            current_tab_.Open();
        }
    }
}
