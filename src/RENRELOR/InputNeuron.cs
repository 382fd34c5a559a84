/*
 * A neuron whose Output reads back its Input, set from the first Init parameter, so assigning
 * Output changes nothing visible.
 */
namespace RENRELOR
{
	public class InputNeuron : Neuron
	{
		public InputNeuron()
		{
		}
		public override NeuronType Type {get { return NeuronType.Input; }}
		public override float Output {get { return Input; }}
		
		public override void Init(int id, params object[] parameters)
		{
			base.Init(id, parameters);
			Input = parameters.Get<float>(0);
		}
	}
}
