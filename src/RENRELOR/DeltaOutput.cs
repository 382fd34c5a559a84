/*
 * Gives an output neuron's delta: ideal minus actual, both read from the first two parameters,
 * times the activation derivative at the neuron's output.
 */
namespace RENRELOR
{
	public class DeltaOutput : IDeltaFunction
	{
		public DeltaOutput()
		{
		}

		public float Calculate(IActivationFunction function, INeuron neuron, params object[] parameters)
		{
			float ideal = parameters.Get<float>(0);
			float value = parameters.Get<float>(1);
			return (ideal - value) * function.Derivative(neuron.Output);
		}
	}
}
