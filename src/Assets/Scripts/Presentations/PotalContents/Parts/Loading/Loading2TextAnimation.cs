/*
 * Cycles a loading label through growing prefixes of anim_text_, advancing every time_ seconds.
 */
using UnityEngine;

public class Loading2TextAnimation : MonoBehaviour {
	[SerializeField]
	UILabel label_;

	[SerializeField]
	string text_ = "Now Loading{0}";

	[SerializeField]
	string anim_text_ = "...";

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
			// The timer is reset rather than reduced, so any overshoot is dropped.
			timer_ = 0.0f;
			UpdateText();
		}
	}

	void UpdateText()
	{
		current_ += 1;
		int anim_text_length = anim_text_.Length;
		// With "..." the count runs 1, 2, 3 and then wraps to 0, giving "Now Loading." through
		// "Now Loading..." and then no dots.
		if(current_ > anim_text_length)
		{
			current_ = 0;
		}

		label_.text = string.Format(text_, anim_text_.Substring(0, current_));
	}
}
