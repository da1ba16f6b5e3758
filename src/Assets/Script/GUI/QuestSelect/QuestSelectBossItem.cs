/*
 * Switches a boss marker between its active visual and its crushed visual by toggling two objects.
 */
using UnityEngine;


public class QuestSelectBossItem : MonoBehaviour {

	[SerializeField]
	private GameObject _On;
	
	[SerializeField]
	private GameObject _Off;


	public void Crush() {
		this._Off.SetActive(true);
		this._On.SetActive(false);
	}
	
	public void Initialize() {
		this._Off.SetActive(false);
		this._On.SetActive(true);
	}
}
