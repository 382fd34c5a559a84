/*
 * Publisher side of the message system: it keeps a subscriber list that can be added to and
 * removed from, and Event sends a Message with untyped parameters.
 */
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR
{
	public interface ISender 
	{
		string Description { get; set; }

		void AddSubscriber(ISubscriber subscriber);

		void RemoveSubscriber (ISubscriber subscriber);

		void Event(Message message, params object[] parameters);

		List<ISubscriber> Subscribers { get; }
	}
}
