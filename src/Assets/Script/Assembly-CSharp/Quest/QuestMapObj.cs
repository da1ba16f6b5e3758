/*
 * Exposes the QuestAreaObj assigned in the inspector so callers can reach the map's scrolling
 * area.
 */
using UnityEngine;

/**
 * クエスト汎用エリア
 */
public class QuestMapObj : MonoBehaviour {
	[SerializeField]	private	QuestAreaObj	area_	= null;
	//====================================================
	public	QuestAreaObj	area			{ get { return area_;			} }
}
