/*
 * Gives a new QuestCtrl this object's UISprite at Start, then forwards MinusAp to it.
 */
using UnityEngine;

public class ApCtrl : MonoBehaviour {

	private QuestCtrl quest;

    void Start ()
    {
        quest = new QuestCtrl();
        quest.InitApGaugeSprite(GetComponent<UISprite>());
    }
	
	void Update () {

	}

	public void MinusAp(){

		quest.MinusAp ();
	}

}
