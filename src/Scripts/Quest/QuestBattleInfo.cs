/*
 * Fills a boss-battle info panel. BossInfoSetting hides every name, title, type icon and level
 * widget, and puts the type icons back at their inspector positions. It then works out display
 * names and titles from the enemy data and the master tables. By boss type it picks the one-name
 * layout (BossSetting) or the two-name layout (ShortBossSetting), and it finishes with the armour
 * gauge. BossTypeSetting sets the weapon-type icon sprites for either layout, and Show fades the
 * whole panel in.
 */
namespace Quest
{
    using System;
    using UnityEngine;

    public class QuestBattleInfo : MonoBehaviour
    {
        [SerializeField]
        private UILabel _OneName;
        [SerializeField]
        private UILabel _OneTitle;
        [SerializeField]
        private UILabel _OneRaidLv;
        [SerializeField]
        private UILabel _TwoNameUser;
        [SerializeField]
        private UILabel _TwoNamePartner;
        [SerializeField]
        private UILabel _TwoTitleUser;
        [SerializeField]
        private UILabel _TwoTitlePartner;
        [SerializeField]
        private GameObject _And;
        [SerializeField]
        private UILabel _HpValue;
        [SerializeField]
        private UISlider _HpSlider;
        [SerializeField]
        private UISprite _OneNameType;
        [SerializeField]
        private UISprite _TwoNameUserType;
        [SerializeField]
        private UISprite _TwoNamePartnerType;
        [SerializeField]
        private UILabel _Tips;
        /// <summary>
        /// Resting local positions of the three weapon-type icons. BossInfoSetting copies them back
        /// before each layout, so position offsets do not build up across calls.
        /// </summary>
        [SerializeField]
        private Vector3 _OneNameTypePosition;
        [SerializeField]
        private Vector3 _TwoNameUserTypePosition;
        [SerializeField]
        private Vector3 _TwoNamePartnerTypePosition;

