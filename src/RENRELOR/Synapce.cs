/*
 * A weighted link from neuron InID to neuron OutID; NeuronNet groups these links by InID.
 */
namespace RENRELOR
{
	public class Synapce : ISynapce
	{
		public Synapce(int inID, int outID, float weight)
		{
			InID = inID;
			OutID = outID;
			Weight = weight;
		}

		public int InID {get; set;}
		public int OutID {get; set;}
		public float Weight {get; set;}
	}
}
