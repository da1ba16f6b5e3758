/// <summary>
/// CRIのキューシート名とキュー名 (ToString()で名前として使う)
/// </summary>
public static class CRIInfo
{
	public enum cue_sheet
	{
		main_bgm,
	}

	public enum main_bgm
	{
		home,
	}
}
