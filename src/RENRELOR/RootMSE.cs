/*
 * Root mean squared error against one ideal; for example, results 0.5 and 1.5 against 1 give 0.5.
 */
using UnityEngine;

namespace RENRELOR
{
	public class RootMSE : INeuronError
	{
		public RootMSE()
		{
		}

		public float Calculate(float ideal, float[] results)
		{
			float error = 0;

			for (int i = 0; i < results.Length; i++)
			{
				float e = ideal - results[i];
				error += e * e;
			}

			return Mathf.Sqrt(error / results.Length);
		}
	}
}
