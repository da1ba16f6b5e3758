/*
 * Gives a new QuestCtrl this object's UISprite at Start, then forwards AddProgress to it.
 */
using UnityEngine;

public class ProgressCtrl : MonoBehaviour {

    private QuestCtrl quest;

    void Start ()
    {
        quest = new QuestCtrl();
        quest.InitProgressSprite(GetComponent<UISprite>());
    }
	
	void Update () 
    {
    }

    public void AddProgress()
    {

		quest.AddProgress ();
    }
}
