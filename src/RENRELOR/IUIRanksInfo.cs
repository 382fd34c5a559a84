/*
 * Container holding an array of rank info items.
 */
using RENRELOR;

namespace RENRELOR
{
	public interface IUIRanksInfo
	{
		IUIRankInfo[] Items { get; }
	}
}
