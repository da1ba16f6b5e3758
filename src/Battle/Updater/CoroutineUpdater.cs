using System.Collections;
using System.Collections.Generic;

namespace Battle.Updater
{
	/// <summary>
	/// バトルのコルーチンを Update で渡された時間の流れで動かす
	/// </summary>
	public class CoroutineUpdater
	{
		private List<Coroutine> coroutines_ = new List<Coroutine>();

		/// <summary>
		/// 今 Update で進めている時間(CoroutineWait, DeltaTime が読む)
		/// </summary>
		public static float delta_time { get; private set; }

		/// <summary>
		/// コルーチンを登録する(Unity の StartCoroutine と同じく最初の yield まではすぐに動き、続きは次の Update から)
		/// </summary>
		public Coroutine StartCoroutine( IEnumerator enumerator )
		{
			Coroutine coroutine = new Coroutine( enumerator );
			coroutines_.Add( coroutine );
			coroutine.Update();
			return coroutine;
		}

		public void StopAllCoroutine()
		{
			foreach( Coroutine coroutine in coroutines_ )
			{
				coroutine.Stop();
			}
			coroutines_.Clear();
		}

		/// <summary>
		/// 登録されているコルーチンを1つずつ進める
		/// </summary>
		public void Update( float delta_time )
		{
			CoroutineUpdater.delta_time = delta_time;
			foreach( Coroutine coroutine in coroutines_.ToArray() )
			{
				coroutine.Update();
			}
			coroutines_.RemoveAll( coroutine => !coroutine.running );
		}
	}
}
