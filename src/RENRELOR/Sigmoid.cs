/*
 * Logistic activation. Derivative takes the sigmoid's output y, not its input, and returns y(1 −
 * y).
 */
using UnityEngine;

namespace RENRELOR
{
	public class Sigmoid : IActivationFunction
	{
		public Sigmoid()
		{
		}

		public float Calculate(float input)
		{
			return 1 / (1 + Mathf.Exp(-input));
		}

		public float Derivative(float input)
		{
			return (1 - input) * input;
		}
	}
}
