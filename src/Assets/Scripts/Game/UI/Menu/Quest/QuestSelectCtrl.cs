/*
 * Wraps the shared QuestSelectParam.select_param. Init resets it, IsSelectState and SetSelectState
 * read and write its screen state, and SetCollider toggles a widget's collider and button
 * together.
 */
using UnityEngine;

public class QuestSelectCtrl {
	public void Init(){
		QuestSelectParam.InitParam();
	}

	public bool IsSelectState(int num){
		if(QuestSelectParam.select_param.state == num){
			return true;
		}
		return false;
	}

	public void SetSelectState(int state){
		QuestSelectParam.select_param.state = state;
	}

	public void SetCollider(UISprite sprite, bool flag){
		sprite.GetComponent<BoxCollider>().enabled = flag;
		sprite.GetComponent<UIButton>().enabled = flag;
	}
}
