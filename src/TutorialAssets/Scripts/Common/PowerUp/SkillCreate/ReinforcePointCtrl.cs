/*
 * Shows a reinforce-point count as plain integer text on one label.
 */
using UnityEngine;
using Common;
using WebClient.Struct;

namespace PowerUp
{
	public class ReinforcePointCtrl : MonoBehaviour
	{
		[SerializeField] private UILabel _Num;
		
		public void SetParam(int reinforcePoint)
		{
			_Num.text = reinforcePoint.ToString();
		}
	}
}
