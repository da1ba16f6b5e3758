namespace Battle.ServerDummy
{
	/// <summary>
	/// パーティデータ
	/// </summary>
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/Battle/ServerDummy/PartyData", fileName = "PartyData")]
	public class PartyData : UnityEngine.ScriptableObject
	{
		/// <summary>
		/// キャラクター
		/// </summary>
		public CharacterData[] characters_;

		/// <summary>
		/// サポートキャラクター
		/// </summary>
		public CharacterData[] support_characters_;
	}
}
