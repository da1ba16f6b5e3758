/*
 * Fills a present-count label and a bond level-up label, and hides the level-up label for levels
 * above 100.
 */
using UnityEngine;

public class PresentBondsParam : MonoBehaviour {

	//プレゼント数
	[SerializeField] UILabel BondsPresentNum;
	//親愛レベルアップ表示
	[SerializeField] UILabel BondsLevelUpNum;
	
	/// <summary>
	///  初期化
	/// </summary>
	public void Initialize(int num , int lv)
	{
		BondsPresentNum.text = num.ToString();
		if(lv > 100){
			BondsLevelUpNum.gameObject.SetActive(false);
		}else{
			// For example, lv 5 gives "親愛Lv.5UP".
			BondsLevelUpNum.text = "親愛Lv." + lv.ToString() + "UP";
		}
	}
}
