/*
 * Quest menu popup. open spawns three pooled items into the grid, fades and scales in, and wires
 * the back button to close only when the scale-in finishes. close reverses the tweens, despawns
 * the items at once, and clears the back button's handlers when the scale-out finishes. Start
 * builds the pool and caches the button, so open must come after Start.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class QuestMenuWindow : MonoBehaviour {
	[SerializeField] private GameObject item_ = default(GameObject);
	[SerializeField] private UIGrid grid_ = default(UIGrid);
	[SerializeField] private Transform conteiner_ = default(Transform);
	[SerializeField] private TweenAlpha fade_ = default(TweenAlpha);
	[SerializeField] private LeanTweenScale window_tween_scale_ = default (LeanTweenScale);
	[SerializeField] private LeanTweenMoveLocal back_button_ = default(LeanTweenMoveLocal);
	private UIButton back_button_event_ = null;
	private SpawnPool spawn_pool_ = default(SpawnPool);
	private List<EventDelegate> event_list_ = new List<EventDelegate> ();
	private EventDelegate event_ = new EventDelegate ();

	public void createItem(){
		for (int i = 0; i < 3; i++) {
			var l_item = spawn_pool_.Spawn (item_.transform);
			grid_.AddChild(l_item);
			l_item.localScale = Vector3.one;
			if(!l_item.GetComponent<BoxCollider>()){
				l_item.gameObject.AddComponent<BoxCollider>();
			}
		}
	}

	public void deleteItem(){
		spawn_pool_.DespawnAll ();
	}

	public void open(){
		createItem ();
		fade_.PlayForward ();
		window_tween_scale_.play (_openFinish);
		back_button_.play (null);
	}
	
	public void close(){
		fade_.PlayReverse ();
		window_tween_scale_.reversePlay (_closeFinish);
		back_button_.reversePlay (null);
		deleteItem ();
	}

	void _openFinish(){
		Debug.Log (" Open Finish!! ");
		event_.target = this;
		event_.methodName = "close";
		event_list_.Add (event_);
		// onClick is set to event_list_ itself, so clearing either in _closeFinish empties the
		// same list.
		back_button_event_.onClick = event_list_;
	}

	void _closeFinish(){
		Debug.Log (" Close Finish!! ");
		event_list_.Clear ();
		back_button_event_.onClick.Clear();
	}

	void Start () {
		spawn_pool_ = PoolManager.Pools.Create(item_.name);
		spawn_pool_.CreatePrefabPool(new PrefabPool(conteiner_));
		back_button_event_ = back_button_.GetComponent<UIButton>();
	}
}
