namespace TeamEdit
{
	/// <summary>
	/// チーム編成の種類(TeamEditSetting.edit_type_ の値)
	/// </summary>
	public static class TeamEditType
	{
		public const int DEFAULT = 0;
	}
}
