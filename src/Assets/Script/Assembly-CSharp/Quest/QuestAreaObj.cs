/*
 * Once play is called, scrolls a body object along the local x axis in an endless loop. It also
 * exposes the area object list, the per-frame speed and the wrap length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * クエスト汎用エリア
 */
public class QuestAreaObj : MonoBehaviour {
	[SerializeField]
	private	GameObject			body_		= null;
	private	float				speed_		= 0.15f;
	private	float				length_		= 20.0f;
	[SerializeField]
	private	List<GameObject>	area_list_	= new List<GameObject>();
	//====================================================
	public	List<GameObject>	area_list	{ get { return area_list_;	} }
	public	float				speed		{ get { return speed_;		} set { speed_	= value;	} }
	public	float				length		{ get { return length_;		} set { length_	= value;	} }
	//====================================================
	//コルーチン---------------------------
	private IEnumerator playCoroutine()
	{
		float	pos	= 0;
		while(true){
			pos	+= speed_;
			// Wraps by subtracting the length; with 0.15 and 20, a position of 20.1 becomes about
			// 0.1. y and z are set to 0 each frame.
			pos	= (pos > length_)? pos - length_ : pos;
			body_.transform.localPosition	= new Vector3(pos,0,0);
			// Advances once per frame, so the scroll rate follows the frame rate.
			yield return	null;
		}
	}
	//外部関数-----------------------------
	public void play()
	{
		// Each call starts another loop that also writes the position every frame.
		StartCoroutine(playCoroutine());
	}
}
