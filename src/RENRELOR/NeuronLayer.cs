/*
 * Holds a layer's type and the IDs of its neurons; Neurons stays null until the first AddNeuron
 * creates it.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public class NeuronLayer : INeuronLayer
	{
		public NeuronLayer(NeuronType type)
		{
			Type = type;
		}

		public NeuronType Type {get; set;}

		public List<int> Neurons {get; set;}

		public void AddNeuron(int id)
		{
			if(Neurons == null)
			{
				Neurons = new List<int>();
			}
			Neurons.Add(id);
		}
	}
}
