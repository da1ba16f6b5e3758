namespace Battle
{
	/// <summary>
	/// バトルサーバレスポンス
	/// </summary>
	public class ServerResponse
	{
		/// <summary>
		/// バトル情報
		/// </summary>
		public Definitions.BattleKind kind;

		/// <summary>
		/// 勝敗 1で勝ち 2で負け
		/// </summary>
		public int winning = 0;

		/// <summary>
		/// パーティ情報
		/// </summary>
		public Party[] parties = new Party[0];

		/// <summary>
		/// スキル発動情報
		/// </summary>
		public SkillEffect[] skills = new SkillEffect[0];

		/// <summary>
		/// 支援スキル発動情報
		/// </summary>
		public SupportEffect[] supports = new SupportEffect[0];

		/// <summary>
		/// 戦闘ログ
		/// </summary>
		public Log[] logs = new Log[0];

		/// <summary>
		/// 報酬
		/// </summary>
		public Item[] rewards = new Item[0];

		/// <summary>
		/// ユーザーデータ
		/// </summary>
		public UserData userData = new UserData();

		/// <summary>
		/// 解放エピソード
		/// </summary>
		public int[] episode = new int[0];

		/// <summary>
		/// 完了済みチュートリアルID
		/// </summary>
		public int tutorial = -1;

		/// <summary>
		/// パーティ情報
		/// </summary>
		public class Party
		{
			/// <summary>
			/// キャラクター
			/// </summary>
			public Character[] characters = new Character[0];

			/// <summary>
			/// サポートキャラクター
			/// </summary>
			public SupportCharacter[] supports = new SupportCharacter[0];
		}

		/// <summary>
		/// キャラクター情報
		/// </summary>
		public class Character
		{
			/// <summary>
			/// 位置
			/// </summary>
			public int index;

			/// <summary>
			/// キャラクターID
			/// </summary>
			public Definitions.CharacterID characterId;

			/// <summary>
			/// キャラクター名
			/// </summary>
			public string name;

			/// <summary>
			/// 武器ID
			/// </summary>
			public int weaponId = 0;

			/// <summary>
			/// コスチュームID
			/// </summary>
			public int costumeId = 0;

			/// <summary>
			/// 最大装甲値
			/// </summary>
			public int maxArmor;

			/// <summary>
			/// 装甲値
			/// </summary>
			public int armor;

			/// <summary>
			/// プラーナ
			/// </summary>
			public int prana;
		}

		/// <summary>
		/// サポートキャラクター情報
		/// </summary>
		public class SupportCharacter
		{
			/// <summary>
			/// 位置
			/// </summary>
			public int index;

			/// <summary>
			/// キャラクターID
			/// </summary>
			public Definitions.CharacterID characterId;
		}

		/// <summary>
		/// スキル発動情報
		/// </summary>
		public class SkillEffect
		{
			/// <summary>
			/// 発動キャラのポジション
			/// </summary>
			public int index;
			
			/// <summary>
			/// 変更先パラメータ
			/// </summary>
			public Definitions.SkillEffectParameterType effectParameter;

			/// <summary>
			/// 対象者
			/// </summary>
			public int target;

			/// <summary>
			/// 増減数
			/// </summary>
			public int value;
		}

		/// <summary>
		/// 支援スキル発動情報
		/// </summary>
		public class SupportEffect : SkillEffect
		{
			/// <summary>
			/// エフェクトメッセージ（支援スキルのみ）
			/// </summary>
			public string message;
		}

		/// <summary>
		/// ログ情報
		/// </summary>
		[JsonClassImporter("Importer")]
		public class Log
		{
			/// <summary>
			/// ログの種類
			/// </summary>
			public LogType logType;

			/// <summary>
			/// ログの種類を格納して返すインポーター
			/// </summary>
			/// <param name="json">ジェイソンデータ</param>
			/// <returns>ログデータ</returns>
			private static Log Importer(LitJson.JsonData json)
			{
				var type = (LogType)(int)json["logType"];
				Log log = null;

				//自身のタイプで処理する対象のクラスに情報を格納する
				switch (type)
				{
					case LogType.kAttack:
						log = JsonImporter.ToObject<AttackLog>(json);
						break;

					case LogType.kMiasmaDamage:
						log = JsonImporter.ToObject<MiasmaDamageLog>(json);
						break;
				}
				
				return log;
			}
		}

		/// <summary>
		/// 攻撃ログ情報
		/// </summary>
		public class AttackLog : Log
		{
			/// <summary>
			/// 対象者
			/// </summary>
			public int index;

			/// <summary>
			/// 対象が受け止めたか回避したか
			/// </summary>
			public Definitions.AttackTargetReaction reaction;

			/// <summary>
			/// 侵食回復量
			/// </summary>
			public int regenerate = 0;

			/// <summary>
			/// 攻撃者情報
			/// </summary>
			public Attacker[] attackers = new Attacker[0];

			/// <summary>
			/// 対象者スキル発動
			/// </summary>
			public SkillEffect[] skills = new SkillEffect[0];

			/// <summary>
			/// 対象者支援スキル発動
			/// </summary>
			public SupportEffect[] supports = new SupportEffect[0];

			public int turn = 0;

			/// <summary>
			/// 攻撃者情報
			/// </summary>
			public class Attacker
			{
				/// <summary>
				/// 攻撃者
				/// </summary>
				public int index;

				/// <summary>
				/// 対象が受け止めた場合に使う攻撃種別
				/// </summary>
				public Definitions.AttackType type;

				/// <summary>
				/// 攻撃者に付与されるプラーナ
				/// </summary>
				public int prana;

				/// <summary>
				/// 攻撃者の侵食
				/// </summary>
				public int miasma;

				/// <summary>
				/// ダメージ
				/// </summary>
				public int damage;

				/// <summary>
				/// 対象者に付与されるプラーナ
				/// </summary>
				public int targetPrana;

				/// <summary>
				/// 対象の侵食
				/// </summary>
				public int targetMiasma;
			}
		}

		/// <summary>
		/// 侵食ダメージログ情報
		/// </summary>
		public class MiasmaDamageLog : Log
		{
			/// <summary>
			/// 対象者
			/// </summary>
			public Character[] characters = new Character[0];

			/// <summary>
			/// 対象情報
			/// </summary>
			public class Character
			{
				/// <summary>
				/// 対象者
				/// </summary>
				public int index;

				/// <summary>
				/// ダメージ
				/// </summary>
				public int damage;
			}
		}

		/// <summary>
		/// ログの種類（自分で拡張可能）
		/// </summary>
		public enum LogType
		{
			/// <summary>
			/// 攻撃
			/// </summary>
			kAttack,

			/// <summary>
			/// 侵食ダメージ
			/// </summary>
			kMiasmaDamage,
		};

		/// <summary>
		/// 入手報酬情報
		/// </summary>
		public class Item
		{
			/// <summary>
			/// WebAPI参照元
			/// </summary>
			public int type;

			/// <summary>
			/// データ元id
			/// </summary>
			public int itemId;

			/// <summary>
			/// 所持数
			/// </summary>
			public int cnt;
		}

		/// <summary>
		/// ユーザーデータ情報
		/// </summary>
		public class UserData
		{
			/// <summary>
			/// 現在のBP
			/// </summary>
			public int bp = 0;

			/// <summary>
			/// BP総数
			/// </summary>
			public int bpMax = 0;

			/// <summary>
			/// BP回復時間
			/// </summary>
			public int bpRecoverTime = 0;

			/// <summary>
			/// 現在のレベル
			/// </summary>
			public int nowLv = 0;

			/// <summary>
			/// 昇格後のレベル
			/// </summary>
			public int newLv = 0;

			/// <summary>
			/// 取得した経験値
			/// </summary>
			public int addExp = 0;
		}
	}
}
