/*
 * Square root of the mean squared arctangent difference between one ideal value and each result,
 * so every term stays bounded.
 */
using UnityEngine;

namespace RENRELOR
{
	public class RootArctan : INeuronError
	{
		public RootArctan()
		{
		}

		public float Calculate(float ideal, float[] results)
		{
			float error = 0;

			for (int i = 0; i < results.Length; i++)
			{
				float e = Mathf.Atan(ideal - results[i]);
				error += e * e;
			}

			return Mathf.Sqrt(error / results.Length);
		}
	}
}
