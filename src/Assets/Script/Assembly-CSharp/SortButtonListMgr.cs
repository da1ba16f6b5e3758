/*
 * Shows or hides every sort button object in the inspector list together with one flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortButtonListMgr : MonoBehaviour
{
    [SerializeField] private List<GameObject>  _Button;


    public void AllButtonEnable( bool flag )
    {
    	foreach( var data in this._Button )
    	{
    		data.SetActive( flag );
    	}
    }

}
