using UnityEngine;
using WebClient.API;

public class EpisodeMainCell:MonoBehaviour {

	[SerializeField]
	private GameObject newObject;
	[SerializeField]
	private UILabel titleLabel;

	/// <summary>
	/// new処理
	/// </summary>
	/// <param name="isnew">Newフラグ</param>
	public void NewEpisodeCheck(int isnew)
	{
		newObject.SetActive(isnew==1);
	}

	/// <summary>
	/// titleを取得
	/// </summary>
	/// <returns>title</returns>
	public string GetTitle()
	{
		return titleLabel.text;
	}
}
