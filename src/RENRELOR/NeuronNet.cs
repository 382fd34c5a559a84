/*
 * A Unity component that builds a fixed net of five neurons and six weighted synapses, runs one
 * forward pass at Start, and logs every output plus the error against an ideal of 1. Neurons are
 * kept by ID and grouped into layers by type, and synapses are grouped by source ID. Calculate
 * walks the Input, Hidden and Output layers in that order, pushing each output along outgoing
 * synapses into the targets' Input. Sigmoid activation and MSE error are fixed in Init.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class NeuronNet : MonoBehaviour, INeuronNet
	{
		private IActivationFunction activationFunction;
		private INeuronError error;

		private Dictionary<int, List<ISynapce>> synapces;
		private NeuronFactory factoryNeurons;
		private Dictionary<int, INeuron> neurons;
		private Dictionary<NeuronType, INeuronLayer> neuronLayers;

		/// <summary>
		/// Stops a second Init from adding every synapse again, which would double each weighted
		/// sum.
		/// </summary>
		private bool inited = false;

		/// <summary>
		/// Grows by one output per Calculate call, so the logged error covers all runs so far.
		/// </summary>
		private List<float> results;

		private void Start()
		{
			Calculate();
		}

		private void Init()
		{
			if(inited) return;
			inited = true;
			InitNeurons();
			InitSynapces();

			activationFunction = new Sigmoid();

			error = new MSE();
		}

		private void InitNeurons()
		{
			factoryNeurons = new NeuronFactory();
			AddNeuron(factoryNeurons.Create(NeuronType.Input, 0, 1f));
			AddNeuron(factoryNeurons.Create(NeuronType.Input, 1, 0f));
			AddNeuron(factoryNeurons.Create(NeuronType.Hidden, 2));
			AddNeuron(factoryNeurons.Create(NeuronType.Hidden, 3));
			AddNeuron(factoryNeurons.Create(NeuronType.Output, 4));
		}

		private void AddNeuron(INeuron neuron, NeuronType layerType = NeuronType.None)
		{
			AddToDictionary(neuron);
			AddToLayer(neuron, layerType);
		}

		private void AddToLayer(INeuron neuron, NeuronType layerType)
		{
			if(layerType == NeuronType.None)
			{
				layerType = neuron.Type;
			}
			if(neuronLayers == null)
			{
				neuronLayers = new Dictionary<NeuronType, INeuronLayer>();
			}
			INeuronLayer layer = null;
			if(!neuronLayers.TryGetValue(layerType, out layer))
			{
				layer = new NeuronLayer(layerType);
				neuronLayers.Add(layerType, layer);
			}
			layer.AddNeuron(neuron.ID);
		}

		private void AddToDictionary(INeuron neuron)
		{
			if(neurons == null)
			{
				neurons = new Dictionary<int, INeuron>();
			}
			// Skips only the dictionary entry; AddNeuron still calls AddToLayer for the same
			// neuron.
			if(neurons.ContainsKey(neuron.ID))
			{
				Debug.LogError($"Net already containd neuron with id: {neuron.ID}", this);
				return;
			}

			neurons.Add(neuron.ID, neuron);
		}

		private void InitSynapces()
		{
			AddSynapce(new Synapce(0, 2, 0.45f));
			AddSynapce(new Synapce(0, 3, 0.78f));
			AddSynapce(new Synapce(1, 2, 0.12f));
			AddSynapce(new Synapce(1, 3, 0.13f));
			AddSynapce(new Synapce(2, 4, 1.5f));
			AddSynapce(new Synapce(3, 4, -2.3f));
		}

		private void AddSynapce(ISynapce synapce)
		{
			if(synapces == null)
			{
				synapces = new Dictionary<int, List<ISynapce>>();
			}
			List<ISynapce> list = null;
			if(!synapces.TryGetValue(synapce.InID, out list))
			{
				list = new List<ISynapce>();
				synapces.Add(synapce.InID, list);
			}
			list.Add(synapce);
		}

		public void Calculate()
		{
			Init();
			// Inputs are summed with +=, so non-input neurons are zeroed each run, while input
			// neurons keep their Init value.
			foreach (var neuron in neurons.Values)
			{
				if(neuron.Type != NeuronType.Input) neuron.Input = 0f;
			}
			CalculateLayer(NeuronType.Input);
			CalculateLayer(NeuronType.Hidden);
			CalculateLayer(NeuronType.Output);

			foreach (var neuron in neurons.Values)
			{
				Debug.Log($"Result: {neuron.Output}");
			}

			if(results == null)
			{
				results = new List<float>();
			}

			results.Add(neurons[4].Output);

			float[] res = results.ToArray();
			Debug.Log($"Error: {error.Calculate(1f, res)}");
		}

		/// <summary>
		/// Worked pass: neuron 2 gets 0.45·1 + 0.12·0 = 0.45 and outputs ≈0.611, and neuron 3 gets
		/// 0.78 and outputs ≈0.686. Neuron 4 then gets 1.5·0.611 − 2.3·0.686 ≈ −0.661 and outputs
		/// ≈0.340.
		/// </summary>
		private void CalculateLayer(NeuronType type)
		{
			List<int> neuronIDs = neuronLayers[type].Neurons;
			for (int i = 0; i < neuronIDs.Count; i++)
			{
				int id = neuronIDs[i];
				INeuron n = GetNeuronById(id);
				// For input neurons this assignment does not change what Output reads, because
				// InputNeuron's Output returns Input.
				n.Output = activationFunction.Calculate(n.Input);
				// Neurons without outgoing synapses, such as the output neuron, get an empty list.
				List<ISynapce> synList = synapces.ContainsKey(id) ? synapces[id] : new List<ISynapce>();
				for (int j = 0; j < synList.Count; j++)
				{
					ISynapce syn = synList[j];
					GetNeuronById(syn.OutID).Input += syn.Weight * n.Output;
				}
			}
		}

		private INeuron GetNeuronById(int id)
		{
			INeuron n = null;
			if(!neurons.TryGetValue(id, out n))
			{
				return null;
			}
			return n;
		}
	}
}
