/*
 * Decides what the login bonus scene shows each time it loads. Pending login events come first:
 * each load takes one event, plays its adventure script and names this scene as the one to return
 * to. When no events remain, the check state either plays the first bonus entry the same way or,
 * with no bonus entries left, moves on. It goes to the information scene if an event id was
 * recorded, and to the home menu otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Adventure;
using LoginADV;
using UnityEngine;
using WebClient.API;

namespace LoginBonus
{
    public class LoginBonusState : StateMachineBase<LoginBonusState>
    {
        private enum CampaignType
        {
            NONE ,
            NORMAL,
            CAMPAIGN,
            TOTALLOGIN,
            COMEBACK,
            MONTH,
        };

        private List<titleHomeRespons.Loginbonus.LoginBonusDatas> _LoginBonusData;

        protected override void Start()
        {
            _LoginBonusData = new List<titleHomeRespons.Loginbonus.LoginBonusDatas>();
            _LoginBonusData = LoginBonusParam.LoginBonus;

            if (LoginADVParam.eventData != null && LoginADVParam.eventData.Count > 0)
            {
                // The first event's information id is recorded so the check state can open that
                // information page once all bonuses are done.
                LoginADVParam.EventInfomation = LoginADVParam.eventData[0].informationId;
                titleHomeRespons.EventData l_data = LoginADVParam.eventData[0];
                AdventureData l_adv = new AdventureData();
                l_adv.next_scene_name = SceneName.LoginBonus;
                l_adv.script_name = l_data.scriptName;
                AdventureSystem.adventure_data = l_adv;
                // Removing the event means the next return to this scene plays the next event; two
                // events give two adventure visits before any bonus.
                LoginADVParam.eventData.Remove(l_data);
                GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null);
            }
            else
            {
                SetState<LoginBonusCheckState>();
                // The state machine's own Start runs only on this path, where the scene stays; the
                // event path leaves for the adventure scene instead.
                base.Start();
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        //モード分岐
        public class LoginBonusCheckState : StateBase<LoginBonusState>
        {
            public override void OnEnter()
            {
                if (state_machine_._LoginBonusData == null || state_machine_._LoginBonusData.Count <= 0)
                {
                    if (LoginADVParam.EventInfomation != 0)
                    {
                        // The id is cleared before leaving, so the jump to the information scene
                        // happens only once.
                        int infomationid = LoginADVParam.EventInfomation;
                        LoginADVParam.EventInfomation = 0;
                        GameSystem.instance.SetLoginBonusData(new titleHomeRespons.Loginbonus.LoginBonusDatas());
                        GameSystem.instance.scene_manager.NextScene(SceneName.Information, null, infomationid);
                    }
                    else
                    {
                        GameSystem.instance.SetLoginBonusData(new titleHomeRespons.Loginbonus.LoginBonusDatas());
                        GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                    }
                }
                else
                {
                    state_machine_.SetState<LoginBonusPlayState>();
                }
            }
        }

        //演出処理
        public class LoginBonusPlayState : StateBase<LoginBonusState>
        {
            private titleHomeRespons.Loginbonus.LoginBonusDatas _AdvLoginBonusData;

            public override void OnEnter()
            {
                Debug.Log(state_machine_._LoginBonusData.Count);
                _AdvLoginBonusData = new titleHomeRespons.Loginbonus.LoginBonusDatas();
                // Only the first remaining entry is handled per visit; the adventure returns to
                // this scene, which then handles the next one.
                _AdvLoginBonusData = state_machine_._LoginBonusData[0];

                if (_AdvLoginBonusData != null && _AdvLoginBonusData.data != null && _AdvLoginBonusData.data.Count > 0)
                {
                    play(_AdvLoginBonusData, CampaigGet(_AdvLoginBonusData.type));
                    state_machine_._LoginBonusData.Remove(_AdvLoginBonusData);
                }
                else
                {
                    GameSystem.instance.SetLoginBonusData(new titleHomeRespons.Loginbonus.LoginBonusDatas());
                    base.OnEnter();
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                }
            }

            /// <summary>
            /// Maps the server type number to a campaign kind, so 4 gives COMEBACK; any value
            /// outside 1 to 5 logs a warning and gives NONE.
            /// </summary>
            private CampaignType CampaigGet(int Campaignid)
            {
                if (Campaignid == 1)
                {
                    return CampaignType.NORMAL;
                }
                else if (Campaignid == 2)
                {
                    return CampaignType.CAMPAIGN;
                }
                else if (Campaignid == 3)
                {
                    return CampaignType.TOTALLOGIN;
                }
                else if (Campaignid == 4)
                {
                    return CampaignType.COMEBACK;
                }
                else if(Campaignid == 5)
                {
                    return CampaignType.MONTH;
                }
                else
                {
                    Debug.LogWarning("not Login Type");
                    return CampaignType.NONE;
                }
            }

            private bool play(titleHomeRespons.Loginbonus.LoginBonusDatas _Data, CampaignType _Type = CampaignType.NONE)
            {
                if (_Data != null && _Data.data.Count > 0)
                {
                    titleHomeRespons.Loginbonus.LoginBonusDatas _adData = new titleHomeRespons.Loginbonus.LoginBonusDatas();
                    _adData = _Data;
                    AdventureData l_adv = new AdventureData();
                    l_adv.next_scene_name = SceneName.LoginBonus;
                    // The script is the day entry matching the entry's count, so a count of 3 uses
                    // the data item whose day is 3.
                    l_adv.script_name = _Data.data.Find(x => x.day == _Data.count).scriptFile;
                    AdventureSystem.adventure_data = l_adv;
                    if (_Type != CampaignType.NONE)
                    {
                        // The entry is removed here only for a recognised type; OnEnter also
                        // removes it after play returns.
                        state_machine_._LoginBonusData.Remove(_Data);
                    }
                    GameSystem.instance.SetLoginBonusData(_adData);
                    // The shared login data is set to this entry before the adventure scene loads,
                    // and the first day's script file is passed as the scene argument.
                    GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, _adData.data[0].scriptFile);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
