/*
 * Abstract base whose protected constructor limits creation to subclasses.
 */
namespace WebClient.Struct
{
	public abstract class ApiStructBase {

	    protected ApiStructBase() {

	    }

		public void update(){

		}
	}
}
