/*
 * Holds the name being entered. It starts with a random default name, opens the touch keyboard on
 * tap while enabled, and accepts or clears the typed result based on the keyboard's checkSpace
 * test.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Tutorial{
public class TutorialInputNameWindow : MonoBehaviour 
{

	[SerializeField]	AppTouchScreenKeyboard keyboard_ = null;
	[SerializeField]	List<string>		   default_name_list_ =null;
	[SerializeField]	UILabel					name_=null;
	[SerializeField]	UILabel					lead_message_ = null;
	[SerializeField]	UIButton				ok_button_ = null;


    /// <summary>
    /// TutorialInputName sets this to false while its popup or request is pending, which blocks the
    /// keyboard from opening.
    /// </summary>
    public bool is_enable {set;get;}

    public string getName(){
		return this.name_.text;
	}

	public string getDefaultName(){
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // be picked; an empty list throws.
        int l_num = UnityEngine.Random.Range(0,default_name_list_.Count);
        return default_name_list_[l_num];
	}

	public void _pushNameSpace()
	{
        if (is_enable == false)
        {
            return;
        }

		this.lead_message_.gameObject.SetActive (false);

		var l_parameter_ = new AppTouchScreenKeyboardInfo();
		
		l_parameter_.type			  = TouchScreenKeyboardType.NamePhonePad;
		l_parameter_.delegate_result  = _delegateKeyboardResult;
		l_parameter_.message_max_     = 8;
		l_parameter_.init_message_	  = name_.text;
		l_parameter_.debug_message_	  = getName ();
		
		keyboard_.stertKeyboard(l_parameter_);
	}

	// Use this for initialization
	void Start () 
	{
        is_enable = true;
		ok_button_.isEnabled = true;
		lead_message_.gameObject.SetActive(true);
		this.name_.text = default_name_list_[UnityEngine.Random.Range(0,default_name_list_.Count)];
	}


	private void _delegateKeyboardResult(string in_result)
	{

        // When the check rejects the input, the label is cleared, the hint message comes back and
        // OK stays disabled until an accepted entry arrives.
        if (keyboard_.checkSpace(in_result) == true)
        {
                name_.text = in_result;
                ok_button_.isEnabled = true;
        }
        else
        {
            ok_button_.isEnabled = false;
            name_.text = string.Empty;
            lead_message_.gameObject.SetActive(true);
        }
	}
}
}
