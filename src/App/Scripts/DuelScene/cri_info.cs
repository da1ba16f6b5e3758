/// <summary>
/// CRIのキューシート名 (ToString()で名前として使う)
/// </summary>
public static class cri_info
{
	public enum se
	{
		common_se,
	}
}
