/*
 * Gives a hidden neuron's delta: the activation derivative at its output times the first
 * parameter, read as a float.
 */
namespace RENRELOR
{
	public class DeltaHidden : IDeltaFunction
	{
		public DeltaHidden()
		{
		}

		public float Calculate(IActivationFunction function, INeuron neuron, params object[] parameters)
		{
			return function.Derivative(neuron.Output) * parameters.Get<float>(0);
		}
	}
}
