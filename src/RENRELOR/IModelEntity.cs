/*
 * Minimal record pairing an integer ID with its model path string.
 */
namespace RENRELOR
{
	public interface IModelEntity 
	{
		int ID { get; }

		string ModelPath { get; }
	}
}
