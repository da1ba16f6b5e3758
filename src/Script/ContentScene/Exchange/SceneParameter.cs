/*
 * This is a scene push parameter that carries one event id, set through the constructor.
 */
using Common;

namespace Exchange
{
	public class SceneParameter : PushSceneParameter
	{
		public int event_id_;

		public SceneParameter(int event_id)
		{
			this.event_id_ = event_id;
		}
	}
}
