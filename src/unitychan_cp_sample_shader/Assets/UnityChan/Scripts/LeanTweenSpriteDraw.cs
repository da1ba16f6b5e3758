/*
 * While enabled, a coroutine hides every object in auto_object, then shows them one by one, each
 * after an equal share of draw_time_. It waits one more share and starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spriteを順番に表示していくアニメーションをさせるクラス
/// </summary>
public class LeanTweenSpriteDraw : MonoBehaviour {

    [SerializeField]
    private List<GameObject> auto_object;

	[SerializeField]
	private float draw_time_ = 1.0f;


	void OnEnable()
	{
		StartCoroutine (DrawSprite ());
	}

	IEnumerator DrawSprite()
	{
		// Example: draw_time_ 1 with four objects waits 0.25 s before each object, so one cycle
		// takes 1.25 s.
		var one_draw_wait = new WaitForSeconds (draw_time_ / auto_object.Count);
		for (;;) 
		{
			for( int i = 0 ; i < auto_object.Count ; ++i ) 
			{
				auto_object [i].SetActive (false);	
			}

			for( int i = 0 ; i < auto_object.Count ; ++i ) 
			{
				yield return one_draw_wait;
				auto_object [i].SetActive (true);
			}
			yield return one_draw_wait;
		}
	}
}
