/*
 * Neural network node with settable input, output and delta values. CalculateOutput is given the
 * synapses to read, and CalculateDelta is given an activation function.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface INeuron 
	{
		 int ID { get; }

		 NeuronType Type { get; }

		 float Input { get; set; }

		 float Output { get; set; }

		 float Delta { get; set; }

		 IDeltaFunction DeltaFunction { get; set; }

		 /// <summary>
		 /// Init takes the id plus untyped variadic parameters that the implementation reads.
		 /// </summary>
		 void Init (int id,params object[] parameters);

		 void CalculateOutput(List<ISynapce> synapces);

		 void CalculateDelta (IActivationFunction function,params object[] parameters);
	}
}
