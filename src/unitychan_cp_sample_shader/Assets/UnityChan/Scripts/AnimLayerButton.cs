/*
 * Button for one animator layer that owns one state button per state, all placed under a UITable.
 * Clicking it toggles those state buttons on or off, re-lays out the table and tells the scene to
 * reset its scroll. Init must run before any click, since it stores the table and scene and
 * registers Push by name as the click handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimLayerButton : MonoBehaviour 
{
    [SerializeField]
    private UILabel text_ = null;

    [SerializeField]
    private UIButton button_ = null;

    [SerializeField]
    private AnimStateButton state_button_prefab_ = null;
    
    private UITable table_ = null;
    private CharacterViewScene target_ = null;
    private List<AnimStateButton> state_button_list_ = new List<AnimStateButton>();
    /// <summary>
    /// Starts false, so the first Push passes true to every state button.
    /// </summary>
    private bool state_on_ = false;

    public void Init(CharacterViewScene.AnimTestInfo anim_info, UITable table, CharacterViewScene target)
    {
        table_ = table;
        target_ = target;
        text_.text = anim_info.layer_;

        foreach (string state in anim_info.states_)
        {
            AnimStateButton state_button = Instantiate(state_button_prefab_);
            state_button.transform.SetParent(table.transform, false);
            state_button.Init(state, target);

            state_button_list_.Add(state_button);
        }

        EventDelegate event_delegate = new EventDelegate(this, "Push");
        button_.onClick.Add(event_delegate);
    }

    public void Push()
    {
        state_on_ = !state_on_;

        foreach (var state_button in state_button_list_)
        {
            state_button.SetActive(state_on_);
        }

        table_.Reposition();
        target_.ResetScroll();
    }
}
