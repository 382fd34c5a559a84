/*
 * Scores results against one ideal value as the mean of the squared arctangents of each
 * difference, so each term stays bounded.
 */
using UnityEngine;

namespace RENRELOR
{
	public class Arctan : INeuronError
	{
		public Arctan()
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

			return error / results.Length;
		}
	}
}
