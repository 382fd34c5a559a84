/*
 * Tanh activation. Derivative expects the already activated output y, since 1 − y² is tanh's slope
 * written in y.
 */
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
			return (float)System.Math.Tanh(input);
		}

		public float Derivative(float input)
		{
			return 1 - input * input;
		}
	}
}
