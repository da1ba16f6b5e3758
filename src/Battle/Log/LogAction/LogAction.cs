/*
 * Battle log action contract: configured by Set with a log entry, run as a coroutine, disposable.
 */
using System.Collections;


namespace Battle.LogAction
{

public interface LogAction : System.IDisposable
{
	void Set(BattleSystem system, ServerResponse.Log log);
	IEnumerator ActionCoroutine(Battle.Updater.CoroutineUpdater updater);
}

}
