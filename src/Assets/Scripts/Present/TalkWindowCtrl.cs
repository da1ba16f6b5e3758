/*
 * Loads a message file, then prepares playback parameters with a single speaking character, then
 * plays a given message count. Load, Initialize and play share state through fields, so they must
 * run in that order. Initialize must also wait until the loader reports is_load.
 */
using UnityEngine;
using Adventure;
using System.Collections.Generic;

namespace Present
{
	public class TalkWindowCtrl : MonoBehaviour
	{
		[SerializeField] private MessageDataLoader _Loader = null;
		[SerializeField] private MessagePlayer _Player = null;

		/// <summary>
		/// Set by Load so that Initialize can ask the loader for the same file's MessageData.
		/// </summary>
		private string l_filename = null;
		private MessageData message_data;
		private MessagePlayer.Parameter player_param;

		// ロード
		public bool is_load { get { return _Loader.is_load; } }

		// 再生
		public bool is_play { get { return _Player.is_play; } }

		public void Load(string filename)
		{
			l_filename = filename;
			_Loader.load(
				bundle_filename: string.Empty,
				filename: filename);
		}

		public int Initialize(string charaName, CharaController charaCtrl)
		{
			// The data is fetched by the name remembered in Load, so Initialize must follow a
			// completed Load.
			message_data = _Loader.GetMessageData(l_filename);
			player_param = new MessagePlayer.Parameter();
			player_param.auto_wait_time_ = 0.5f;
			player_param.is_auto_mode_ = false;
			player_param.is_screen_skip_ = true;
			// A fresh dictionary is made on each call, so only the character passed in this time
			// is registered. This also means Add cannot hit a duplicate key.
			player_param.character_list_ = new Dictionary<string, CharaController>();

			player_param.character_list_.Add(charaName, charaCtrl);
			return message_data.param.Count;
		}
		
		public void play(int in_messageCount)
		{
			// Plays with the data and parameters Initialize last stored.
			_Player.Play(
				in_message_data: message_data,
				in_messageCount: in_messageCount,
				in_parameter: player_param);
		}
	}
}
