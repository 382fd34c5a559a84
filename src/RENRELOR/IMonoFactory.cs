/*
 * Base for factories, holding one read-write Path string; IItemsFactory and IStaticFactory extend
 * it.
 */
namespace RENRELOR
{
	public interface IMonoFactory 
	{
		string Path { get; set; }
	}
}
