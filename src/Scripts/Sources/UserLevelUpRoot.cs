/*
 * Plays the level-up effect and then shows UserLevelUpWindow. Show creates an effect instance
 * under the camera root and plays all its particle systems. After 0.8 seconds it plays the
 * level-up sound, opens the window and starts DestroyEffect. DestroyEffect waits until the common
 * popup reports open, then 0.2 seconds more, before hiding the camera root and destroying the
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザーレベルアップ管理
/// </summary>
public class UserLevelUpRoot : MonoBehaviour
{
	/// <summary>
	/// Callers use this to set the window's ok_event_callback before Show.
	/// </summary>
	public UserLevelUpWindow GetUserLevelUpWindow
	{
		get
		{
			return _LevelUpWindow;
		}
	}

	[SerializeField]
	private UserLevelUpWindow _LevelUpWindow;
	[SerializeField]
	private Transform _LevelUpEffect;
	private Transform effect_object_;
	private List<ParticleSystem> p_sys_list_ = new List<ParticleSystem>();

	[SerializeField]
	private Transform _CameraRoot;


	/// <summary>
	/// 表示
	/// </summary>
	public void Show( int bf_lv, int af_lv )
	{
		CreateEffect();
		PlayEffect();

		// とりあえず、時間でここを抜ける
		StartCoroutine( Waiter( () =>
		{
			// SE
			GameSystem.instance.cri_manager.PlaySE("common_se", "levelup", null, false, 0);

			StartCoroutine( DestroyEffect() );

			_LevelUpWindow.Show(bf_lv, af_lv);
		} ) );
	}

	/// <summary>
	/// エフェクト生成
	/// </summary>
	private void CreateEffect()
	{
		// エフェクトをインスタンスを生成して、コンテンツと同じ階層から追加
		effect_object_ = Instantiate<Transform>( _LevelUpEffect );
		// Scale and position are set after parenting, so they are local to the camera root,
		// placing the effect at z 1114.
		effect_object_.SetParent( _CameraRoot );
		effect_object_.localScale = Vector3.one;
		effect_object_.localPosition = new Vector3( 0, 0, 1114 );
		// Kept inactive with its particles stopped until PlayEffect enables the camera root and
		// plays them.
		effect_object_.gameObject.SetActive( false );

		// エフェクト全体のParticleSystemを取得
		p_sys_list_.AddRange( effect_object_.GetComponentsInChildren<ParticleSystem>() );
		p_sys_list_.ForEach( c => c.Stop() );
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	private void PlayEffect()
	{
		_CameraRoot.gameObject.SetActive( true );

		// エフェクト再生
		effect_object_.gameObject.SetActive( true );
		p_sys_list_.ForEach( c => c.Play() );

	}

	/// <summary>
	/// エフェクト消し
	/// </summary>
	private void ReleaseEffect()
	{
		_CameraRoot.gameObject.SetActive( false );

		// エフェクト停止&リストを空にする
		p_sys_list_.ForEach( c => c.Stop() );
		// Emptied because CreateEffect appends, so the next level-up collects only its own
		// particle systems.
		p_sys_list_.Clear();
		// エフェクト消し
		GameObject.Destroy( effect_object_.gameObject );
	}

	/// <summary>
	/// ウィンドウが表示されるのを待ち
	/// 出来たらエフェクト削除
	/// </summary>
	private IEnumerator DestroyEffect()
	{
		// ポップアップが上がるまで待つ
		yield return new WaitWhile( () => { return !GameSystem.instance.common_popup_window.IsOpen; } );

		yield return new WaitForSeconds( 0.2f );

		// エフェクトを止める
		ReleaseEffect();
	}

	private IEnumerator Waiter( Action end_ev )
	{
		yield return new WaitForSeconds( 0.8f );

		end_ev();
	}
}
