/*
 * Base neuron: ID, Input, Output and Delta are plain settable values, while subclasses override
 * Type and choose a delta function in Init.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public abstract class Neuron : INeuron
	{
		protected Neuron()
		{
		}

		public int ID {get; set;}
		public virtual NeuronType Type {get { return NeuronType.None; }}
		public virtual float Input {get; set;}
		public virtual float Output {get; set;}
		public virtual float Delta {get; set;}
		public virtual IDeltaFunction DeltaFunction {get; set;}
		public virtual void Init(int id, params object[] parameters)
		{
			ID = id;
		}

		/// <summary>
		/// Needs DeltaFunction set. Hidden and Output neurons set it in Init; the other types leave
		/// it null.
		/// </summary>
		public virtual void CalculateDelta(IActivationFunction function, params object[] parameters)
		{
			Delta = DeltaFunction.Calculate(function, this, parameters);
		}

		public virtual void CalculateOutput(List<ISynapce> synapces)
		{
			for (int i = 0; i < synapces.Count; i++)
			{
				
			}
		}
	}
}
