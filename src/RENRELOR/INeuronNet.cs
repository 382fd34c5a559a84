/*
 * Network contract with one parameterless Calculate step that returns nothing.
 */
namespace RENRELOR
{
	public interface INeuronNet
	{
		void Calculate ();
	}
}
