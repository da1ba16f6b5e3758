/*
 * Read-only record of one support character: its index and character id are copied from the server
 * data once at construction, and the owning party is kept so MainLoop can match a support effect's
 * user to the party whose confront pass is running.
 */
using UnityEngine;
using UniLuaHelper;

namespace Battle
{
	public class SupportCharacter
	{
		public int index
		{
			get
			{
				return this.index_;
			}
		}
		public Definitions.CharacterID character_id
		{
			get
			{
				return this.character_id_;
			}
		}
		/// <summary>
		/// 親。
		/// </summary>
		public Party party
		{
			get
			{
				return this.party_;
			}
		}
		private int index_;
		private Definitions.CharacterID character_id_;
		private Party party_;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public SupportCharacter(Party party, ServerResponse.SupportCharacter data)
		{
			this.party_ = party;
			this.Set(data);
		}

		/// <summary>
		/// データをセット。
		/// </summary>
		private void Set(ServerResponse.SupportCharacter data)
		{
			this.index_ = data.index;
			this.character_id_ = data.characterId;
		}
	}
}
