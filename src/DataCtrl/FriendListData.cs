/*
 * Pairs one friend record from the server response with the list it belongs to.
 */
using UnityEngine;
using WebClient.API;

public class FriendListData {
	public friendListRespons.FriendData data;
	public FriendMainCtrl.FriendType type;
}