        /// <summary>
        /// Sets the panel to 30% alpha and tweens it to full over 0.25 s with ease-in-out. end_ev,
        /// which may be null, is passed to LeanTween as the completion callback.
        /// </summary>
        public void Show(System.Action end_ev = null)
        {
            base.transform.GetComponent<UIPanel>().alpha = 0.3f;
            LeanTween.value(base.gameObject, new System.Action<float>(this.ShowAlphaValue), 0.3f, 1f, 0.25f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(end_ev);
        }

        private void ShowAlphaValue(float val)
        {
            base.transform.GetComponent<UIPanel>().alpha = val;
        }

        /// <summary>
        /// Single-name layout: looks up the weapon master row by id and sets the one-boss type icon
        /// from its weaponType.
        /// </summary>
        public void BossTypeSetting(int weapon_id)
        {
            MasterCharacterWeaponsData data = GameSystem.instance.master_data_service.masterCharacterWeapons[weapon_id];
            this._OneNameType.spriteName = this.WeaponTypeTexName(data.weaponType);
        }

        /// <summary>
        /// Two-name layout: the user weapon drives the user icon and the partner weapon drives the
        /// partner icon.
        /// </summary>
        public void BossTypeSetting(int user_weapon_id, int partner_weapon_id)
        {
            MasterCharacterWeaponsData data = GameSystem.instance.master_data_service.masterCharacterWeapons[user_weapon_id];
            MasterCharacterWeaponsData data2 = GameSystem.instance.master_data_service.masterCharacterWeapons[partner_weapon_id];
            this._TwoNameUserType.spriteName = this.WeaponTypeTexName(data.weaponType);
            this._TwoNamePartnerType.spriteName = this.WeaponTypeTexName(data2.weaponType);
        }

        /// <summary>
        /// The steps run in order: hide everything and reset the icons, resolve the names, then let
        /// the boss-type switch reveal only the widgets that one layout needs. The raid argument is
        /// read for RaidBoss, Challenge and ReChallenge, so it must be supplied for those types.
        /// </summary>
        public void BossInfoSetting(BossType type, WebClient.API.questNextRespons.randomEventData.battleData.enemyData enemy_data, WebClient.API.questNextRespons.randomEventData.Raid raid = null)
        {
            this._And.SetActive(false);
            this._OneName.gameObject.SetActive(false);
            this._OneNameType.gameObject.SetActive(false);
            this._OneTitle.gameObject.SetActive(false);
            this._OneRaidLv.gameObject.SetActive(false);
            this._TwoNameUser.gameObject.SetActive(false);
            this._TwoNameUserType.gameObject.SetActive(false);
            this._TwoNamePartner.gameObject.SetActive(false);
            this._TwoNamePartnerType.gameObject.SetActive(false);
            this._TwoTitleUser.gameObject.SetActive(false);
            this._TwoTitlePartner.gameObject.SetActive(false);
            // ShortBossSetting subtracts from each icon's current x. Without this reset, repeated
            // calls would keep pushing the icons toward negative x.
            this._OneNameType.transform.localPosition = this._OneNameTypePosition;
            this._TwoNameUserType.transform.localPosition = this._TwoNameUserTypePosition;
            this._TwoNamePartnerType.transform.localPosition = this._TwoNamePartnerTypePosition;
            MasterDataService masterDataService = GameSystem.instance.master_data_service;
            string userName = string.Empty;
            string userTitle = string.Empty;
            string charaOneName = string.Empty;
            string charaOneTitle = string.Empty;
            string charaTwoName = string.Empty;
            string charaTwoTitle = string.Empty;
            // A player opponent (non-empty userName) takes the user name and its title text from
            // the user-title master. Otherwise characterId1, unless it is -1, supplies the first
            // name and title.
            if (!string.IsNullOrEmpty(enemy_data.userName))
            {
                userName = enemy_data.userName;
                MasterUserTitleData data = masterDataService.masterUserTitle[enemy_data.userTitleId];
                userTitle = data.userTitleBody;
            }
            else if (enemy_data.characterId1 != -1)
            {
                MasterCharacterData data2 = masterDataService.masterCharacters[enemy_data.characterId1];
                if (enemy_data.characterId1 == 1)
                {
                    charaOneName = data2.characterFirstName;
                }
                else
                {
                    charaOneName = data2.characterFirstName;
                }
                charaOneTitle = data2.characterTitle;
            }
            // A second character fills the partner name and title. When characterId2 is 0x19, the
            // row is read through characterId1 instead.
            if (enemy_data.characterId2 != -1)
            {
                if (enemy_data.characterId2 == 0x19)
                {
                    MasterCharacterData data4 = masterDataService.masterCharacters[enemy_data.characterId1];
                    charaTwoName = data4.characterFirstName;
                    charaTwoTitle = data4.characterTitle;
                }
                else
                {
                    MasterCharacterData data3 = masterDataService.masterCharacters[enemy_data.characterId2];
                    charaTwoName = data3.characterFirstName;
                    charaTwoTitle = data3.characterTitle;
                }
            }
            else
            {
                // With no second character, charaOneName is replaced by the full name, so
                // single-boss layouts show the full name rather than the first name.
                charaOneName = masterDataService.masterCharacters[enemy_data.characterId1].characterFullName;
            }
            // S_Boss always uses the two-name layout, pairing either the player or the first
            // character with the partner. Boss uses one name for a lone character and two for a
            // pair, and shows no name when characterId1 is -1. GateBoss sets no tip, so the tip
            // label keeps its previous text.
            switch (type)
            {
                case BossType.S_Boss:
                    if (string.IsNullOrEmpty(enemy_data.userName))
                    {
                        this.ShortBossSetting(charaOneName, charaTwoName, charaOneTitle, charaTwoTitle);
                    }
                    else
                    {
                        this.ShortBossSetting(userName, charaTwoName, userTitle, charaTwoTitle);
                    }
                    this._Tips.text = "決闘を申し込まれた！\u3000負けても何度でも立ち上がれ！";
                    break;

                case BossType.Boss:
                    if ((enemy_data.characterId1 != -1) && (enemy_data.characterId2 == -1))
                    {
                        this.BossSetting(charaOneName, charaOneTitle, 0);
                    }
                    else if ((enemy_data.characterId1 != -1) && (enemy_data.characterId2 != -1))
                    {
                        this.ShortBossSetting(charaOneName, charaTwoName, charaOneTitle, charaTwoTitle);
                    }
                    this._Tips.text = "立ちふさがるゲートボスを撃破せよ！";
                    break;

                case BossType.GateBoss:
                    this.BossSetting(charaOneName, charaOneTitle, 0);
                    break;

                case BossType.RaidBoss:
                    // raid.times is shown as the level; BossSetting hides the Lv label when it is
                    // 0 or less.
                    this.BossSetting(charaOneName, charaOneTitle, raid.times);
                    this._Tips.text = string.Format("フレンドと協力してボスを撃破せよ！", new object[0]);
                    break;

                case BossType.Challenge:
                    this.BossSetting(charaOneName, charaOneTitle, raid.times);
                    this._Tips.text = "※負けた場合はポイントが0になります";
                    break;

                case BossType.ReChallenge:
                    this.BossSetting(charaOneName, charaOneTitle, raid.times);
                    this._Tips.text = "キラストーン1個を使って\n再度挑戦しますか？";
                    break;
            }
            // The gauge sums both armour pools. For example, armour 30+20 out of max 100+100 shows
            // "50/200" and sets the slider to 0.25.
            int num = enemy_data.armor1 + enemy_data.armor2;
            int num2 = enemy_data.maxArmor1 + enemy_data.maxArmor2;
            this._HpValue.text = string.Format("{0}/{1}", num, num2);
            this._HpSlider.value = ((float) num) / ((float) num2);
        }

        /// <summary>
        /// Each label is 30 units wide per character, capped at 450. Its type icon moves left by
        /// half that width plus an offset: the icon's own width for the user, a fixed 50 for the
        /// partner. For example, a 10-character user name gives width 300, so the icon moves from x
        /// to x - 150 - icon width.
        /// </summary>
        private void ShortBossSetting(string user_name, string partner_name, string user_title, string partner_title)
        {
            this._TwoNameUser.gameObject.SetActive(true);
            int num = user_name.Length * 30;
            if (num > 450)
            {
                num = 450;
            }
            this._TwoNameUser.width = num;
            this._TwoNameUser.text = user_name;
            float x = this._TwoNameUserType.transform.localPosition.x - (((float) num) / 2f) - this._TwoNameUserType.width;
            this._TwoNameUserType.transform.localPosition = new Vector3(x, this._TwoNameUserType.transform.localPosition.y, this._TwoNameUserType.transform.localPosition.z);
            this._TwoNameUserType.gameObject.SetActive(true);
            this._TwoTitleUser.gameObject.SetActive(true);
            this._TwoTitleUser.text = user_title;
            this._TwoNamePartner.gameObject.SetActive(true);
            int num2 = partner_name.Length * 30;
            if (num2 > 450)
            {
                num2 = 450;
            }
            this._TwoNamePartner.width = num2;
            this._TwoNamePartner.text = partner_name;
            float num4 = this._TwoNamePartnerType.transform.localPosition.x - (((float) num2) / 2f) - 50f;
            this._TwoNamePartnerType.transform.localPosition = new Vector3(num4, this._TwoNamePartnerType.transform.localPosition.y, this._TwoNamePartnerType.transform.localPosition.z);
            this._TwoNamePartnerType.gameObject.SetActive(true);
            this._TwoTitlePartner.gameObject.SetActive(true);
            this._TwoTitlePartner.text = partner_title;
            this._And.SetActive(true);
        }

        /// <summary>
        /// Places the icon at an absolute x, and unlike ShortBossSetting the width is not capped.
        /// For example, a 6-character name is 180 wide, so num2 = 110 and the icon sits at x =
        /// -110. The level label, shown only when raid_lv &gt; 0, sits at -146.
        /// </summary>
        private void BossSetting(string chara_name, string chara_title, int raid_lv = 0)
        {
            this._OneName.gameObject.SetActive(true);
            this._OneNameType.gameObject.SetActive(true);
            int num = chara_name.Length * 30;
            this._OneName.width = num;
            this._OneName.text = chara_name;
            int num2 = (num / 2) + 20;
            this._OneNameType.transform.localPosition = new Vector3((float) (num2 * -1), this._OneNameType.transform.localPosition.y, this._OneNameType.transform.localPosition.z);
            this._OneTitle.gameObject.SetActive(true);
            this._OneTitle.text = chara_title;
            if (raid_lv > 0)
            {
                this._OneRaidLv.gameObject.SetActive(true);
                this._OneRaidLv.text = "Lv." + raid_lv;
                this._OneRaidLv.transform.localPosition = new Vector3((float) ((num2 * -1) - 36), this._OneRaidLv.transform.localPosition.y, this._OneRaidLv.transform.localPosition.z);
            }
            this._And.SetActive(false);
        }

        /// <summary>
        /// Weapon types 0, 1 and 2 map to their icon sprites; any other value falls back to
        /// common_icon_short.
        /// </summary>
        private string WeaponTypeTexName(int type)
        {
            string str = "common_icon_short";
            switch (type)
            {
                case 0:
                    return "common_icon_short";

                case 1:
                    return "common_icon_middle";

                case 2:
                    return "common_icon_long";
            }
            return str;
        }

        /// <summary>
        /// Selects both the layout and the tip text in BossInfoSetting's switch.
        /// </summary>
        public enum BossType
        {
            S_Boss,
            Boss,
            GateBoss,
            RaidBoss,
            Challenge,
            ReChallenge
        }
    }
}
