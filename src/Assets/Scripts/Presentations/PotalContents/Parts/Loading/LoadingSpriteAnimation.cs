/*
 * Shows sprites one per tick and hides them all on the fourth tick, then repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingSpriteAnimation : MonoBehaviour {
	const int kMax = 4;

	[SerializeField]
	List<UISprite> sprites;

	[SerializeField]
	float time_ = 0.3f;

	float timer_ = 0.0f;
	int current_ = 0;
	
	// Use this for initialization
	void OnEnable () {
		timer_ = 0.0f;
		current_ = 0;
		UpdateText();
	}
	
	// Update is called once per frame
	void Update () {
		timer_ += Time.deltaTime;
		if(timer_ >= time_)
		{
			timer_ = 0.0f;
			UpdateText();
		}
	}

	void UpdateText()
	{
		// Steps 0 to 2 show sprites[0] to sprites[2], and step 3 hides every sprite, so the list
		// needs at least three entries.
		if(current_ == kMax-1) {
			for(int i = 0; i < sprites.Count; i++) {
				sprites[i].gameObject.SetActive(false);
			}

		}else {

			sprites[current_].gameObject.SetActive(true);
		}
		current_ = (current_ + 1) % kMax;
	}
}
