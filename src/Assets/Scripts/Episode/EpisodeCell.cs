/*
 * Shows one episode row: it fills the chapter and title labels, the new badge and the locked look.
 */
using UnityEngine;
using WebClient.API;
public class EpisodeCell : MonoBehaviour {
	public int episodeID;
	public int indexId;
	[SerializeField]
	private UILabel chapterLabel;
	[SerializeField]
	private UILabel episodeName;
	[SerializeField]
	private GameObject newObject;
	[SerializeField]
	private UIButton button;
	[SerializeField]
	private UISprite notSprite;

	/// <summary>
	/// cell設定
	/// </summary>
	/// <param name="episod">title</param>
	/// <param name="ID">Id</param>
	/// <param name="isNew">New判定</param>
	public void EpisodeCellSetting( string episod, int ID, bool isNew )
    {
		// With a chapter label, the text is wrapped for that label and prefixed for the title. For
		// example, "3" gives "第3章" and "CHAPTER3". Without one, the title shows the text as is.
		string episode_prefix = string.Empty;
		if (chapterLabel != null)
		{
			chapterLabel.text = "第" + episod + "章";
			episode_prefix	= "CHAPTER" ;
		}
		Debug.Log (episod);
        episodeName.text = episode_prefix + episod;
        episodeID = ID;
        newObject.SetActive(isNew);

    }

	/// <summary>
	/// ボタン判定設定
	/// </summary>
	/// <param name="isOpen"></param>
	public void IsClickSetting( bool isOpen)
	{
		button.enabled = isOpen;
		// Only the locked case changes the collider, the badge and the lock sprite. Passing true
		// afterwards re-enables just the button.
		if (!isOpen)
		{
			gameObject.GetComponent<BoxCollider>().enabled = false;
			newObject.SetActive(false);
			notSprite.gameObject.SetActive(true);
		}
	}
}
