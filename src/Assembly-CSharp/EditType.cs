/// <summary>
/// 決闘祭のデッキ編成の種類(TeamEditSetting.edit_type_、パーティーの種類)
/// </summary>
public static class EditType
{
	/// <summary>
	/// DuelFestaPlayerSelectMainCtrl uses Pheonix for any event_type other than 1.
	/// </summary>
	public const int Pheonix = 1;
	public const int Gryps = 2;
}
