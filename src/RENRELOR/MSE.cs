/*
 * Mean of the squared differences between one ideal value and each result; an empty array yields
 * NaN.
 */
namespace RENRELOR
{
	public class MSE : INeuronError
	{
		public MSE()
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

			return error / results.Length;
		}
	}
}
