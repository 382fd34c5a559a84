/*
 * Weighted link between two neurons, identified by input and output neuron ids.
 */
using System.Runtime.CompilerServices;

namespace RENRELOR
{
	public interface ISynapce 
	{
		int InID { get; }

		int OutID { get; }

		float Weight { get; }
	}
}
