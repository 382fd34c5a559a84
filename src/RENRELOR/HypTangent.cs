using UnityEngine;

namespace RENRELOR
{
	public class HypTangent : IActivationFunction
	{
		public HypTangent()
		{
		}

		public float Calculate(float input)
		{
			return (Mathf.Exp(2 * input) - 1) / (Mathf.Exp(2 * input) + 1);
		}

		public float Derivative(float input)
		{
			return 1 - input * input;
		}
	}
}
