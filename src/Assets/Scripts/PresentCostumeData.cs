// 衣装データ（仮）
public class PresentCostumeData {
	/// <summary>
	/// costumeId and the fields below hold only ints, strings and the skill array; DataLoad fills
	/// most of them for its sample entries.
	/// </summary>
	public int costumeId;
	public int cnt;
	public int characterId;
	public int costumeLevelupId;
	public string costumeName;
	public int rarity;
	public int addReforcePoint;
	public int favorite;
	public int lv;
	public int max_lv;
	public int endurance;
	public int agility;
	/// <summary>
	/// DataLoad never sets get, so it stays 0 in every entry it returns.
	/// </summary>
	public int get;
	/// <summary>
	/// The array is created with two slots, each null until assigned. DataLoad leaves them null.
	/// </summary>
	public SkillData[] skill_data = new SkillData[2];


	/// <summary>
	/// Holds one skill's name and sentence text.
	/// </summary>
	public class SkillData {
		public string name;
		public string sentence;
	}


	// 未取得衣装データ作成
	public PresentCostumeData[] DataLoad() {

		// 配列の確保
		PresentCostumeData[] data = new PresentCostumeData[15];

		// 未取得データの作成
		for(int i = 0; i < data.Length; ++i) {
			// DataLoad is an instance method, but it reads none of this object's fields and
			// returns a new array of 15 entries.
			data[i] = new PresentCostumeData();

			// Every entry starts at level 5 of 10 before its own fields are filled in below.
			data[i].lv = 5;
			data[i].max_lv = 10;
		}

		// 仮データ設定
		#region
		data[0].costumeId = 1;
		// In all 15 entries, costumeId is the index plus 1, and costumeLevelupId is 10000 plus
		// costumeId. cnt is 2, characterId is 1 and favorite is 1 throughout.
		data[0].cnt = 2;
		data[0].characterId = 1;
		data[0].costumeLevelupId = 10001;
		data[0].costumeName = "制服１";
		data[0].rarity = 0;
		// addReforcePoint rises by 1500 per entry, so index i gets 1500 × (i + 1). For example,
		// index 14 gives 22500.
		data[0].addReforcePoint = 1500;
		data[0].favorite = 1;
		// For indices 0 to 9, endurance and agility both equal 100 × (rarity + 1). For example,
		// rarity 2 gives 300.
		data[0].endurance = 100;
		data[0].agility = 100;

		data[1].costumeId = 2;
		data[1].cnt = 2;
		data[1].characterId = 1;
		data[1].costumeLevelupId = 10002;
		data[1].costumeName = "制服２";
		data[1].rarity = 1;
		data[1].addReforcePoint = 3000;
		data[1].favorite = 1;
		data[1].endurance = 200;
		data[1].agility = 200;

		data[2].costumeId = 3;
		data[2].cnt = 2;
		data[2].characterId = 1;
		data[2].costumeLevelupId = 10003;
		data[2].costumeName = "制服３";
		data[2].rarity = 2;
		data[2].addReforcePoint = 4500;
		data[2].favorite = 1;
		data[2].endurance = 300;
		data[2].agility = 300;

		data[3].costumeId = 4;
		data[3].cnt = 2;
		data[3].characterId = 1;
		data[3].costumeLevelupId = 10004;
		data[3].costumeName = "制服４";
		data[3].rarity = 3;
		data[3].addReforcePoint = 6000;
		data[3].favorite = 1;
		data[3].endurance = 400;
		data[3].agility = 400;

		data[4].costumeId = 5;
		data[4].cnt = 2;
		data[4].characterId = 1;
		data[4].costumeLevelupId = 10005;
		data[4].costumeName = "制服５";
		data[4].rarity = 4;
		data[4].addReforcePoint = 7500;
		data[4].favorite = 1;
		data[4].endurance = 500;
		data[4].agility = 500;

		data[5].costumeId = 6;
		data[5].cnt = 2;
		data[5].characterId = 1;
		data[5].costumeLevelupId = 10006;
		data[5].costumeName = "制服６";
		// Rarity restarts at 0 here, so indices 0 to 9 run through rarities 0 to 4 twice.
		data[5].rarity = 0;
		data[5].addReforcePoint = 9000;
		data[5].favorite = 1;
		data[5].endurance = 100;
		data[5].agility = 100;

		data[6].costumeId = 7;
		data[6].cnt = 2;
		data[6].characterId = 1;
		data[6].costumeLevelupId = 10007;
		data[6].costumeName = "制服７";
		data[6].rarity = 1;
		data[6].addReforcePoint = 10500;
		data[6].favorite = 1;
		data[6].endurance = 200;
		data[6].agility = 200;

		data[7].costumeId = 8;
		data[7].cnt = 2;
		data[7].characterId = 1;
		data[7].costumeLevelupId = 10008;
		data[7].costumeName = "制服８";
		data[7].rarity = 2;
		data[7].addReforcePoint = 12000;
		data[7].favorite = 1;
		data[7].endurance = 300;
		data[7].agility = 300;

		data[8].costumeId = 9;
		data[8].cnt = 2;
		data[8].characterId = 1;
		data[8].costumeLevelupId = 10009;
		data[8].costumeName = "制服９";
		data[8].rarity = 3;
		data[8].addReforcePoint = 13500;
		data[8].favorite = 1;
		data[8].endurance = 400;
		data[8].agility = 400;

		data[9].costumeId = 10;
		data[9].cnt = 2;
		data[9].characterId = 1;
		data[9].costumeLevelupId = 10010;
		data[9].costumeName = "制服１０";
		data[9].rarity = 4;
		data[9].addReforcePoint = 15000;
		data[9].favorite = 1;
		data[9].endurance = 500;
		data[9].agility = 500;

		data[10].costumeId = 11;
		data[10].cnt = 2;
		data[10].characterId = 1;
		data[10].costumeLevelupId = 10011;
		data[10].costumeName = "制服１１";
		// From index 10 on, the pattern breaks: rarities run 0, 0, 2, 3, 4, and endurance and
		// agility stay at 100 whatever the rarity.
		data[10].rarity = 0;
		data[10].addReforcePoint = 16500;
		data[10].favorite = 1;
		data[10].endurance = 100;
		data[10].agility = 100;

		data[11].costumeId = 12;
		data[11].cnt = 2;
		data[11].characterId = 1;
		data[11].costumeLevelupId = 10012;
		data[11].costumeName = "制服１２";
		data[11].rarity = 0;
		data[11].addReforcePoint = 18000;
		data[11].favorite = 1;
		data[11].endurance = 100;
		data[11].agility = 100;

		data[12].costumeId = 13;
		data[12].cnt = 2;
		data[12].characterId = 1;
		data[12].costumeLevelupId = 10013;
		data[12].costumeName = "制服１３";
		data[12].rarity = 2;
		data[12].addReforcePoint = 19500;
		data[12].favorite = 1;
		data[12].endurance = 100;
		data[12].agility = 100;

		data[13].costumeId = 14;
		data[13].cnt = 2;
		data[13].characterId = 1;
		data[13].costumeLevelupId = 10014;
		data[13].costumeName = "制服１４";
		data[13].rarity = 3;
		data[13].addReforcePoint = 21000;
		data[13].favorite = 1;
		data[13].endurance = 100;
		data[13].agility = 100;

		data[14].costumeId = 15;
		data[14].cnt = 2;
		data[14].characterId = 1;
		data[14].costumeLevelupId = 10015;
		data[14].costumeName = "制服１５";
		data[14].rarity = 4;
		data[14].addReforcePoint = 22500;
		data[14].favorite = 1;
		data[14].endurance = 100;
		// The last entry keeps 100 even at rarity 4, unlike index 4 and index 9, which have the
		// same rarity but get 500.
		data[14].agility = 100;
		#endregion

		// 呼び元に返す
		return data;
	}
}
