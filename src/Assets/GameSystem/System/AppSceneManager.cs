/*
 * Drives scene transitions: each request fades the screen out, and the fade's callback runs the
 * caller's callback, moves current into previous, stores the parameter and loads the scene by its
 * enum name. The loaded scene then calls StartScene to fade back in. A busy flag drops NextScene
 * calls while a fade-out runs, and a queued override sequence can redirect HomeMenu requests.
 * PushScene and PopScene carry the return target inside a PushSceneParameter passed as the scene
 * parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン遷移の管理
/// フェードアウトしてから SceneName のシーンを読み込み、シーン側が StartScene でフェードインする
/// </summary>
public class AppSceneManager : MonoBehaviour
{
	/// <summary>
	/// Seconds used for both the fade-out in ChangeScene and the fade-in in StartScene.
	/// </summary>
	private const float kFadeTime = 0.5f;

	private SceneName current_ = SceneName.Introduction;
	private SceneName previous_ = SceneName.Introduction;
	private object parameter_ = null;
	/// <summary>
	/// Set when a fade-out starts and cleared just before the scene loads; only NextScene checks
	/// it.
	/// </summary>
	private bool is_changing_ = false;
	/// <summary>
	/// Queue of scene and parameter pairs, consumed front first by NextScene.
	/// </summary>
	private List<KeyValuePair<SceneName, object>> override_sequence_ = new List<KeyValuePair<SceneName, object>>();

	/// <summary>
	/// 現在のシーン
	/// </summary>
	public SceneName current
	{
		get { return current_; }
	}

	/// <summary>
	/// 前のシーン
	/// </summary>
	public SceneName previous
	{
		get { return previous_; }
	}

	/// <summary>
	/// 次のシーンへ遷移する
	/// 遷移中は受け付けない
	/// </summary>
	public void NextScene( SceneName scene_name, Action callback = null, object param = null )
	{
		if( is_changing_ )
		{
			return;
		}

		// シーケンスが予約されていればホームへ戻る代わりに(または先頭と同じシーンへ)次のシーンへ進む
		if( override_sequence_.Count > 0 && ( scene_name == SceneName.HomeMenu || scene_name == override_sequence_[0].Key ) )
		{
			scene_name = override_sequence_[0].Key;
			param = override_sequence_[0].Value;
			override_sequence_.RemoveAt( 0 );
		}

		ChangeScene( scene_name, callback, param );
	}

	/// <summary>
	/// 遷移中でも、予約されたシーケンスを捨てて遷移する
	/// </summary>
	public void NextSceneEnforce( SceneName scene_name, Action callback = null, object param = null )
	{
		// Clearing first keeps the queue from redirecting later requests. is_changing_ is not
		// checked here, and the new FadeOut replaces any pending fade's completion callback, so
		// only this transition loads.
		override_sequence_.Clear();
		ChangeScene( scene_name, callback, param );
	}

	/// <summary>
	/// 今のシーンへ戻れるように遷移する
	/// </summary>
	public void PushScene( SceneName scene_name, Action callback = null, object param = null )
	{
		// A caller-supplied PushSceneParameter gets only its return scene overwritten. A non-null
		// parameter of another type passes on with no return info, so PopScene then falls back to
		// previous_.
		PushSceneParameter push_parameter = param as PushSceneParameter;
		if( push_parameter != null )
		{
			push_parameter.pop_scene_name_ = current_;
		}
		else if( param == null )
		{
			// Wraps the current scene and its parameter so PopScene can restore both.
			param = new PushSceneParameter( current_, parameter_ );
		}
		NextScene( scene_name, callback, param );
	}

	/// <summary>
	/// 遷移元のシーンへ戻る
	/// </summary>
	public void PopScene( Action callback = null )
	{
		// parameter_ is what the current scene was loaded with, so this finds the return target
		// recorded when this scene was pushed.
		PushSceneParameter push_parameter = GetParameter<PushSceneParameter>();
		if( push_parameter != null )
		{
			NextScene( push_parameter.pop_scene_name_, callback, push_parameter.pop_scene_parameter_ );
		}
		else
		{
			// Without push info, goes back to the scene loaded before this one, with no parameter.
			NextScene( previous_, callback );
		}
	}

	/// <summary>
	/// 戻り先があれば戻り、なければ指定のシーンへ遷移する
	/// </summary>
	public void PopOrNextScene( SceneName scene_name, Action callback = null, object param = null )
	{
		if( GetParameter<PushSceneParameter>() != null )
		{
			PopScene( callback );
		}
		else
		{
			NextScene( scene_name, callback, param );
		}
	}

	/// <summary>
	/// シーンの準備ができたらフェードインする
	/// </summary>
	public void StartScene( Action callback = null )
	{
		GameSystem.instance.fade_controller.FadeIn( kFadeTime, 0f, callback );
	}

	/// <summary>
	/// シーンに渡されたパラメータ
	/// </summary>
	public T GetParameter<T>()
	{
		// A type test rather than a cast: a missing or differently typed parameter gives
		// default(T), which is null for classes, instead of throwing.
		if( parameter_ is T )
		{
			return (T)parameter_;
		}
		return default(T);
	}

	/// <summary>
	/// パラメータが無いか
	/// </summary>
	public bool ParamCheck()
	{
		return parameter_ == null;
	}

	/// <summary>
	/// 次に遷移するシーンの並びを予約する
	/// </summary>
	public void SetOverrideSequence( List<KeyValuePair<SceneName, object>> sequence )
	{
		// Copies the list so later changes to the caller's list do not alter the queue.
		override_sequence_ = new List<KeyValuePair<SceneName, object>>( sequence );
	}

	private void ChangeScene( SceneName scene_name, Action callback, object param )
	{
		is_changing_ = true;
		// No state changes until the fade ends, so current and previous still report the old scene
		// during the fade-out.
		GameSystem.instance.fade_controller.FadeOut( kFadeTime, 1f, () =>
		{
			if( callback != null )
			{
				callback();
			}
			// The callback above has already run, so it still sees the old current scene.
			previous_ = current_;
			current_ = scene_name;
			parameter_ = param;
			is_changing_ = false;
			SceneManager.LoadScene( scene_name.ToString() );
		} );
	}
}
