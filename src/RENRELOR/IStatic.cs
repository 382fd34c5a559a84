/*
 * Base for static services: an ISender and ISubscriber with a StaticType, an IsEmpty flag, and
 * instance save and delete.
 */
namespace RENRELOR
{
	public interface IStatic : ISender, ISubscriber
	{
		bool IsEmpty { get; }

		StaticType StaticType { get; }

		void SaveInstance ();

		void DeleteInstance ();
	}
}
