using System.Collections.Generic;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルで順に遷移するシーンの並びを作る
	/// 各段階の最後に TutorialEnd がその段階の完了をサーバーに保存する
	/// </summary>
	public class TutorialSequence
	{
		// 保存すると完了になるステップ(TutorialEnd は受け取った値 + 1 を保存する)
		private const int kLastStep = 99;

		// 段階ごとのシーンとパラメータ
		private static readonly KeyValuePair<SceneName, object>[][] kSteps = {
			// 導入のアドベンチャー
			new KeyValuePair<SceneName, object>[] { new KeyValuePair<SceneName, object>( SceneName.TutorialAdventure, "tutorial_001" ) },
			// 名前入力
			new KeyValuePair<SceneName, object>[] { new KeyValuePair<SceneName, object>( SceneName.TutorialInputName, null ) },
			// 最初のバトル
			new KeyValuePair<SceneName, object>[] { new KeyValuePair<SceneName, object>( SceneName.TutorialBattle, 0 ) },
			// バトル後のアドベンチャー
			new KeyValuePair<SceneName, object>[] { new KeyValuePair<SceneName, object>( SceneName.TutorialAdventure, "tutorial_002" ) },
		};

		public TutorialSequence()
		{
		}

		/// <summary>
		/// tutorial_step(保存済みのステップ)から後のシーンの並び
		/// </summary>
		public List<KeyValuePair<SceneName, object>> CreateTutorialSequence( int tutorial_step )
		{
			List<KeyValuePair<SceneName, object>> sequence = new List<KeyValuePair<SceneName, object>>();
			for( int step = tutorial_step; step < kSteps.Length; step++ )
			{
				sequence.AddRange( kSteps[step] );
				int save_step = ( step == kSteps.Length - 1 ) ? kLastStep : step;
				sequence.Add( new KeyValuePair<SceneName, object>( SceneName.TutorialEnd, save_step ) );
			}
			return sequence;
		}
	}
}
