/*
 * Creates the neuron subclass for a type and runs its Init with the given id and data.
 */
namespace RENRELOR
{
	public class NeuronFactory
	{
		public NeuronFactory()
		{
		}

		public INeuron Create(NeuronType type, int id, params object[] initialData)
		{
			INeuron neuron = null;
			switch (type)
			{
				case NeuronType.Input:
					neuron = new InputNeuron();
					break;
				case NeuronType.Hidden:
					neuron = new HiddenNeuron();
					break;
				case NeuronType.Output:
					neuron = new OutputNeuron();
					break;
				case NeuronType.Bias:
					neuron = new BiasNeuron();
					break;
			}
			// Any other type, such as None, leaves neuron null, and this call throws.
			neuron.Init(id, initialData);
			return neuron;
		}
	}
}
