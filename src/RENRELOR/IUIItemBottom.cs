/*
 * IUIItem extended with a float discount.
 */
namespace RENRELOR
{
	public interface IUIItemBottom : IUIItem
	{
		float Discount { get; }
	}
}
