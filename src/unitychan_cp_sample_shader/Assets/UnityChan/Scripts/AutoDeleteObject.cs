/*
 * Destroys its GameObject once delete_time_ seconds of scaled time have built up since it began
 * updating.
 */
using UnityEngine;

public class AutoDeleteObject : MonoBehaviour 
{

	private float timer_         = 0.0f;
	public  float delete_time_   = 1.0f;

	void Update () 
	{
		timer_ += Time.deltaTime;
		if (delete_time_ <= timer_) 
		{
			// 時間経過により破棄する
			Destroy (gameObject);
		}
	}
}
