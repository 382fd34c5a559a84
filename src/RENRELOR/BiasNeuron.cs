/*
 * A neuron whose Input and Output always read 1, so its outgoing weights act as constant offsets.
 */
using UnityEngine;

namespace RENRELOR
{
	public class BiasNeuron : Neuron
	{
		public BiasNeuron()
		{
		}
		public override NeuronType Type {get { return NeuronType.Bias; }}
		public override float Input {get { return 1f; }}
		public override float Output {get { return 1f; }}
	}
}
