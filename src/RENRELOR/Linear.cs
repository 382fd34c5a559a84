/*
 * Identity activation whose derivative is the constant 1 for any input.
 */
namespace RENRELOR
{
	public class Linear : IActivationFunction
	{
		public Linear()
		{
		}

		public float Calculate(float input)
		{
			return input;
		}

		public float Derivative(float input)
		{
			return 1;
		}
	}
}
