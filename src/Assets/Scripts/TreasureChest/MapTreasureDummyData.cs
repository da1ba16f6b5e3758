using UnityEngine;

namespace TreasureChest
{
	/// <summary>
	/// マップ情報のダミー（StateMachine がインスペクターで持つだけで使わない）
	/// </summary>
	[CreateAssetMenu(fileName = "MapTreasureDummyData", menuName = "ScriptableObject/TreasureChest/MapTreasureDummyData")]
	public class MapTreasureDummyData : ScriptableObject
	{
	}
}
