/*
 * A neuron typed Output whose Init installs DeltaOutput, so its delta compares an ideal value with
 * an actual one.
 */
using UnityEngine;

namespace RENRELOR
{
	public class OutputNeuron : Neuron
	{
		public OutputNeuron()
		{
		}
		public override NeuronType Type {get { return NeuronType.Output; }}
		
		public override void Init(int id, params object[] parameters)
		{
			base.Init(id, parameters);
			DeltaFunction = new DeltaOutput();
		}
	}
}
