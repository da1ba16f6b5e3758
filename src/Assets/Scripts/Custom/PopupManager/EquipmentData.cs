/// <summary>
/// 装備の区分(マスターの weaponType)
/// </summary>
public class EquipmentData
{
	public enum WeaponType
	{
		Sword,
		Bow,
		Spear,
	}
}
