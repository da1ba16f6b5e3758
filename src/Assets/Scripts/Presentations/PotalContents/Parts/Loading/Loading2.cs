/*
 * Shows a randomly chosen tip text and icon each time the object is enabled.
 */
using UnityEngine;

public class Loading2 : MonoBehaviour {

	[Multiline]
	[SerializeField]
	string[] texts_;

	[SerializeField]
	string[] icon_sirpte_names_;
	
	[SerializeField]
	UILabel body_;

	[SerializeField]
	UISprite icon_;

	public void SetRandom()
	{
		if(texts_.Length > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so any index from 0 to
			// Length-1 can come out.
			body_.text = texts_[Random.Range(0, texts_.Length)];
		}

		// An empty list leaves the current icon in place.
		if(icon_sirpte_names_.Length > 0)
		{
			icon_.spriteName = icon_sirpte_names_[Random.Range(0, icon_sirpte_names_.Length)];
			icon_.MakePixelPerfect();
		}
	}

	void OnEnable () {
		SetRandom();
	}
}
