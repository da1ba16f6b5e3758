using UnityEngine;
using Battle;
/*
 * UIDragObjectのコードを参考にしています。
 * テンプレートで使いやすいように改変をしています。
 * 
 * Object Poolでデータオブジェクトを管理するする部分
 * Remove処理を行った後は、再度Initをする必要があります。
 * 一つのモデルで再度Initする必要がなくなるまではブレストしていいです。
 * */

// Object Pool用のデータ
public interface PoolObjectInterface<T> where T : class, PoolObjectInterface<T>
{
	// データ参照を持つ
	PoolObjectData<T> pool_object_data
	{
		get;
	}
	
	// 開放処理。
	// SpawnやDespawn中にやる必要があるなら、どちらかに追記が必要です
	void Despawn();
}
