/*
 * Fills a friend's stat panel from server event data, showing name, level, and attack and defence
 * totals that are each summed from two PartyCalculation calls.
 */
using UnityEngine;
using WebClient.API;

namespace Quest
{
	public class QuestFriendParameter :MonoBehaviour
	{

		[SerializeField]
		private UILabel		_UserNameLabel;
		[SerializeField]
		private UILabel		_UserLevelLabel;
		[SerializeField]
		private UILabel		_AttackLabel;
		[SerializeField]
		private UILabel		_DefenceLabel;

		public void Show(questNextRespons.randomEventData.friendData friend_data)
		{
			// Attack adds one call using fixed arguments and the friend's level to one using the
			// partner character, its level and its weapon; defence below does the same with
			// costume in place of weapon.
			int att = 0;
			
			// キャラクターにより、攻撃力を算出
			int b = PartyCalculation.CharacterAttack(25, friend_data.level, 1, 1);
			int c = PartyCalculation.CharacterAttack(friend_data.characterId, friend_data.partnerLv, friend_data.weaponId, friend_data.weaponLevel);
			att = b + c;
			
			int def = 0;
            int e = PartyCalculation.CharacterDefence(25, friend_data.level, 1, 1);
            int f = PartyCalculation.CharacterDefence(friend_data.characterId, friend_data.partnerLv, friend_data.costumeId, friend_data.costumeLevel);
			def = e + f;

			_AttackLabel.text = string.Format("{0}", att);
			_DefenceLabel.text = string.Format("{0}", def);
			_UserNameLabel.text = string.Format("{0}", friend_data.name);
			_UserLevelLabel.text = string.Format("{0}", friend_data.level);
		}
	}

}
