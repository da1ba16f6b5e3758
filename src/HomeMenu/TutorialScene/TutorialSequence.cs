/*
 * Builds the ordered scene transitions for the rest of the tutorial from a table of stages, given
 * the last saved step. Each stage's scenes are followed by a TutorialEnd entry carrying the step
 * to save. The list always ends with a Download entry.
 */
using System.Collections.Generic;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルで順に遷移するシーンの並びを作る
	/// 各段階の最後に TutorialEnd がその段階の完了をサーバーに保存する
	/// 並びの先頭は、ホームへ戻る遷移(または先頭と同じシーンへの遷移)で取り出される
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
			// チュートリアルのクエスト(クエストが TutorialAdventure へ進むと、その台本を先頭から受け取る)
			new KeyValuePair<SceneName, object>[] {
				new KeyValuePair<SceneName, object>( SceneName.Quest, null ),
				new KeyValuePair<SceneName, object>( SceneName.TutorialAdventure, "tutorial_002" ) },
			// 最初のバトル(主人公は入力した名前で出る)
			new KeyValuePair<SceneName, object>[] { new KeyValuePair<SceneName, object>( SceneName.TutorialBattle, 0 ) },
			// チュートリアルのホーム(パーティーへ案内され、編成の終わりに TutorialBattle へ進むと 2 戦目を受け取る)
			new KeyValuePair<SceneName, object>[] {
				new KeyValuePair<SceneName, object>( SceneName.HomeMenu, null ),
				new KeyValuePair<SceneName, object>( SceneName.TutorialBattle, 1 ) },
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
			// Starting at tutorial_step skips stages already saved, and a step at or past the
			// stage count yields only Download.
			for( int step = tutorial_step; step < kSteps.Length; step++ )
			{
				sequence.AddRange( kSteps[step] );
				// The final stage saves kLastStep instead of its index. For example, step 3 gives
				// TutorialBattle 0, TutorialEnd 3, HomeMenu, TutorialBattle 1, TutorialEnd 99,
				// Download.
				int save_step = ( step == kSteps.Length - 1 ) ? kLastStep : step;
				sequence.Add( new KeyValuePair<SceneName, object>( SceneName.TutorialEnd, save_step ) );
			}
			// チュートリアルの後は、残りのリソースをダウンロードしてからホームへ
			sequence.Add( new KeyValuePair<SceneName, object>( SceneName.Download, null ) );
			return sequence;
		}
	}
}
