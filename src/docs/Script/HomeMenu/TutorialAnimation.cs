/*
 * Bobs the arrow object endlessly between its starting local Y and -150, each swing taking 0.5
 * seconds.
 */
using UnityEngine;

public class TutorialAnimation : MonoBehaviour {
	[SerializeField]
	private GameObject arrow;
	
	// Use this for initialization
	void Start () {

		LeanTween.moveLocalY( arrow, -150, 0.5f ).setLoopPingPong();
	}
}
