/*
 * Supplies a fixed set of bond data: level 1, 200 bond points and 600 experience. It also gives
 * steps that reach levels 10, 14 and 19 at 200, 2400 and 11400 points.
 */
using UnityEngine;

public class PresentBondsData {
	
	public int _nowDearLevel;  //現在の絆レベル
	public int _userBondsPoint; //現在の絆ポイント
	public int _experiencePoint; //経験値
	public afterLvInfo[] _afterLvInfo; //キャラの絆レベル進化情報を格納

	//空の配列数指定のため、ほかクラスからインスタンス呼び出し&Voidから呼び出し
	public PresentBondsData DataLoad()
	{
		// DataLoad returns a new instance and leaves the one it is called on unchanged.
		PresentBondsData _MyClass = new PresentBondsData();
		_MyClass._nowDearLevel = 1;
		_MyClass._userBondsPoint = 200;
		_MyClass._experiencePoint = 600;
		_MyClass._afterLvInfo = new afterLvInfo[3];
		// Each element is created first, because a new array of a class type holds only nulls.
		for (int i = 0; i < _MyClass._afterLvInfo.Length; i++) {
			_MyClass._afterLvInfo[i] = new afterLvInfo();
		}
		_MyClass._afterLvInfo[0].afterDearLevel = 10;
		_MyClass._afterLvInfo[0].mustBondsPoint = 200;
		_MyClass._afterLvInfo[1].afterDearLevel = 14;
		_MyClass._afterLvInfo[1].mustBondsPoint = 2400;
		_MyClass._afterLvInfo[2].afterDearLevel = 19;
		_MyClass._afterLvInfo[2].mustBondsPoint = 11400;

		return _MyClass;
	}

	//絆レベル進化情報を格納するクラス
	public class afterLvInfo{
		public int afterDearLevel;
		public int mustBondsPoint;
	}
}
