/*
 * Error measure that takes one ideal value and an array of results and returns a float.
 */
namespace RENRELOR
{
	public interface INeuronError 
	{
		float Calculate (float ideal,float[] result);
	}
}
