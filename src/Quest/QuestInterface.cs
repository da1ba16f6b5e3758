/*
 * Quest event kinds, numbered implicitly from None at 0 through End at 8.
 */
using UnityEngine;


namespace Quest
{
/// <summary>クエスト用イベント.</summary>
public enum EventType
{
	None						= 0 ,
	Adventure						,
	Nadenade						,
	Select							,
	ChanceZone						,
	HiChanceZone					,
	FriendRequest					,
	Battle							,
	End								,
};

}
