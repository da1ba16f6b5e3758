/*
 * Fills one character face button from the master character table and wires its click to a
 * caller-supplied action. A negative level marks a character not yet joined: the face turns grey
 * and the level label is blank.
 */
using System;
using UnityEngine;

/// <summary>
/// キャラクターの顔アイコン(名前・レベル・新着マーク)。押すと登録された処理を呼ぶ
/// </summary>
public class CharacterIconCtrl : MonoBehaviour
{
	public enum CharaIconType
	{
		NONE,
		NEW,
	}

	[SerializeField] private UISprite _Face;
	[SerializeField] private UILabel _Name;
	[SerializeField] private UILabel _Level;
	[SerializeField] private GameObject _NewIcon;

	/// <summary>
	/// 表示(in_lv が 0 未満なら未加入として暗く出す)
	/// </summary>
	public void Show( int in_chara_id, int in_lv, CharaIconType in_type, Action in_push_env )
	{
		MasterCharacterData data = GameSystem.instance.master_data_service.masterCharacters[in_chara_id];
		_Face.spriteName = "face_" + data.alphabetName;
		_Face.color = in_lv < 0 ? Color.gray : Color.white;
		_Name.text = data.characterFirstName;
		_Level.text = in_lv < 0 ? string.Empty : "Lv." + in_lv;
		_NewIcon.SetActive( in_type == CharaIconType.NEW );
		// EventDelegate.Set replaces the button's earlier click handlers, so calling Show again
		// rebinds the button rather than stacking actions. A null action makes the click do
		// nothing.
		EventDelegate.Set( GetComponent<UIButton>().onClick, () =>
		{
			if( in_push_env != null ) in_push_env();
		} );
	}

	public void ChangeName( string in_name )
	{
		_Name.text = in_name;
	}

	public void SetTouchEnable( bool flag )
	{
		GetComponent<UIButton>().isEnabled = flag;
	}
}
