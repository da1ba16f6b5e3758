/*
 * Holds the data shapes for a matched-user list. The request turns a non-empty id into "/id", as
 * duelRequest does. The response carries the user list, their parties and the player's battle
 * point figures.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///マッチング成立してるユーザーリスト
	///自分だけなら要求不要
	/// </summary>
    public class duelListRequest {
		public string id;

		public duelListRequest(string in_id)	{
			// Null or empty ids stay as they are; any other id becomes "/" plus the id, so "7"
			// becomes "/7".
			if ( string.IsNullOrEmpty(in_id)) {
				id = in_id;
			} else {
				id = string.Format("/{0}", in_id );
			}
		}
	}
	 
	/// <summary>
	/// userList and userData are parallel-named lists of different types: DuelListData entries and
	/// Party entries.
	/// </summary>
	public class duelListRespons : WebClient.Struct.ApiStructBase {
		public List<WebClient.Struct.DuelListData> userList;
		public List<WebClient.Struct.Party> userData;
		public int userBattlePoint;
		public int userBattlePointMax;
		public int userBattlePointRepairBase;
	}
}
