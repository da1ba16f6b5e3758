/*
 * Updatable object contract: exposes its own linked list node and takes a time delta.
 */
using System.Collections.Generic;
using UnityEngine;

using Battle.Updater;

namespace Battle.Updater
{
	public interface ObjectInterface
	{
		LinkedListNode<ObjectInterface> updater_object_node
		{
			get;
		}

		void Update(float delta_time);
	}
}
