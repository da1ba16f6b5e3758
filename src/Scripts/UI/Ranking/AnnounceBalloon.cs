namespace Ranking.UI
{
	using UnityEngine;
	using Master;
	using WebClient.API;
	
	public class AnnounceBalloon : MonoBehaviour
	{
		[SerializeField] private UILabel        label_;           //アナウンスラベル

		/// <summary>
		/// アナウンスを表示
		/// </summary>
		public void setActiveLabel(string in_label){
			if(string.IsNullOrEmpty(in_label)){
				setEnable(false);
			}
			else{
				label_.text = in_label;
			}
		}

		/// <summary>
		/// オンオフ切り替え
		/// </summary>
		/// <param name="in_enable">true=表示 false=非表示 </param>
		public void setEnable(bool in_enable){
			gameObject.SetActive(in_enable);
		}

	}
}
