/*
 * Scene component that creates the GameSystem singleton on Awake, then destroys itself.
 */
using UnityEngine;

/// <summary>
/// ゲームの初期化
/// </summary>
public class GameSystemInitializer : MonoBehaviour {

    void Awake()
	{
        GameSystem.Initialize();

		Destroy( gameObject );
	}
}
