/*
 * Declares an empty public class with no fields or methods.
 */
namespace BaseEngine
{
	public class RemoteControl
	{
		
	}
}
