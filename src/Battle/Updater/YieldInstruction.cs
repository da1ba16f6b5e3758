namespace Battle.Updater
{
	/// <summary>
	/// CoroutineUpdater のコルーチンが yield return で待つもの
	/// MoveNext が true を返す間、コルーチンは先に進まない
	/// </summary>
	public abstract class YieldInstruction
	{
		public abstract bool MoveNext();
	}
}
