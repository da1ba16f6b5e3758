/*
 * Gives a new QuestCtrl this object's UISprite at Start, then forwards AddExp to it.
 */
using UnityEngine;

public class ExpCtrl : MonoBehaviour {

	private QuestCtrl quest;

	void Start () 
    {
        quest = new QuestCtrl();
        quest.InitExpGaugeSprite(GetComponent<UISprite>());
    }
	
    void Update ()
    {

	}

	public void AddExp(){

		quest.AddExp ();
	}
}
