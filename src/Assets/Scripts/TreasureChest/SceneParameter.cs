/*
 * Carries the event id handed to the treasure chest map scene.
 */
namespace TreasureChest {
	public class SceneParameter {

		public int event_id_;

		public SceneParameter( int event_id ) {
			event_id_ = event_id;
		}
	}
}
