/*
 * Layer of a single NeuronType that stores its neurons as integer ids, not as references.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface INeuronLayer 
	{
		NeuronType Type { get; }
		List<int> Neurons { get; }

		void AddNeuron (int id);
	}
}
