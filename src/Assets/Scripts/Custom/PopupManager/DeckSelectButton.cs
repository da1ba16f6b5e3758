/*
 * Shows the chosen deck's name and opens a deck selection window. The window is created once under
 * this object, reused, and reports the pick through OnSelect. SetData must come before SetIndex or
 * OpenWindow, since both read the stored parties and deck information.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.Struct;

/// <summary>
/// デッキ選択ボタン(GvG)
/// 選んでいるデッキの名前を表示し、デッキ選択ウィンドウを開く
/// </summary>
public class DeckSelectButton : MonoBehaviour
{
	[SerializeField]
	private DeckSelectWindow window_prefab_;
	[SerializeField]
	private UILabel deck_name_label_;

	private DeckSelectWindow window_;
	private List<Party> parties_;
	private DeckInformation[] deck_information_;

	public int deck_index { get; private set; }

	public bool window_is_open
	{
		get { return window_ != null && window_.IsOpen; }
	}

	/// <summary>
	/// パーティーごとの攻撃力と防御力
	/// </summary>
	public static DeckInformation[] CalculateDeckInformation(List<Party> parties, List<Character> characters)
	{
		return parties.Select(party =>
		{
			DeckInformation info = new DeckInformation();
			info.party = party;
			info.attack = PartyCalculation.TotalAttack(party, characters);
			info.defence = PartyCalculation.TotalDefence(party, characters);
			return info;
		}).ToArray();
	}

	public void SetData(List<Party> parties, DeckInformation[] deck_information)
	{
		parties_ = parties;
		deck_information_ = deck_information;
		// Keeps the current index, which starts at 0, so that index must be valid for the new
		// list.
		SetIndex(deck_index);
	}

	public void SetIndex(int index)
	{
		deck_index = index;
		deck_name_label_.text = parties_[index].teamName;
	}

	public void OpenWindow()
	{
		if (window_ == null)
		{
			window_ = Instantiate(window_prefab_);
			window_.transform.SetParent(transform, false);
		}
		window_.Open(deck_information_, deck_index, OnSelect);
	}

	private void OnSelect(int number, string name)
	{
		// A negative number means nothing was picked, and the index stays as it was.
		if (number >= 0)
		{
			SetIndex(number);
		}
	}
}
