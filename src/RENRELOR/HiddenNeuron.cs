/*
 * A neuron typed Hidden whose Init also installs DeltaHidden, which CalculateDelta then uses.
 */
namespace RENRELOR
{
	public class HiddenNeuron : Neuron
	{
		public HiddenNeuron()
		{
		}
		public override NeuronType Type {get { return NeuronType.Hidden; }}
		
		public override void Init(int id, params object[] parameters)
		{
			base.Init(id, parameters);
			DeltaFunction = new DeltaHidden();
		}
	}
}
