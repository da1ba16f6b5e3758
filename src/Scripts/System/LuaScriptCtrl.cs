/*
 * Runs enumerators as Unity coroutines and keeps a list of the ones in progress. Each entry is
 * wrapped so that, after its enumerator ends and one more frame passes, its callback can run and
 * the entry removes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class LuaScriptCtrl : MonoBehaviour
	{
		[Serializable]
		public class CommandData
		{
			public IEnumerator	play_;
			public IEnumerator enumerator_;
			public Action		callback_;
			public bool			is_call_ = true;
		}
		public List<CommandData> command_list_ = new List<CommandData>();

		public int SetLuaCoroutine(IEnumerator in_enumerator, Action in_callback, bool in_is_call)
		{
			// The returned number is the list position this entry got when it was added.
			int ret = command_list_.Count;

			CommandData c = new CommandData();
			c.enumerator_ = in_enumerator;
			c.callback_ = in_callback;
			c.is_call_ = in_is_call;

			c.play_ = LuaCoroutine(c);
			command_list_.Add(c);
			StartCoroutine(c.play_);

			return ret;// Coroutineの管理用
		}

		public IEnumerator LuaCoroutine(CommandData in_command)
		{
			yield return StartCoroutine(in_command.enumerator_);
			// Waits one extra frame after the wrapped enumerator finishes, before the callback
			// runs.
			yield return null;

			if(in_command.is_call_ && in_command.callback_ != null)
			{
				in_command.callback_();
			}

			command_list_.Remove(in_command);
		}
}
