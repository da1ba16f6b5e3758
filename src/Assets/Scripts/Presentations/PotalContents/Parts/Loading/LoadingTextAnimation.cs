/*
 * Animates a "Loading" label with one to three dots and then none, advancing every time_ seconds.
 */
using UnityEngine;
using System.Text;

public class LoadingTextAnimation : MonoBehaviour {
	const int kMax = 4;

	[SerializeField]
	UILabel label_;

	[SerializeField]
	float time_ = 0.3f;

	StringBuilder string_builder_ = new StringBuilder();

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
		// The reused builder is emptied on each tick.
		string_builder_.Length = 0;
		string_builder_.Append("Loading");
		// Incremented before drawing, so the first frame after enabling shows one dot; the
		// sequence is 1, 2, 3, then 0 dots.
		current_ = (current_ + 1) % kMax;
		for(int i = 0; i < current_; i++) {
			string_builder_.Append(".");
		}

		label_.text = string_builder_.ToString();
	}
}
