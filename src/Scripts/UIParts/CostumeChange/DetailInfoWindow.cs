/*
 * Sets the header text and its number text; leaving out the second argument blanks the number
 * label.
 */
using UnityEngine;

public class DetailInfoWindow : MonoBehaviour {

	[SerializeField]
	private UILabel	_TopLabel;
	[SerializeField]
	private UILabel	_TopNumLabel;



	//	トップラベルの文字列を変更する
	public void ChangeTopLabel( string str , string str2 = "" )
	{
		_TopLabel.text = str;
		_TopNumLabel.text = str2;
	}
}
