/*
 * Gathers a gift-received window's parts behind one component. Talk loading, setup and playback
 * are forwarded to TalkWindowCtrl. The equipment, episode and level-up panels are exposed as
 * GameObjects so callers can show or hide them, and each matching Set method fills that panel's
 * labels. Talk calls must go in order: load, wait until is_load is true, Initialize, then play.
 */
using UnityEngine;

namespace Present
{
	public class PresentGetWindowCtrl : MonoBehaviour
	{
		[SerializeField] private NewEpsodeCtrl		_EpisodeCtrl	= null;
		[SerializeField] private NewEquipCtrl		_EquipCtrl		= null;
		[SerializeField] private TalkWindowCtrl		_TalkWindowCtrl	= null;
		[SerializeField] private DearLevelUpMgr		_LevelUpMgr		= null;

		// ロード
		public bool is_load { get { return _TalkWindowCtrl.is_load; } }

		// 再生
		public bool is_play { get { return _TalkWindowCtrl.is_play; } }

		// データ読み込み
		public void load(string filename)
		{
			// The filename is stored inside TalkWindowCtrl so the later Initialize call can find
			// the loaded data under the same name.
			_TalkWindowCtrl.Load(filename: filename);
		}

		// 読み込んだデータからページ数を戻り値としてあげるくん
		public int Initialize(string charaName, CharaController charaCtrl)
		{
			// The returned page count is message_data.param.Count from the data loaded by the last
			// load call.
			return _TalkWindowCtrl.Initialize(
				charaName: charaName,
				charaCtrl: charaCtrl);
		}

		// プレゼントのセリフの再生
		public void play(int in_messageCount)
		{
			_TalkWindowCtrl.play(
				in_messageCount: in_messageCount);
		}

		/// <summary>
		/// Callers toggle this panel's GameObject themselves; SetParam only changes its label.
		/// </summary>
		public GameObject NewEquip { get { return _EquipCtrl.gameObject; } }
		public void SetParam(string ItemName)
		{
			_EquipCtrl.SetParam(ItemName);
		}

		public GameObject NewEpisode { get { return _EpisodeCtrl.gameObject; } }
		public void SetEpisode(string fileName)
		{
			_EpisodeCtrl.SetParam(fileName);
		}

		public GameObject LevelUp { get { return _LevelUpMgr.gameObject; } }
		public void SetLevelUp(int charaId, int beforeLevel, int afterLevel)
		{
			_LevelUpMgr.SetParam(charaId, beforeLevel, afterLevel);
		}
	}
}
