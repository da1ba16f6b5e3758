/*
 * Exposes the shared "cancel" and "select" sound cues as parameterless methods.
 */
using UnityEngine;

public class SoundPlayCtrl : MonoBehaviour {

	public void CommonSelectSE()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
	}

	public void CommonBackSE()
	{
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );
	}
}
