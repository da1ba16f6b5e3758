/*
 * Hands this object's UILabel to a new QuestCtrl once, at Start.
 */
using UnityEngine;

public class LevelCtrl : MonoBehaviour {

    private QuestCtrl quest;

	void Start () 
	{
        quest = new QuestCtrl();
        quest.InitLevelLabel(GetComponent<UILabel>());
    }
	
	void Update () 
	{
	}
}
