/*
 * IStatic participant for the Tapjoy service, with availability and initialisation flags and
 * purchase tracking; campaignId defaults to null.
 */
using Rewired.Data;

namespace RENRELOR
{
	public interface ITapJoy : IStatic, ISender, ISubscriber
	{
		 bool IsTapjoyeble { get; } 

		 bool IsTapjoyInitialized { get;}

		 void TrackPurchase (string productId, string currencyCode, double productPrice, string campaignId = null);
	}
}
