/*
 * Parsed battle message row, plus enums that name the codes for a message's action and, for
 * continuous attacks, its value.
 */
using System;

[Serializable]
public class MasterBattleMessageData
{
	public int msgId;
	public string message;
	public int characterId;
	public int action;
	public int value;
	public string file;
	public float time;
	public int deleted;
	public string created;
	public string modified;

	public enum Action
	{
		kConfront = 1,              //対峙
		kContinuousAttack = 2,      //連続技
		kAvoid = 3                  //回避
	};

	public enum ContinuousAttack_Value
	{
		kFirst = 1,  //一発目
		kNotFirst = 2,  //二発目
	};
}
